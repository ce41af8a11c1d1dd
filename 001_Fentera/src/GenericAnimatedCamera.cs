/*
 * Plays this object's Animation clip as a camera move and reports the referenced camera's pose
 * through ICameraProperties. Play sets IsAnimating and AnimationClipPlaying. It waits for the
 * clip's length through the supplied transition, then clears AnimationClipPlaying. Next it waits
 * until the transition reports CanProceed, plus an optional extra pause, and only then clears
 * IsAnimating. TriggerAnimationEvent passes an animation event on to the delegate set through
 * OnAnimationEvent, if one is assigned.
 */
using UnityEngine;
using System.Collections;

public class GenericAnimatedCamera : MonoBehaviour, ICameraProperties
{

    public delegate void AnimationEventDelegate (AnimationEvent a_animationEvent);

    public AnimationEventDelegate OnAnimationEvent
    {
        get { return m_onAnimationEvent; }
        set { m_onAnimationEvent = value; }
    }

    [Header("Camera")]
    [SerializeField] private Camera m_camera = null;

    [Header("Animation")]
    [SerializeField] private float m_waitAfterDuration = 0.0f;

    private AnimationEventDelegate m_onAnimationEvent;
    private Animation m_animation;

    [SerializeField] private float m_listenerDistance = 4.0f;

    [Header("Blending")]
    [SerializeField] private GoEaseType m_positionEaseType = GoEaseType.SineInOut;
    [SerializeField] private GoEaseType m_rotationEaseType = GoEaseType.SineInOut;
    [SerializeField] private GoEaseType m_fovEaseType = GoEaseType.SineInOut;
    [SerializeField] private float m_easeDuration = 1.0f;

    public Camera Camera { get { return m_camera; } }

    public bool IsAnimating { get; set; }
    public bool AnimationClipPlaying { get; set; }

    /// <summary>
    /// Needs an Animation component with a clip on this object. All waiting goes through
    /// a_transition.WaitForSeconds rather than a direct delay.
    /// </summary>
    public IEnumerator Play (ITransition a_transition)
    {
        IsAnimating = true;
        AnimationClipPlaying = true;

        m_animation = GetComponent<Animation>();
        m_animation.Play();
        yield return StartCoroutine(a_transition.WaitForSeconds(m_animation.clip.length));

		AnimationClipPlaying = false;

		// Checked once per frame after the clip time has elapsed.
		while( !a_transition.CanProceed )
		{
			yield return null;
		}

        // An extra hold after the clip; a value of zero or less skips it.
        if (m_waitAfterDuration > 0.0f)
        {
            yield return StartCoroutine(a_transition.WaitForSeconds(m_waitAfterDuration));
        }

        IsAnimating = false;
    }

    private void TriggerAnimationEvent (AnimationEvent a_animationEvent)
    {
        if(m_onAnimationEvent != null)
        {
            m_onAnimationEvent(a_animationEvent);    
        }
    }

    public float ListenerDistance
    {
        get
        {
            return m_listenerDistance;
        }
    }

    public float FOV
    {
        get
        {
            return m_camera.fieldOfView;
        }
    }

    public float EaseDuration
    {
        get
        {
            return m_easeDuration;
        }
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

    public Vector2 Distance
    {
        get
        {
            // Depth of the parent's position along the camera's view direction. A parent 5 units
            // straight ahead gives (5, 5); one behind the camera gives a negative value. Needs a
            // parent transform.
            float distance = Vector3.Dot(m_camera.transform.forward, (transform.parent.position - m_camera.transform.position));
            return new Vector2(distance, distance);
        }
    }

    public Vector3 Position
    {
        get
        {
            return m_camera.transform.position;
        }
    }

    public Quaternion Rotation
    {
        get
        {
            return m_camera.transform.rotation;
        }
    }
    
    public void Refresh()
    {
        
    }
}
