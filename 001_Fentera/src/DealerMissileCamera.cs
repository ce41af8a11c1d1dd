/*
 * Exposes a disabled Camera's pose and field of view through ICameraProperties, and each frame
 * records how far that camera is from the player for the Distance value.
 */
using UnityEngine;

public class DealerMissileCamera : MonoBehaviour, ICameraProperties
{
	#region members
	#region serialized members

	[SerializeField]
	private Camera m_camera;
	#endregion
	
	#region private members
	private float m_distance;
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
    #endregion
    #endregion

    #region methods

    #region private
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
		// With no player, m_distance keeps its last value, which starts at 0.
		if ( !PlayerController.Instance )
		{
			return;
		}

		m_distance = Vector3.Distance( m_camera.transform.position, PlayerController.Instance.transform.position );
	}
	#endregion

	#region public
	public Vector3 WorldToViewportPoint( Vector3 a_worldPoint )
    {
        // Projects through this disabled camera's own view, not through the rendering camera.
        return m_camera.WorldToViewportPoint( a_worldPoint );
    }

    public Vector3 Position { get { return m_camera.transform.position; } }
    public Quaternion Rotation { get { return m_camera.transform.rotation; } }
    /// <summary>
    /// Both components carry the same measured player distance.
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

	#endregion
}
