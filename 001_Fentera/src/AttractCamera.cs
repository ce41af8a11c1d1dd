/*
 * Slowly sweeps a camera around a pivot as an idle view, turning this transform by yaw and pitch
 * offsets from its starting rotation. Each frame the angles in m_current SmoothDamp toward
 * m_target, and near the target a new random one is picked on the other side. The child camera
 * sits m_distance back along local z, and its pose is offered through ICameraProperties. Refresh
 * puts the sweep back at the reference rotation.
 */
using UnityEngine;

public class AttractCamera : MonoBehaviour, ICameraProperties {
    [SerializeField] private Camera m_camera = null;
    [SerializeField] private float m_distance = 4;
    [SerializeField] private Vector2 m_horizontalRange = new Vector2( 60, 75 );
    [SerializeField] private Vector2 m_verticalRange = new Vector2( 10, 30 );
    [SerializeField] private float m_boundary = 10;
    [SerializeField] private float m_maxSpeed = 15;
    [SerializeField] private float m_smoothTime = 1;
    [SerializeField] private GoEaseType m_positionEaseType = GoEaseType.SineInOut;
    [SerializeField] private GoEaseType m_rotationEaseType = GoEaseType.SineInOut;
    [SerializeField] private GoEaseType m_fovEaseType = GoEaseType.SineInOut;
    [SerializeField] private float m_easeDuration = 1.0f;

    Quaternion m_referenceRotation;
    /// <summary>
    /// x holds yaw and y pitch in degrees; z stays 0, and m_velocity is SmoothDamp's running state.
    /// </summary>
    Vector3 m_current, m_target, m_velocity;

    void Awake() {
        m_camera.enabled = false;
        // Captured once; every later rotation is an offset from this.
        m_referenceRotation = transform.localRotation;

        UpdateCameraTransform();
    }

    void OnEnable() {
        SelectNewTarget();
    }

    void LateUpdate() {
        UpdateCameraTransform();

        m_current = Vector3.SmoothDamp( m_current, m_target, ref m_velocity, m_smoothTime, m_maxSpeed );

        // A new target is chosen once within m_boundary of the current one: target x 70 with
        // boundary 10 switches once current x reaches 60. A target x of exactly 0 never switches.
        if ( ( ( m_target.x > 0 ) && ( m_current.x >= m_target.x - m_boundary ) ) ||
             ( ( m_target.x < 0 ) && ( m_current.x <= m_target.x + m_boundary ) ) ) {
            SelectNewTarget();
        }
    }

    void UpdateCameraTransform() {
        transform.localRotation = m_referenceRotation * Quaternion.Euler( m_current.y, m_current.x, 0 );
        m_camera.transform.localPosition = new Vector3( 0, 0, -m_distance );
    }

    void SelectNewTarget() {
        float horz = Random.Range( m_horizontalRange.x, m_horizontalRange.y );
        // Alternates sides: from the zero start the first target is positive, the next negative,
        // and so on.
        if ( m_target.x > 0 ) {
            horz = -horz;
        }

        float vert = Random.Range( m_verticalRange.x, m_verticalRange.y );

        m_target = new Vector2( horz, vert );
    }

    public Vector3 Position { get { return m_camera.transform.position; } }
    public Quaternion Rotation { get { return m_camera.transform.rotation; } }
    public Vector2 Distance { get { return new Vector2( m_distance, m_distance ); } }
    public float ListenerDistance { get { return 0; } }
    public float FOV { get { return m_camera.fieldOfView; } }
    public void Refresh() {
        // Only the angles are reset; m_target and m_velocity keep their values, so the sweep
        // continues toward the old target.
        transform.localRotation = m_referenceRotation;
        m_current = Vector3.zero;
        UpdateCameraTransform();
    }
    public GoEaseType PositionEaseType { get { return m_positionEaseType; } }
    public GoEaseType RotationEaseType { get { return m_rotationEaseType; } }
    public GoEaseType FOVEaseType { get { return m_fovEaseType; } }
    public float EaseDuration { get { return m_easeDuration; } }
}
