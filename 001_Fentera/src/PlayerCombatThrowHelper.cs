/*
 * Steers a throw-target marker across the ground while the game time scale is eased down. Init
 * resets the marker and starts the slow-down. Each Process call reads the move stick, scales it by
 * a hold bonus and calls Move, which limits the locator offset and the total range. MoveTo then
 * drops the point onto the ground with a raycast and the nav mesh, accepting only reachable points
 * inside the height band. Process reports false once the duration runs out. Done eases time back
 * and then destroys the object. Real time drives everything because the time scale is being
 * changed.
 */
using Fentera;
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class PlayerCombatThrowHelper : MonoBehaviour
{
	[SerializeField] private Transform m_locator;
	[SerializeField] private Transform m_model;
	[SerializeField] private float m_duration = 5.0f;
	[SerializeField] private float m_heightTolerance = 3.0f;
	[SerializeField] private float m_locatorTolerance = 2.0f;
	[SerializeField] private float m_inputSensitivity = 1.0f;
	/// <summary>
	/// Threshold is the stick magnitude counted as held; Time is the seconds until the bonus curve
	/// reaches its end.
	/// </summary>
	[SerializeField] private InputPinBonus m_inputPinBonus = new InputPinBonus() { Threshold = 0.975f };
	[SerializeField] private float m_timeDilationInDuration = 0.5f;
	[SerializeField] private AnimationCurve m_timeDilationIn = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 0.0f);
	[SerializeField] private float m_timeDilationOutDuration = 0.5f;
	[SerializeField] private AnimationCurve m_timeDilationOut = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	private NavMeshPath m_navMeshPath;
	private Vector3? m_rayHitPoint;
	private Vector3 m_initialPosition;
	private float m_range;
	private float m_targetingRadius;
	private float m_inputPinTimer;
	private float m_time;
	private float m_lastRealTime;
	private int m_navAreaMask;

	/// <summary>
	/// Both spheres land at initialPosition.y ± m_heightTolerance under the locator, showing the
	/// band MoveTo accepts.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.matrix = Matrix4x4.identity;

		Vector3 height = m_locator.position;
		float delta = height.y - m_initialPosition.y;
		float toleranceUp = m_heightTolerance - delta;
		float toleranceDown = m_heightTolerance + delta;
		Vector3 heightUp = height + Vector3.up * toleranceUp;
		Vector3 heightDown = height + Vector3.down * toleranceDown;

		Gizmos.color = Color.green;
		Gizmos.DrawSphere(heightUp, 0.1f);
		Gizmos.DrawSphere(heightDown, 0.1f);
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(heightUp, heightDown);
		if (m_rayHitPoint.HasValue)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(m_rayHitPoint.Value, 0.1f);
		}
	}

	/// <summary>
	/// Must run before Process, since it creates the path object, records the start point and
	/// resets the timers.
	/// </summary>
	public void Init(float a_range, float a_radius, int a_navAreaMask)
	{
		m_locator.localPosition = Vector3.zero;
		m_model.localScale = new Vector3(a_radius, a_radius, a_radius);
		m_navMeshPath = new NavMeshPath();
		m_navAreaMask = a_navAreaMask;
		m_initialPosition = transform.position;
		m_range = a_range;
		m_targetingRadius = 0.5f;
		m_time = 0.0f;
		m_lastRealTime = Game.RealTime;
		// Stopping first keeps a running slow-down or restore from fighting the new one.
		StopAllCoroutines();
		StartCoroutine(DoTimeDilation(m_timeDilationInDuration, m_timeDilationIn, null));
	}

	public void Done()
	{
		StopAllCoroutines();
		StartCoroutine(DoTimeDilation(m_timeDilationOutDuration, m_timeDilationOut, DestroyHelper));
	}

	public bool Process()
	{
		// Unscaled time, so the stick speed stays the same while the time scale drops.
		float realDelta = Game.RealTime - m_lastRealTime;
		m_lastRealTime = Game.RealTime;
		Vector2 input = InputManager.Instance.GetRelativeAxis(InputAxis.Move);
		// The timer grows only while the stick stays at or above the threshold; any dip resets it
		// to 0.
		m_inputPinTimer += realDelta;
		if(input.magnitude < m_inputPinBonus.Threshold)
		{
			m_inputPinTimer = 0.0f;
		}
		float curveT = m_inputPinTimer / m_inputPinBonus.Time;
		float delay = m_inputPinBonus.Curve.Evaluate(curveT);
		// For example, with Time 1 held for 0.5 s, a linear curve gives 0.5; with Bonus (0, 2) the
		// bonus is 1, and sensitivity 1 makes the multiplier 2.
		float bonus = Mathf.Lerp(m_inputPinBonus.Bonus.x, m_inputPinBonus.Bonus.y, delay);
		float multiplier = m_inputSensitivity + bonus;
		Vector3 inputDir = new Vector3(input.x, 0.0f, input.y);
		Move(inputDir * multiplier * realDelta);

		m_time += realDelta;
		// A duration of 0 or less never times out.
		if(m_duration > 0.0f && m_time >= m_duration)
		{
			return false;
		}
		return true;
	}

	public void Move(Vector3 a_delta)
	{
		Vector3 initialDelta = m_locator.position - transform.position;
		// Steering more than about 45° away from the locator's current offset (cos 45° ≈ 0.707)
		// snaps the locator back. A zero delta also gives a dot of 0 and snaps it back.
		if (Vector3.Dot(a_delta.normalized, initialDelta.normalized) < 0.707f)
		{
			m_locator.localPosition = Vector3.zero;
		}
		// This removes the part of the move heading back toward the start when it would come
		// within m_targetingRadius. For example, 0.8 away with 0.4 inward leaves 0.4, which is
		// below 0.5, so the inward part is dropped.
		Vector3 targeterDelta = m_initialPosition - m_locator.position;
		targeterDelta.y = 0;
		float dot = Mathf.Max(0, Vector3.Dot(targeterDelta.normalized, a_delta));
		if (targeterDelta.magnitude - dot < m_targetingRadius)
		{
			a_delta -= targeterDelta.normalized * dot;
		}
		Vector3 desiredPosition = m_locator.position + a_delta;
		Vector3 dir = desiredPosition - transform.position;
		dir.y = 0;
		// The locator stays within m_locatorTolerance of the helper horizontally, and within
		// m_range of the start point.
		dir = Vector3.ClampMagnitude(dir, m_locatorTolerance);
		m_locator.localPosition = dir;
		Vector3 rangeDir = m_locator.position - m_initialPosition;
		rangeDir.y = 0;
		rangeDir = Vector3.ClampMagnitude(rangeDir, m_range);
		m_locator.position = new Vector3(m_initialPosition.x + rangeDir.x, m_locator.position.y, m_initialPosition.z + rangeDir.z);
		MoveTo(m_locator.position);
	}

	/// <summary>
	/// Returns false and leaves the helper where it is when no valid ground is found.
	/// </summary>
	public bool MoveTo(Vector3 a_position, float a_tolerance = 0.5f)
	{
		float height = a_position.y - m_initialPosition.y;
		float toleranceUp = m_heightTolerance - height;
		RaycastHit hit;
		// The ray starts at initialPosition.y + m_heightTolerance whatever the input height and
		// spans the whole band. Mask 1 covers only layer 0.
		if (Physics.Raycast(a_position + Vector3.up * toleranceUp, Vector3.down, out hit, m_heightTolerance * 2.0f, 1))
		{
			a_position = hit.point;
			m_rayHitPoint = hit.point;
		}
		else
		{
			m_rayHitPoint = null;
		}

		float minHeight = m_initialPosition.y - m_heightTolerance;
		float maxHeight = m_initialPosition.y + m_heightTolerance;
		a_position.y = Mathf.Clamp(a_position.y, minHeight, maxHeight);
		NavMeshHit navHit;
		if (NavMesh.SamplePosition(a_position, out navHit, a_tolerance, m_navAreaMask))
		{
			Vector3 sampledLocatorPos = navHit.position;
			if (sampledLocatorPos.y < minHeight) return false;
			if (navHit.position.y > maxHeight) return false;
			// Points are accepted only if a complete nav path leads back to the start position.
			if (!NavMesh.CalculatePath(m_initialPosition, navHit.position, m_navAreaMask, m_navMeshPath)) return false;
			if (m_navMeshPath.status != NavMeshPathStatus.PathComplete) return false;
			Vector3 desiredPos = a_position - transform.position;
			desiredPos.y = 0;
			desiredPos.Normalize();
			Vector3 samplePos = navHit.position - transform.position;
			samplePos.y = 0;
			samplePos.Normalize();
			// If the snapped point lies roughly in the requested direction, the helper takes the
			// locator's place and the offset resets.
			if (Vector3.Dot(desiredPos, samplePos) > 0.707f)
			{
				m_locator.localPosition = Vector3.zero;
			}
			transform.position = navHit.position;
			return true;
		}
		return false;
	}

	private void DestroyHelper()
	{
		ObjectUtils.Destroy(gameObject);
	}

	/// <summary>
	/// Progress t runs from 0 toward 1 over a_duration in real time.
	/// </summary>
	private IEnumerator DoTimeDilation(float a_duration, AnimationCurve a_timeScale, System.Action a_onComplete)
	{
		float time = Game.RealTime;
		while (Game.RealTime - time < a_duration)
		{
			float t = (Game.RealTime - time) / a_duration;
			Game.Instance.TimeScale = a_timeScale.Evaluate(t);
			yield return null;
		}
		// The loop can exit before t reaches 1, so the curve's end value is applied explicitly
		// before the callback.
		Game.Instance.TimeScale = a_timeScale.Evaluate(1.0f);
		a_onComplete?.Invoke();
	}

	[System.Serializable]
	public class InputPinBonus
	{
		public float Threshold;
		public float Time;
		public Vector2 Bonus;
		public AnimationCurve Curve;
	}
}
