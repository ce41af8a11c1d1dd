/*
 * Flies this object as a free camera driven by mouse, keyboard and gamepad sticks, and reports its
 * pose through ICameraProperties. While enabled, it makes the player camera focus on this
 * transform and switches off the player camera's depth of field. OnDisable restores both. Update
 * switches the game's InputManager off every frame and OnDisable switches it back on. LateUpdate
 * adds input to forward and rotational velocities, moves a privately held position, writes the
 * transform once, and then decays the velocities.
 */
using Fentera;
using Fentera.Cameras;
using UnityEngine;
using System.Collections;
using UnityStandardAssets.CinematicEffects;

public class FreeFlyCamera : MonoBehaviour, ICameraProperties
{
	/// <summary>
	/// Forward speed along transform.forward in units per second, built up by W/S and the left
	/// stick's vertical axis.
	/// </summary>
	private float m_currentVelocity;
	/// <summary>
	/// Yaw (x) and pitch (y) rates in degrees per second, built up by mouse drag and the right
	/// stick.
	/// </summary>
	private Vector2 m_currentRotationalVelocity;
	
	[SerializeField] private float m_forwardAcceleration = 45;
	[SerializeField] private float m_forwardDecay = 4;
	
	[SerializeField] private float m_rotationalAcceleration = 45;
	[SerializeField] private float m_rotationalDecay = 4;

    [SerializeField] private float m_strafeSpeed = 5.0f;
	
	/// <summary>
	/// Accumulated yaw and pitch in degrees; pitch is held within -90..90 below.
	/// </summary>
	private Vector2 m_currentRotation;
	/// <summary>
	/// Position is integrated here rather than read back from the transform each frame. OnEnable
	/// seeds it.
	/// </summary>
	Vector3 m_currentPosition;

    [SerializeField] private GoEaseType m_positionEaseType = GoEaseType.SineInOut;
    [SerializeField] private GoEaseType m_rotationEaseType = GoEaseType.SineInOut;
    [SerializeField] private GoEaseType m_fovEaseType = GoEaseType.SineInOut;
    [SerializeField] private float m_easeDuration = 1.0f;

    /// <summary>
    /// Captured in OnEnable so OnDisable puts depth of field back the way it was.
    /// </summary>
    private bool m_depthOfFieldInitialState = false;

    private void OnEnable ()
    {
        m_currentPosition = transform.position;

        PlayerCamera camera = PlayerCamera.Instance;

        if (camera)
        {
            camera.FocalPointTransformOverride = transform;

            DepthOfField depthOfField = camera.GetComponent<DepthOfField>();
            if (depthOfField)
            {
                m_depthOfFieldInitialState = depthOfField.enabled;
                depthOfField.enabled = false;
            }
        }
    }

    private void OnDisable()
    {
        PlayerCamera camera = PlayerCamera.Instance;

        if (camera)
        {
            camera.FocalPointTransformOverride = null;
            DepthOfField depthOfField = camera.GetComponent<DepthOfField>();

            if (depthOfField)
            {
                depthOfField.enabled = m_depthOfFieldInitialState;
            }
        }

        // Re-enabled here because Update turns it off on every frame while this component is
        // active.
        InputManager inputManager = InputManager.Instance;
        if (inputManager != null)
        {
            inputManager.enabled = true;
        }
    }

    private void Update()
    {
        // Re-applied each frame, so the input manager stays off even if something else enables it.
        InputManager inputManager = InputManager.Instance;
        if (inputManager != null)
        {
            inputManager.enabled = false;
        }
    }

