/*
 * Flies an object toward a target transform in two stages. First comes a homing flight whose speed
 * and turn rate follow curves over the share of distance covered. Then a fixed-speed swirl runs
 * near the target for m_swirlTime seconds, after which the object spawns the end effect, raises
 * OnDestroyed and destroys itself. Init must run first to set the target, the start distance and a
 * random upward direction.
 */
using System;
using UnityEngine;

public class ProjectileEffect : MonoBehaviour
{
	[Serializable]
	public class ValueCurve
	{
		/// <summary>
		/// Used as a base plus a scale: result = curve(progress) * y + x, so the defaults give 1 *
		/// 2 + 1 = 3.
		/// </summary>
		public Vector2 value = new Vector2(1f, 2f);

		public AnimationCurve curve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
	}

	[SerializeField]
	private ValueCurve m_speed;

	[SerializeField]
	private ValueCurve m_tracking;

	[SerializeField]
	private float m_swirlSpeed = 8f;

	[SerializeField]
	private float m_swirlTracking = 25f;

	[SerializeField]
	private float m_swirlTime = 1.5f;

	[SerializeField]
	private EffectController m_onEndEffectPrefab;

	private Transform m_destination;

	public Action<ProjectileEffect> OnDestroyed;

	private Vector3 m_startPosition;

	private int m_stage;

	private Vector3 m_direction;

	private float m_totalLinearDistance;

	private float m_endTime;

	private void Update()
	{
		Vector3 toDestination;
		float distance;
		if (m_destination != null)
		{
			toDestination = m_destination.position - base.transform.position;
			distance = toDestination.magnitude;
		}
		else
		{
			// Without a target the distance is 0, which sends stage 0 straight into the swirl.
			toDestination = base.transform.forward;
			distance = 0f;
		}
		if (m_stage == 0)
		{
			// Share of the starting distance already closed: 10 at the start with 4 left gives a
			// progress of 0.6.
			float progress = Mathf.Clamp01((m_totalLinearDistance - distance) / m_totalLinearDistance);
			float speed = m_speed.curve.Evaluate(progress) * m_speed.value.y + m_speed.value.x;
			float tracking = m_tracking.curve.Evaluate(progress) * m_tracking.value.y + m_tracking.value.x;
			if (distance > 0f)
			{
				toDestination.Normalize();
				// The floor keeps a small turn even when deltaTime or tracking is zero.
				m_direction = Vector3.Slerp(m_direction, toDestination, Mathf.Max(0.0001f, Time.deltaTime * tracking));
			}
			base.transform.position += m_direction * speed * Time.deltaTime;
			// Within one unit of the target the swirl stage starts.
			if (distance < 1f)
			{
				m_stage++;
				m_endTime = Time.time + m_swirlTime;
			}
		}
		else
		{
			float swirlTracking = m_swirlTracking;
			if (distance > 0f)
			{
				toDestination.Normalize();
				m_direction = Vector3.Slerp(m_direction, toDestination, Mathf.Max(0.0001f, Time.deltaTime * swirlTracking));
			}
			base.transform.position += m_direction * m_swirlSpeed * Time.deltaTime;
			if (Time.time > m_endTime)
			{
				if (m_onEndEffectPrefab != null)
				{
					EffectController effectController = ObjectUtils.Instantiate(m_onEndEffectPrefab, base.transform, true);
					// Detached, keeping its world position, so it is not destroyed along with this
					// object.
					effectController.transform.SetParent(null, worldPositionStays: true);
				}
				if (OnDestroyed != null)
				{
					OnDestroyed(this);
				}
				ObjectUtils.Destroy(base.gameObject);
			}
		}
	}

	public void Init(Transform a_destination)
	{
		m_startPosition = base.transform.position;
		m_destination = a_destination;
		m_totalLinearDistance = (m_destination.position - m_startPosition).magnitude;
		m_stage = 0;
		// Not normalized; the y of 1 starts the projectile heading upward.
		m_direction = new Vector3(UnityEngine.Random.Range(-1f, 1f), 1f, UnityEngine.Random.Range(-1f, 1f));
	}
}
