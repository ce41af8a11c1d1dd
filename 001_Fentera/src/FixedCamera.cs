/*
 * Supplies a fixed camera pose to the blending stack. The Camera sits m_distance units back along
 * its parent's local -z axis and stays disabled, and its transform and field of view are read
 * through ICameraProperties.
 */
using UnityEngine;

public class FixedCamera : MonoBehaviour, ICameraProperties
{
	#region members

	#region serialized members

	[SerializeField]
	private Camera m_camera;

	[SerializeField]
	private float m_distance = 4f;
	#endregion

	#region public accessors

	[SerializeField]
    private GoEaseType m_positionEaseType = GoEaseType.SineInOut;
    [SerializeField]
    private GoEaseType m_rotationEaseType = GoEaseType.SineInOut;
    [SerializeField]
    private GoEaseType m_fovEaseType = GoEaseType.SineInOut;

    [SerializeField]
    private float m_easeDuration = 1f;

		public Camera Camera
	{
		get { return m_camera; }
	}
	#endregion

	#endregion

	#region methods

	private void Start()
	{
		// The Camera component is switched off; only its transform, field of view and projection
		// are read.
		m_camera.enabled = false;
	}

	private void LateUpdate()
	{
		UpdateCameraTransform();
	}

	void UpdateCameraTransform()
	{
		// Reapplied every LateUpdate, which overrides any local x or y offset; with m_distance 4
		// the local position is (0, 0, -4).
		m_camera.transform.localPosition = new Vector3( 0f, 0f, -m_distance );
	}

	public Vector3 WorldToViewportPoint( Vector3 a_worldPoint )
    {
        return m_camera.WorldToViewportPoint( a_worldPoint );
    }

    public Vector3 Position { get { return m_camera.transform.position; } }
    public Quaternion Rotation { get { return m_camera.transform.rotation; } }
    /// <summary>
    /// Reports the configured distance in both components rather than a measured one.
    /// </summary>
    public Vector2 Distance { get { return new Vector2( m_distance, m_distance ); } }
    public float ListenerDistance { get { return 0f; } }
    public float FOV { get { return m_camera.fieldOfView; } }
	
    public void Refresh() 
    {
    }

    public GoEaseType PositionEaseType { get { return m_positionEaseType; } }
    public GoEaseType RotationEaseType { get { return m_rotationEaseType; } }
    public GoEaseType FOVEaseType { get { return m_fovEaseType; } }
    public float EaseDuration { get { return m_easeDuration; } }
    #endregion
}