    private void LateUpdate()
	{
        if(Input.GetMouseButton(0))
        {
            // Mouse steering only works while the left button is held. Mouse deltas are added
            // without frame-time scaling.
            m_currentRotationalVelocity.x += m_rotationalAcceleration * Input.GetAxis("Mouse X");
            m_currentRotationalVelocity.y += m_rotationalAcceleration * Input.GetAxis("Mouse Y");
        }

        //  Rotational
        Vector2 joystick = InControl.InputManager.ActiveDevice.RightStick;
       // Stick input is scaled by frame time and a factor of 10. With an acceleration of 45, full
       // deflection adds 450 deg/s for every second it is held.
       m_currentRotationalVelocity.x += m_rotationalAcceleration * joystick.x * 10.0f * Time.smoothDeltaTime;
        m_currentRotationalVelocity.y += m_rotationalAcceleration * joystick.y * 10.0f * Time.smoothDeltaTime;

        //  Translational
        Vector2 strafe = InControl.InputManager.ActiveDevice.LeftStick;

        //  Forward
        m_currentVelocity += m_forwardAcceleration * strafe.y * 3.0f * Time.smoothDeltaTime;

        // Example: a yaw rate of 90 deg/s at 0.02 s per frame adds 1.8 degrees.
        m_currentRotation += m_currentRotationalVelocity * Time.smoothDeltaTime;

        // Clamping also zeroes the pitch rate, so no leftover velocity keeps pushing against the
        // limit.
        if(m_currentRotation.y > 90.0f)
        {
            m_currentRotationalVelocity.y = 0.0f;
            m_currentRotation.y = 90.0f;
        }
        else if ( m_currentRotation.y < -90.0f )
        {
            m_currentRotationalVelocity.y = 0.0f;
            m_currentRotation.y = -90.0f;
        }

		// Yaw is applied about world up first, then pitch about the yawed left axis, so no roll
		// builds up.
		transform.rotation = Quaternion.AngleAxis(m_currentRotation.x, Vector3.up);
		transform.rotation *= Quaternion.AngleAxis(m_currentRotation.y, Vector3.left);
							
        m_currentPosition += transform.right * m_strafeSpeed * Time.smoothDeltaTime * strafe.x * 1.0f;

        // Proportional decay: with decay 4 at 60 fps, each frame removes about 6.7% of the rate.
        m_currentRotationalVelocity -= m_currentRotationalVelocity * m_rotationalDecay * Time.smoothDeltaTime;

        if (Input.GetKey(KeyCode.W))
        {
            // Shift multiplies by 5. W wins over S when both are held.
            m_currentVelocity += m_forwardAcceleration * Time.smoothDeltaTime * ( Input.GetKey(KeyCode.LeftShift) ? 5.0f : 1.0f );
        }
        else if (Input.GetKey(KeyCode.S))
        {
            m_currentVelocity -= m_forwardAcceleration * Time.smoothDeltaTime * ( Input.GetKey(KeyCode.LeftShift) ? 5.0f : 1.0f );
        }

        // Key strafes move the position directly at m_strafeSpeed instead of through a velocity,
        // so they stop as soon as the key is released.
        if (Input.GetKey(KeyCode.A) )
        {
            m_currentPosition += -transform.right * m_strafeSpeed * Time.smoothDeltaTime * ( Input.GetKey(KeyCode.LeftShift) ? 5.0f : 1.0f );
        }
        else if (Input.GetKey(KeyCode.D))
        {
            m_currentPosition += transform.right * m_strafeSpeed * Time.smoothDeltaTime * ( Input.GetKey(KeyCode.LeftShift) ? 5.0f : 1.0f );
        }

        // R or the right bumper rises along local up; F or the right trigger descends. Rising wins
        // if both are pressed.
        if (Input.GetKey(KeyCode.R) || InControl.InputManager.ActiveDevice.RightBumper.IsPressed)
        {
            m_currentPosition += transform.up * m_strafeSpeed * Time.smoothDeltaTime *  ( Input.GetKey(KeyCode.LeftShift) ? 5.0f : 1.0f );
        }
        else if (Input.GetKey(KeyCode.F) || InControl.InputManager.ActiveDevice.RightTrigger.IsPressed)
        {
            m_currentPosition += -transform.up * m_strafeSpeed * Time.smoothDeltaTime *  ( Input.GetKey(KeyCode.LeftShift) ? 5.0f : 1.0f );
        }

		// Uses this frame's accumulated velocity; decay is applied only after the move.
		m_currentPosition += transform.forward * m_currentVelocity * Time.smoothDeltaTime;
		
		transform.position  = m_currentPosition;

	    m_currentVelocity -= m_currentVelocity * m_forwardDecay * Time.smoothDeltaTime;    
	}
	
	/// <summary>
	/// Does nothing except yield once, since this camera needs no target.
	/// </summary>
	public IEnumerator Play(Transform a_target, float? a_overrideDuration, bool a_overrideTimeScale = false)
	{
		yield return null;
	}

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

	/// <summary>
	/// Reports zero, because this camera has no target to measure against.
	/// </summary>
	public Vector2 Distance
	{
		get
		{
			return new Vector2(0.0f, 0.0f);
		}
	}
	
	public float ListenerDistance
	{
		get
		{
			return 0;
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
