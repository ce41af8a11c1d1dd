/*
 * Camera holder that places its camera at a local pose and can jitter it. Awake caches the
 * camera's starting local pose. Refresh adds a random per-axis offset, drawn from each min/max
 * range, to that cached position and Euler rotation. LateUpdate writes the target pose every
 * frame, so any other change to the camera's local transform is overwritten. The camera is
 * disabled in Start, and the ICameraProperties members report its pose, distance, field of view
 * and ease settings.
 */
using UnityEngine;

public class RandomisedFixedCamera : MonoBehaviour, ICameraProperties {
	[SerializeField] private Camera m_camera = null;
	[SerializeField] private float m_distance = 4f;

	[SerializeField] private Vector2 m_xPosOffsetRange = Vector2.zero;
	[SerializeField] private Vector2 m_yPosOffsetRange = Vector2.zero;
	[SerializeField] private Vector2 m_zPosOffsetRange = Vector2.zero;
	[SerializeField] private Vector2 m_xRotOffsetRange = Vector2.zero;
	[SerializeField] private Vector2 m_yRotOffsetRange = Vector2.zero;
	[SerializeField] private Vector2 m_zRotOffsetRange = Vector2.zero;

	private Vector3 m_cachedLocalPosition = Vector3.zero;
	private Quaternion m_cachedLocalRotation = Quaternion.identity;

	private Vector3 m_targetPosition = Vector3.zero;
	private Quaternion m_targetRotation = Quaternion.identity;

	[SerializeField] private GoEaseType m_positionEaseType = GoEaseType.ExpoOut;
	[SerializeField] private GoEaseType m_rotationEaseType = GoEaseType.ExpoOut;
	[SerializeField] private GoEaseType m_fovEaseType = GoEaseType.ExpoOut;

	[SerializeField] private float m_easeDuration = 1f;

	//Instance methods:
	private void Awake() {
		// Until Refresh runs, the target is m_distance units straight back on local z with no
		// rotation, not the cached pose. With the default distance of 4 that is (0, 0, -4).
		m_targetPosition = new Vector3( 0f, 0f, -m_distance );
		m_targetRotation = Quaternion.identity;

		// The cached pose is the base every Refresh offsets from. It is read here, before
		// LateUpdate first overwrites the transform.
		m_cachedLocalPosition = Camera.transform.localPosition;
		m_cachedLocalRotation = Camera.transform.localRotation;
	}

	private void Start() {
		m_camera.enabled = false;
	}

	private void LateUpdate() {
		UpdateCameraTransform();
	}

	private void UpdateCameraTransform() {
		m_camera.transform.localPosition = m_targetPosition;
		m_camera.transform.localRotation = m_targetRotation;
	}

	//ICameraProperties implementation:
	public Camera Camera { get { return m_camera; } }

	public Vector3 WorldToViewportPoint( Vector3 a_worldPoint ) {
		return m_camera.WorldToViewportPoint( a_worldPoint );
	}

	public Vector3 Position { get { return m_camera.transform.position; } }

	public Quaternion Rotation { get { return m_camera.transform.rotation; } }

	public Vector2 Distance { get { return new Vector2( m_distance, m_distance ); } }

	public float ListenerDistance { get { return 0f; } }

	public float FOV { get { return m_camera.fieldOfView; } }

	[ContextMenu( "Refresh" )]
	public void Refresh() {
		m_targetPosition = m_cachedLocalPosition;
		// Each range holds min in x and max in y, and Vector2.zero adds nothing. For example, a
		// range of (-0.5, 0.5) on a cached x of 1 gives an x between 0.5 and 1.5.
		m_targetPosition.x += Random.Range( m_xPosOffsetRange.x, m_xPosOffsetRange.y );
		m_targetPosition.y += Random.Range( m_yPosOffsetRange.x, m_yPosOffsetRange.y );
		m_targetPosition.z += Random.Range( m_zPosOffsetRange.x, m_zPosOffsetRange.y );

		Vector3 rotation = m_cachedLocalRotation.eulerAngles;
		rotation.x += Random.Range( m_xRotOffsetRange.x, m_xRotOffsetRange.y );
		rotation.y += Random.Range( m_yRotOffsetRange.x, m_yRotOffsetRange.y );
		rotation.z += Random.Range( m_zRotOffsetRange.x, m_zRotOffsetRange.y );
		m_targetRotation = Quaternion.Euler( rotation );

		UpdateCameraTransform();
	}

	public GoEaseType PositionEaseType { get { return m_positionEaseType; } }

	public GoEaseType RotationEaseType { get { return m_rotationEaseType; } }

	public GoEaseType FOVEaseType { get { return m_fovEaseType; } }

	public float EaseDuration { get { return m_easeDuration; } }
}
