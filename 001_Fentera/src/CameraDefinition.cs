/*
 * Marks a camera setup in the scene that serves as data for blending rather than for rendering.
 * Its own Camera is disabled in Start, and it reports position, rotation, distance range, listener
 * distance, field of view and ease settings through ICameraProperties. Each LateUpdate it moves
 * itself to the player camera's position, so Position follows that camera while Rotation stays
 * this object's own.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraDefinition : MonoBehaviour, ICameraProperties
{
    [SerializeField] private bool m_useFOV = false;
    [SerializeField] private Vector2 m_distance = new Vector2(4, 10);
    [SerializeField] private float m_listenerDistance = 0.5f;
    
    [SerializeField] private GoEaseType m_positionEaseType = GoEaseType.SineInOut;
    [SerializeField] private GoEaseType m_rotationEaseType = GoEaseType.SineInOut;
    [SerializeField] private GoEaseType m_fovEaseType = GoEaseType.SineInOut;
    
    [SerializeField] private float m_easeDuration = 1;

    private void Awake()
    {
    }

    private void Start()
    {
        GetComponent<Camera>().enabled = false;
    }

    private void LateUpdate() 
    {
        this.UpdateCameraTransform();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.matrix = Matrix4x4.identity;

        Gizmos.color = Color.yellow;
        var target = Vector3.zero;
        if (transform.parent != null)
        {
            target = transform.parent.position;
        }
        // The near (x) and far (y) distances are drawn along the line from the parent toward this
        // object, or from the world origin when there is no parent.
        var dirToMe = (transform.position - target).normalized;

        Gizmos.DrawSphere(target + dirToMe * m_distance.x, 0.2f);
        Gizmos.DrawSphere(target + dirToMe * m_distance.y, 0.2f);

        Gizmos.DrawLine(target, target + dirToMe * m_distance.y);
    }
    
    void UpdateCameraTransform()
    {
        if(Fentera.Cameras.PlayerCamera.Instance != null)
        {
            this.transform.position = Fentera.Cameras.PlayerCamera.Instance.transform.position;
        }
    }

    public Vector3 Position
    {
        get { return this.transform.position; }
    }

    public Quaternion Rotation
    {
        get { return this.transform.rotation; }
    }

    public Vector2 Distance
    {
        get { return m_distance; }
    }
    
    public float ListenerDistance
    {
        get { return m_listenerDistance; }
    }

    public float FOV
    {
        // Without m_useFOV, the attached camera's field of view is ignored and a fixed 60 degrees
        // is reported.
        get { return m_useFOV ? this.GetComponent<Camera>().fieldOfView : 60.0f; }
    }

    public void Refresh()
    {
    }

    public GoEaseType PositionEaseType
    {
        get { return m_positionEaseType; }
    }

    public GoEaseType RotationEaseType
    {
        get { return m_rotationEaseType; }
    }

    public GoEaseType FOVEaseType
    {
        get { return m_fovEaseType; }
    }

    public float EaseDuration
    {
        get { return m_easeDuration; }
    }
}
