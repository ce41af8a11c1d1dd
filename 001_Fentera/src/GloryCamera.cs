/*
 * Runs a timed cutaway shot of a target. Play places this camera between the player camera's
 * current view and the target, clamps it to a minimum distance, and aims it. It optionally widens
 * the FOV to fit the target's height, then adds itself to the player camera. For the shot's
 * duration it advances m_currentDelta from 0 to 1 in Game.RealTime and drives the game's time
 * scale from a curve. Each LateUpdate re-aims at the target, with optional Perlin noise. It also
 * blends vignette and depth of field from values captured in Play toward the configured ones.
 * ForceRemove, called at the end of Play or from outside, restores post-processing. It resets time
 * scale and unregisters only while this is still the override camera or no player camera exists.
 */
using Fentera.Cameras;
using Sapphire.PostProcess;
using UnityEngine;
using System.Collections;
using UnityStandardAssets.CinematicEffects;

[RequireComponent(typeof(Camera))]
public class GloryCamera : MonoBehaviour, ICameraProperties
{
    /// <summary>
    /// Duration used by the latest Play, or m_duration before any Play.
    /// </summary>
    public float LastDuration { get { return m_lastDuration; } }

    [SerializeField] private float m_duration = 5.0f;

    /// <summary>
    /// Maps shot progress 0..1 to the game's time scale. With the default curve, time starts frozen
    /// and eases back to normal speed.
    /// </summary>
    [SerializeField] private AnimationCurve m_timeScale = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
    [SerializeField] private bool m_useTimeScale = true;

	[SerializeField] private GoEaseType m_positionEaseType = GoEaseType.SineInOut;
	[SerializeField] private GoEaseType m_rotationEaseType = GoEaseType.SineInOut;
	[SerializeField] private GoEaseType m_fovEaseType = GoEaseType.SineInOut;
	[SerializeField] private float m_easeDuration = 1.0f;

    /// <summary>
    /// How far ahead of the target, along its forward at Play time, the camera aims.
    /// </summary>
    [SerializeField] [Range(0.0f, 4.0f)] private float m_lookForwardOfTarget = 0.0f;
    [SerializeField] [Range(0.0f, 10.0f)] private float m_minDistanceToTarget = 2.0f;
    /// <summary>
    /// Lerp factor from the player view toward the target: 0 keeps the player view's position and
    /// 0.5 starts halfway. Negative values pull back behind the player view.
    /// </summary>
    [SerializeField] [Range(-1.0f, 1.0f)] private float m_moveTowardsTarget = 0.0f;
    /// <summary>
    /// Once the target moves this far from where it stood at Play, the camera stops following and
    /// holds its last aim point.
    /// </summary>
    [SerializeField] private float m_maxTargetTravel = 3.0f;

    [SerializeField] private bool m_adjustFOVToFitTarget = false;
    [SerializeField] [Range(0.0f, 10.0f)] private float m_targetHeight = 2.0f;

