/*
 * Moves this object's transform between two points given in a camera's viewport space. Each point
 * is turned into a world position when a tween or snap starts, at the object's current depth from
 * the camera. The camera comes from the inspector or, if unset, from NGUITools for the object's
 * layer. It is resolved in Start and again before every conversion, so conversions made before
 * Start still find one.
 */
using UnityEngine;

/// <summary>
/// This attaches to a UI object and will tween it in from screen space.  Use if not using UIWidgets (not recommended)
/// </summary>
public class TranslateTweenScreenRelative : IMenuTween
{
    /// <summary>
    /// Fixed duration for both directions; it cannot be changed in the inspector.
    /// </summary>
    private const float tweenTime = 0.3f;

    [SerializeField]
    private Camera m_uiCamera;

    [SerializeField]
    private float m_initialDelay;

    /// <summary>
    /// Despite the name, x and y go to ViewportToWorldPoint, so they are viewport coordinates with
    /// (0,0) at the bottom-left and (1,1) at the top-right; z is overwritten.
    /// </summary>
    [SerializeField]
    private Vector3 m_showScreenPos;

    [SerializeField]
    private Vector3 m_hideScreenPos;

    private GoTween m_currentTween;

    public override float ShowDelay
    {
        get { return m_initialDelay; }
        set { m_initialDelay = value; }
    }

    public override float HideDelay
    {
        get { return m_initialDelay; }
        set { m_initialDelay = value; }
    }

    public Camera Camera
    {
        get
        {
            return m_uiCamera;
        }
        set
        {
            m_uiCamera = value;
        }
    }

    public Vector3 HideScreenPos
    {
        get
        {
            return m_hideScreenPos;
        }
        set
        {
            m_hideScreenPos = value;
        }
    }

    public Vector3 ShowScreenPos
    {
        get
        {
            return m_showScreenPos;
        }
        set
        {
            m_showScreenPos = value;
        }
    }

    private void Start()
    {
        SetupCamera();
    }

    /// <summary>
    /// Only looks up a camera when none is set, so a camera assigned through the Camera property is
    /// kept.
    /// </summary>
    private void SetupCamera()
    {
        if (m_uiCamera == null)
        {
            m_uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }
    }

    public override float Show(float a_delay)
    {
        if(null != m_currentTween)
        {
            m_currentTween.destroy();
        }

        // Example: a_delay 0.1 and m_initialDelay 0.2 give a 0.3 s start delay and a return value
        // of 0.6.
        float delay = a_delay + m_initialDelay;

        // The world target is computed once here; a camera that moves during the tween does not
        // change where the object ends up.
        m_currentTween = Go.to(transform, tweenTime, new GoTweenConfig()
            .position(ScreenPosToWorld(m_showScreenPos))
            .setEaseType(GoEaseType.BounceOut)
            .setDelay(delay)
        );

        return tweenTime + delay;
    }

    public override float Hide()
    {
        if (null != m_currentTween)
        {
            m_currentTween.destroy();
        }

        m_currentTween = Go.to(transform, tweenTime, new GoTweenConfig()
            .position(ScreenPosToWorld(m_hideScreenPos))
            .setEaseType(GoEaseType.BounceOut)
            .setDelay(m_initialDelay)
        );

        float time = tweenTime + m_initialDelay;

        return time;
    }

    private Vector3 ScreenPosToWorld(Vector3 screenPos)
    {
        // Conversions can run before Start through the snap methods, so the camera is ensured here
        // too.
        SetupCamera();

        //it is important to set proper z for Camera.ViewportToWorldPoint to work correctly
        screenPos.z = m_uiCamera.WorldToViewportPoint(transform.position).z;

        // Example: (0.5, 1.2) with the object 10 units in front of the camera gives a world point
        // at that depth, centred across and a fifth of the view height above the top edge.
        Vector3 worldPosition = m_uiCamera.ViewportToWorldPoint(screenPos);
        return worldPosition;
    }

    public override void SnapShow()
    {
        transform.position = ScreenPosToWorld(m_showScreenPos);
    }

    public override void SnapHide()
    {
        transform.position = ScreenPosToWorld(m_hideScreenPos);
    }

    public override GoTween currentTween
    {
        get { return m_currentTween; }
    }
}
