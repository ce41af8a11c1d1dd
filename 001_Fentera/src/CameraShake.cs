using UnityEngine;

/// <summary>
/// Shakes the active camera while it plays: a random offset that fades from its amplitude to
/// nothing over its duration, weakened with the distance between the shake and the camera.
/// </summary>
public class CameraShake : MonoBehaviour, ICameraModifier
{
	[SerializeField]
	private float m_duration = 0.5f;
	[SerializeField]
	private float m_amplitude = 0.2f;
	[SerializeField]
	private float m_frequency = 25.0f;
	/// <summary>
	/// Beyond this distance from the camera the shake is not felt; zero means no falloff.
	/// </summary>
	[SerializeField]
	private float m_range;

	private IModifiableCamera m_camera;
	private float m_startTime;
	private float m_seed;
	private bool m_isActive;

	/// <summary>
	/// Whether the shake is still playing.
	/// </summary>
	public bool IsActive
	{
		get { return m_isActive; }
	}

	public IModifiableCamera Camera
	{
		get { return m_camera; }
	}

	private void OnEnable()
	{
		m_startTime = Time.time;
		m_seed = Random.Range(0.0f, 100.0f);
		m_isActive = true;

		if (Fentera.Cameras.PlayerCamera.Instance != null)
		{
			m_camera = Fentera.Cameras.PlayerCamera.Instance;
		}
		else if (UICamera3D.Instance != null)
		{
			m_camera = UICamera3D.Instance;
		}

		if (m_camera != null)
		{
			m_camera.Add(this);
		}
	}

	private void OnDisable()
	{
		StopShake();
	}

	private void Update()
	{
		if (m_isActive && Time.time - m_startTime >= m_duration)
		{
			StopShake();
		}
	}

	private void StopShake()
	{
		m_isActive = false;
		if (m_camera != null)
		{
			m_camera.Remove(this);
			m_camera = null;
		}
	}

	public void Apply(Transform a_transform)
	{
		if (!m_isActive || m_duration <= 0.0f)
		{
			return;
		}

		float elapsed = Time.time - m_startTime;
		float strength = m_amplitude * (1.0f - Mathf.Clamp01(elapsed / m_duration));

		if (m_range > 0.0f)
		{
			float distance = Vector3.Distance(a_transform.position, transform.position);
			strength *= 1.0f - Mathf.Clamp01(distance / m_range);
		}

		float t = (elapsed * m_frequency) + m_seed;
		Vector3 offset = new Vector3(
			(Mathf.PerlinNoise(t, 0.0f) * 2.0f) - 1.0f,
			(Mathf.PerlinNoise(0.0f, t) * 2.0f) - 1.0f,
			(Mathf.PerlinNoise(t, t) * 2.0f) - 1.0f);

		a_transform.position += a_transform.rotation * (offset * strength);
	}
}
