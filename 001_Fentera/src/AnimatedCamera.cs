/*
 * Drives a camera pose from an Animation clip and offers it to the player camera as an
 * ICameraProperties source while the clip runs. Play registers with PlayerCamera, notes the clip's
 * start time and length, and can set a depth-of-field focal override. It then plays the clip and
 * waits on the transition for the clip length, for CanProceed and for any extra wait. Afterwards
 * it restores the focus override, can snap to the player pose, and unregisters unless m_dontRemove
 * is set. Meanwhile Position and Rotation blend from the animated pose toward the player camera
 * pose by clip progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimatedCamera : MonoBehaviour, ICameraProperties {
    [SerializeField] private Camera m_camera = null;
    [SerializeField] private Transform m_dofTargetOverride = null;
    [SerializeField] private float m_listenerDistance = 4.0f;
    /// <summary>
    /// Linear(0,0,1,0) evaluates to 0 everywhere, so with this default Position and Rotation stay
    /// on the animated pose for the whole clip.
    /// </summary>
    [SerializeField] private AnimationCurve m_cameraBlendCurve = AnimationCurve.Linear( 0, 0, 1, 0 );
    [SerializeField] private GoEaseType m_positionEaseType = GoEaseType.SineInOut;
    [SerializeField] private GoEaseType m_rotationEaseType = GoEaseType.SineInOut;
    [SerializeField] private GoEaseType m_fovEaseType = GoEaseType.SineInOut;
    [SerializeField] private float m_easeDuration = 1.0f;
    [SerializeField] private float m_waitAfterDuration = 0;
    [SerializeField] private bool m_dontRemove = false;
    [SerializeField] private bool m_waitForBlendAfterRemove = false;
    [SerializeField] private bool m_snapToPlayerCameraLocationOnFinish = false;
    [SerializeField] private float m_unitAnimationStartTime = 0;
    [SerializeField] private float m_showTitleTime = 0;
    [SerializeField] private float m_showLightRigTime = 0;

    public delegate void AnimationEventDelegate(AnimationEvent a_animationEvent);
    private AnimationEventDelegate m_onAnimationEvent = null;
    public AnimationEventDelegate OnAnimationEvent { get { return m_onAnimationEvent; } set { m_onAnimationEvent = value; } }
    public bool IsAnimating { get; set; }
    public bool AnimationClipPlaying { get; set; }

    /// <summary>
    /// Set by Play and read by Position and Rotation to work out how far through the clip the blend
    /// is.
    /// </summary>
    private float m_animationStartTime = 0;
    private float m_animationLength = 0;

    public float UnitAnimationStartTime { get { return m_unitAnimationStartTime; } }
    public float ShowTitleTime { get { return m_showTitleTime; } }
    public float ShowLightRigTime { get { return m_showLightRigTime; } }

    public bool DontRemove { get { return m_dontRemove; } }

    private void Start() {
        // Only this Camera's transform and field of view are read; the component itself is
        // switched off.
        m_camera.enabled = false;
    }

    public IEnumerator Play(ITransition a_transition) {
        IsAnimating = true;
        AnimationClipPlaying = true;

        if (Fentera.Cameras.PlayerCamera.Instance) {
            Fentera.Cameras.PlayerCamera.Instance.Add(this, true);
        }
        m_animationLength = GetComponent<Animation>().clip.length;
        m_animationStartTime = Time.time;
        if (m_dofTargetOverride) {
            Fentera.Cameras.PlayerCamera.Instance.FocalPointTransformOverride = m_dofTargetOverride;
        }
        GetComponent<Animation>().Play();

        // The clip's end is timed through the transition's wait for the clip length, not read from
        // the Animation state, so AnimationClipPlaying clears once that time has passed.
        yield return StartCoroutine(a_transition.WaitForSeconds(GetComponent<Animation>().clip.length));
        AnimationClipPlaying = false;

        while (a_transition.CanProceed == false) { yield return null; }

        if (m_waitAfterDuration > 0) {
            yield return StartCoroutine(a_transition.WaitForSeconds(m_waitAfterDuration));
        }

        // Clears the focal override only if it is still the one this camera set, so an override
        // another source set later is kept.
        if (m_dofTargetOverride && Fentera.Cameras.PlayerCamera.Instance.FocalPointTransformOverride == m_dofTargetOverride) {
            Fentera.Cameras.PlayerCamera.Instance.FocalPointTransformOverride = null;
        }

        // Moves the animated camera onto the player pose and waits one frame so that pose is in
        // place before removal.
        if (m_snapToPlayerCameraLocationOnFinish) {
            m_camera.transform.position = Fentera.Cameras.PlayerCamera.Instance.CurrentCameraPosition;
            m_camera.transform.rotation = Fentera.Cameras.PlayerCamera.Instance.CurrentCameraRotation;
            yield return null;
        }

        // With m_dontRemove the camera stays registered after Play ends, though IsAnimating still
        // goes false.
        if (m_dontRemove == false && Fentera.Cameras.PlayerCamera.Instance) {
            Fentera.Cameras.PlayerCamera.Instance.Remove(this, true);
            if (m_waitForBlendAfterRemove) {
                // The wait uses the player camera's EaseDuration, not this camera's
                // m_easeDuration.
                yield return StartCoroutine(a_transition.WaitForSeconds(Fentera.Cameras.PlayerCamera.Instance.EaseDuration));
            }
        }

        IsAnimating = false;
    }

    /// <summary>
    /// Hands each received AnimationEvent to the OnAnimationEvent subscriber, if one is set.
    /// </summary>
    void TriggerAnimationEvent(AnimationEvent a_animationEvent) {
        if (m_onAnimationEvent != null) {
            m_onAnimationEvent(a_animationEvent);
        }
    }

    public Vector3 Position {
        get {
            // Progress is elapsed time over clip length, clamped to 0..1: start 10, length 4, time
            // 12 gives 1 - (14 - 12) / 4 = 0.5; after the clip ends it stays at 1.
            float blend = Mathf.Clamp01(1 - ((m_animationStartTime + m_animationLength - Time.time) / m_animationLength));
            blend = Mathf.Clamp01(m_cameraBlendCurve.Evaluate(blend));
            return Vector3.Lerp(m_camera.transform.position, Fentera.Cameras.PlayerCamera.Instance.CurrentCameraPosition, blend);
        }
    }
    public Quaternion Rotation {
        get {
            float blend = Mathf.Clamp01(1 - ((m_animationStartTime + m_animationLength - Time.time) / m_animationLength));
            blend = Mathf.Clamp01(m_cameraBlendCurve.Evaluate(blend));
            return Quaternion.Slerp(m_camera.transform.rotation, Fentera.Cameras.PlayerCamera.Instance.CurrentCameraRotation, blend);
        }
    }
    /// <summary>
    /// Depth of the parent along the camera's view axis: the camera-to-parent vector projected onto
    /// forward, used for both components.
    /// </summary>
    public Vector2 Distance { get { float distance = Vector3.Dot(m_camera.transform.forward, transform.parent.position-m_camera.transform.position); return new Vector2(distance, distance); } }
    public float ListenerDistance { get { return m_listenerDistance; } }
    public float FOV { get { return m_camera.fieldOfView; } }
    public void Refresh() {}
    public GoEaseType PositionEaseType { get { return m_positionEaseType; } }
    public GoEaseType RotationEaseType { get { return m_rotationEaseType; } }
    public GoEaseType FOVEaseType { get { return m_fovEaseType; } }
    public float EaseDuration { get { return m_easeDuration; } }
}
