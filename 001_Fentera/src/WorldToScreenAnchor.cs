/*
 * Keeps this UI object over a world object. Each frame it projects the source position to screen
 * space with m_camera, converts that point back through the UI2D camera and adds m_offset. Nothing
 * moves until the source, the camera and UI2D all exist.
 */
using UnityEngine;

public class WorldToScreenAnchor : MonoBehaviour
{
	[SerializeField]
	private GameObject m_sourceGameObject;

	[SerializeField]
	private Camera m_camera;

	[SerializeField]
	private Vector3 m_offset;

	[SerializeField]
	private bool m_zeroZAxis;

	private void OnEnable()
	{
		UpdatePosition();
	}

	private void Update()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if (m_sourceGameObject != null && m_camera != null && UI2D.Instance != null)
		{
			Vector3 screenPosition = m_camera.WorldToScreenPoint(m_sourceGameObject.transform.position);
			if (m_zeroZAxis)
			{
				// Screen z holds the depth in front of the world camera, and zeroing it drops that
				// depth before the UI camera conversion.
				screenPosition.z = 0f;
			}
			Vector3 nguiWorldPosition = UI2D.Instance.UICamera.cachedCamera.ScreenToWorldPoint(screenPosition) + m_offset;
			transform.position = nguiWorldPosition;
		}
	}

	public void Set(Camera a_camera, GameObject a_sourceGameObject)
	{
		m_camera = a_camera;
		m_sourceGameObject = a_sourceGameObject;
	}
}
