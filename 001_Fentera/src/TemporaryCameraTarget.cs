/*
 * Destroys its GameObject a_time seconds after the most recent Init call.
 */
using UnityEngine;

public class TemporaryCameraTarget : MonoBehaviour
{
	float m_expireTime;

	public void Init(float a_time)
	{
		CancelInvoke();

		Invoke("DestroySelf", a_time);
	}

	void DestroySelf()
	{
		ObjectUtils.Destroy(gameObject);
	}
}
