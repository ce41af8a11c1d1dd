/*
 * Supplies a camera pose for blending that follows EnterCombatCameraInterpolator. Each LateUpdate
 * it copies the interpolator's position and rotation onto this object, and Position, Rotation and
 * FOV are then read from the Camera's own transform and settings.
 */
using UnityEngine;

public class EnterCombatCamera : MonoBehaviour, ICameraProperties
{
    #region member

    #region serialized members

    [SerializeField]
    private Camera m_camera;

    [SerializeField]
    private EnterCombatCameraInterpolator m_interpolator;
	#endregion

	#region public accessors
	[SerializeField]
    private GoEaseType m_positionEaseType = GoEaseType.SineInOut;
    [SerializeField]
    private GoEaseType m_rotationEaseType = GoEaseType.SineInOut;
    [SerializeField]
    private GoEaseType m_fovEaseType = GoEaseType.SineInOut;

    public EnterCombatCameraInterpolator Interpolator
    {
        get { return m_interpolator; }
    }
	#endregion

	/// <summary>
	/// How long it should take to ease in to the camera properties.
	/// </summary>
	[SerializeField]
	private float m_easeDuration = 1f;
	#endregion

	#region methods

	private void Start()
    {
        // The Camera component is switched off; only its transform and field of view are read.
        m_camera.enabled = false;
    }

    void LateUpdate()
    {
		Transform l_transform = transform;

        l_transform.position = m_interpolator.transform.position;
        l_transform.rotation = m_interpolator.transform.rotation;
    }

	public Vector3 Position { get { return m_camera.transform.position; } }
    public Quaternion Rotation { get { return m_camera.transform.rotation; } }
	public Vector2 Distance
	{
		get
		{
			// Depth of the parent's position along the camera's forward axis: a parent 6 units
			// straight ahead gives 6, one behind gives a negative value. The object needs a
			// parent.
			float l_distance =  Vector3.Dot( m_camera.transform.forward, transform.parent.position - m_camera.transform.position );

			return new Vector2( l_distance, l_distance );
		}
    }
    public float ListenerDistance { get { return 0f; } }
    public float FOV { get { return m_camera.fieldOfView; } }

    public void Refresh() {}

    public GoEaseType PositionEaseType { get { return m_positionEaseType;  } }
    public GoEaseType RotationEaseType { get { return m_rotationEaseType; } }
    public GoEaseType FOVEaseType { get { return m_fovEaseType; } }
    public float EaseDuration { get { return m_easeDuration; } }
    #endregion
}