    [SerializeField] private bool m_useNoise = false;
    [SerializeField] [Range(0.0f, 100.0f)] private float m_noiseStrength = 20.0f;
    [SerializeField] [Range(0.0f, 10.0f)] private float m_noiseSpeed = 1.5f;
    [SerializeField] private AnimationCurve m_noiseScale = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f);
    [SerializeField] [Range(0.0f, 10.0f)] private float m_maxRandomVerticalOffset = 0.0f;

    [SerializeField] private bool m_modifyPostProcessing = false;
    [SerializeField] [Range(0.0f, 20.0f)] private float m_DOFFStop = 7.0f;
    [SerializeField] [Range(0.0f, 20.0f)] private float m_DOFFarRadius = 10.0f;
    [SerializeField] [Range(0.0f, 5.0f)] private float m_vignettingRadius = 1.4f;
    [SerializeField] private bool m_focusDOFOnTarget = false;
    [SerializeField] private AnimationCurve m_postProcessCurve = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f);

    private Transform m_target;
    /// <summary>
    /// Set when Play registers with the player camera, so ForceRemove unregisters only once.
    /// </summary>
    private bool m_removeCamera;

    /// <summary>
    /// Computed once in Play, so the aim offset does not turn with the target afterwards.
    /// </summary>
    private Vector3 m_targetForward;

    private float m_lastDuration;

    /// <summary>
    /// Chooses whether Play and ForceRemove write Game.Instance.OverrideTimeScale or TimeScale.
    /// </summary>
    private bool m_overrideTimeScale;
    
	private float DistanceToTarget
	{
		get
		{
			if( m_target == null )
			{
				// Falls back to 1 when there is no target, so the interface still gets a finite,
				// nonzero distance.
				return 1.0f;
			}

			return Vector3.Distance(transform.position, m_target.position);
		}
	}

    private void Start ()
    {
        GetComponent<Camera>().enabled = false;
        m_lastDuration = m_duration;
    }

    private void LateUpdate ()
    {
        // Runs every frame, even between shots. Both calls have no effect without a target or
        // without captured post-processing components.
        UpdateCameraTransform();

        UpdatePostProcessing();
    }

    /// <summary>
    /// Shot progress from 0 toward 1, written by Play and read by the time-scale, noise and
    /// post-processing curves.
    /// </summary>
    private float m_currentDelta;

    public IEnumerator Play(Transform a_target, float? a_overrideDuration, bool a_overrideTimeScale = false)
    {
        m_hasLostTarget = false;
        m_overrideTimeScale = a_overrideTimeScale;

        //  Define the target position and forward direction
        m_target = a_target;
        // Needs a non-null target.
        m_targetForward = m_target.forward * m_lookForwardOfTarget;
        m_initialTargetPosition = m_target.position;
        m_lastValidTargetPosition = m_target.position;

        //  Established a start and end position
        if (PlayerCamera.Instance)
        {
            //  Transition from the players current position
            m_initialPosition = PlayerCamera.Instance.ActiveCamera.Position;
            transform.position = Vector3.Lerp(m_initialPosition, m_target.position, m_moveTowardsTarget);

            //  Clamp the camera within a minimum spacing of the target
            if (Vector3.Distance(transform.position, m_target.position) < m_minDistanceToTarget)
            {
                // Example: with a minimum of 2, a camera 0.5 units from the target is pushed out
                // to 2 units along the same direction.
                Vector3 direction = (transform.position - m_target.position).normalized;
                transform.position = m_target.position + direction * m_minDistanceToTarget;
            }
            
            if (m_focusDOFOnTarget)
            {
                PlayerCamera.Instance.FocalPointTransformOverride = m_target;
            }

            if(m_modifyPostProcessing)
            {
                m_hoFUberPostProcessing = PlayerCamera.Instance.GetComponent<HoFUberPostProcessing>();
                m_depthOfField = PlayerCamera.Instance.GetComponent<DepthOfField>();

                if(m_hoFUberPostProcessing)
                {
                    // Originals are captured here, blended from in UpdatePostProcessing and
                    // written back in ForceRemove.
                    m_originalVignettingRadius = m_hoFUberPostProcessing.VignetteRadius;
                }

                if (m_depthOfField)
                {
                    m_originalDOFFStop = m_depthOfField.focus.fStops;
                    m_originalDOFFarRadius = m_depthOfField.blur.farRadius;
                }
            }
        }

        //  Rotate towards the target
        transform.LookAt(m_target.position + m_targetForward, Vector3.up);

        //  Apply a random vertical offset
        transform.position += transform.up * Random.Range(0.0f, m_maxRandomVerticalOffset);

        //  Increase the FOV to ensure that the target's head is in view
        if (m_adjustFOVToFitTarget)
        {
            Camera camera = GetComponent<Camera>();
            if (camera)
            {
                // Vertical FOV that fits m_targetHeight at the current distance. A height of 2 at
                // distance 4 gives 2·atan(0.25) ≈ 28.1°, and the result is then clamped to 10..70.
                camera.fieldOfView = 2.0f * Mathf.Atan(m_targetHeight * 0.5f / DistanceToTarget) * Mathf.Rad2Deg;
                camera.fieldOfView = Mathf.Clamp(camera.fieldOfView, 10.0f, 70.0f);
            }
        }

        // Applies the follow aim and noise once before the camera is handed to the player camera.
        UpdateCameraTransform();

        //  Add our ICameraProperties to the player camera
        m_removeCamera = true;
        if (PlayerCamera.Instance)
        {
            PlayerCamera.Instance.Add(this, true);
        }

        //  Update the camera's position for the specified time
        float time = Game.RealTime;
        // A null override falls back to the serialized duration.
        float duration = a_overrideDuration == null ? m_duration : (float)a_overrideDuration;
        m_lastDuration = duration;

        while (Game.RealTime - time < duration)
        {
            // Example: 2.5 s into a 5 s shot gives 0.5.
            m_currentDelta = (Game.RealTime - time) / duration;

            if (m_useTimeScale)
            {
                if (m_overrideTimeScale)
                {
                    Game.Instance.OverrideTimeScale = m_timeScale.Evaluate(m_currentDelta);
                }
                else
                {
                    Game.Instance.TimeScale = m_timeScale.Evaluate(m_currentDelta);
                }
            }

            yield return null;
        }

        // The loop ends before progress reaches exactly 1; ForceRemove evaluates the curve at 1
        // for the final time scale.
        ForceRemove();
    }

    private float m_originalDOFFStop;
    private float m_originalDOFFarRadius;
    private float m_originalVignettingRadius;

    private HoFUberPostProcessing m_hoFUberPostProcessing;
    private DepthOfField m_depthOfField;

    private void UpdatePostProcessing()
    {
        if (m_modifyPostProcessing)
        {
            if (m_hoFUberPostProcessing)
            {
                // Clamp01 stops a curve that overshoots from pushing values past the configured
                // targets.
                m_hoFUberPostProcessing.VignetteRadius = Mathf.Lerp(m_originalVignettingRadius, m_vignettingRadius, Mathf.Clamp01(m_postProcessCurve.Evaluate(m_currentDelta)));
            }

            if (m_depthOfField)
            {
                m_depthOfField.focus.fStops = Mathf.Lerp(m_originalDOFFStop, m_DOFFStop, Mathf.Clamp01(m_postProcessCurve.Evaluate(m_currentDelta)));
                m_depthOfField.blur.farRadius = Mathf.Lerp(m_originalDOFFarRadius, m_DOFFarRadius, Mathf.Clamp01(m_postProcessCurve.Evaluate(m_currentDelta)));
            }
        }
    }

    public void ForceRemove()
    {
        if (m_focusDOFOnTarget && PlayerCamera.Instance)
        {
            PlayerCamera.Instance.FocalPointTransformOverride = null;
        }

        if (m_modifyPostProcessing)
        {
            if (m_hoFUberPostProcessing)
            {
                m_hoFUberPostProcessing.VignetteRadius = m_originalVignettingRadius;
            }

            if (m_depthOfField)
            {
                m_depthOfField.focus.fStops = m_originalDOFFStop;
                m_depthOfField.blur.farRadius = m_originalDOFFarRadius;
            }

            m_hoFUberPostProcessing = null;
            m_depthOfField = null;
        }

        // If another camera has taken over, time scale and registration are left alone;
        // post-processing was already restored above.
        if (PlayerCamera.Instance && !PlayerCamera.Instance.IsOverrideCamera(this))
        {
            return;
        }

        if (m_useTimeScale)
        {
            if (m_overrideTimeScale)
            {
                Game.Instance.ClearOverrideTimeScale();
                // After the override is cleared, the normal time scale is set back to 1.
                Game.Instance.TimeScale = 1.0f;
            }
            else
            {
                // Ends on the curve's final value, which is 1 with the default curve.
                Game.Instance.TimeScale = m_timeScale.Evaluate(1.0f);
            }
        }

        if (m_removeCamera)
        {
            if (PlayerCamera.Instance)
            {
                PlayerCamera.Instance.Remove(this, true);
            }

            // Cleared so later ForceRemove calls do not remove the camera again.
            m_removeCamera = false;
        }
    }

    private bool m_hasLostTarget;

    private Vector3 m_initialPosition;
    private Vector3 m_initialTargetPosition;
    private Vector3 m_lastValidTargetPosition;

    private void UpdateCameraTransform()
    {
        if (m_target == null)
        {
            return;
        }

        //  Follow th object for a limited distance
        if (Vector3.Distance(m_initialTargetPosition, m_target.position) < m_maxTargetTravel && !m_hasLostTarget)
        {
            // The travel check compares raw target positions, while the stored aim point includes
            // the forward offset.
            m_lastValidTargetPosition = m_target.position + m_targetForward;
        }
        else
        {
            m_hasLostTarget = true;
        }

        //  Rotate towards the target
        transform.LookAt(m_lastValidTargetPosition, Vector3.up);

        if (m_useNoise)
        {
            // Only the z component is multiplied by strength and the noise curve. The x and y
            // rotations are raw Perlin values of about 0..1 degrees. The rotation sits on top of
            // this frame's LookAt, so it does not accumulate.
            transform.Rotate(new Vector3
            (
                Mathf.PerlinNoise(Time.unscaledTime * m_noiseSpeed, 0.0f),
                Mathf.PerlinNoise(Time.unscaledTime * m_noiseSpeed, 10.0f),
                Mathf.PerlinNoise(Time.unscaledTime * m_noiseSpeed, 100.0f) * m_noiseStrength * m_noiseScale.Evaluate(m_currentDelta)
            ));
        }
    }

    //  I Camera Properties
    public Vector3 Position
    {
        get
        {
            return transform.position;
        }
    }

    public Quaternion Rotation
    {
        get
        {
            return transform.rotation;
        }
    }

    public Vector2 Distance
    {
        get
        {
            return new Vector2(DistanceToTarget, DistanceToTarget);
        }
    }

    public float ListenerDistance
    {
        get
        {
            return DistanceToTarget;
        }
    }

    public float FOV
    {
        get
        {
            return GetComponent<Camera>().fieldOfView;
        }
    }

    public void Refresh()
    {
        
    }

    public GoEaseType PositionEaseType
    {
        get
        {
            return m_positionEaseType;
        }
    }

    public GoEaseType RotationEaseType
    {
        get
        {
            return m_rotationEaseType;
        }
    }

    public GoEaseType FOVEaseType
    {
        get
        {
            return m_fovEaseType;
        }
    }

    public float EaseDuration
    {
        get
        {
            return m_easeDuration;
        }
    }
}
