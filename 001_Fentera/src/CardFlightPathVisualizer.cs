/*
 * Draws editor gizmos that preview how MotionController moves an object along a FlightPath between
 * two transforms. OnDrawGizmos compares the inspector fields with cached copies and calls
 * UpdateTarget when any reference changes, so the MotionTarget is rebuilt only then. It then draws
 * the straight line, the axes from GetAxes, and a curve of m_resolution segments with rotation
 * markers.
 */
using UnityEngine;

public class CardFlightPathVisualizer : MonoBehaviour
{
	[SerializeField]
	private Transform m_from;
	[SerializeField]
	private Transform m_to;
	[SerializeField]
	private FlightPath m_flightPath;

	/// <summary>
	/// Last references used to build m_target. The start and end positions are captured at rebuild
	/// time, so moving a transform without swapping the reference leaves the preview unchanged.
	/// </summary>
	private Transform m_cachedFrom;
	private Transform m_cachedTo;
	private FlightPath m_cachedFlightPath;
	private MotionTarget m_target;

	[SerializeField]
	[Range(10, 50)]
	private int m_resolution = 10;
	[SerializeField]
	private int m_markers = 1;

	private void UpdateTarget()
	{
		// All three references are needed. If any is missing, m_target becomes null and nothing is
		// drawn.
		if (m_cachedTo != null && m_cachedFrom != null && m_cachedFlightPath != null)
		{
			m_target = new MotionTarget
			{
				FlightPath = m_cachedFlightPath,
				FromPosition = m_cachedFrom.transform.position,
				ToPosition = m_cachedTo.transform.position
			};
		}
		else
		{
			m_target = null;
		}
	}

	private void OnDrawGizmos()
	{
		if (m_to != m_cachedTo)
		{
			m_cachedTo = m_to;
			UpdateTarget();
		}
		if (m_from != m_cachedFrom)
		{
			m_cachedFrom = m_from;
			UpdateTarget();
		}
		if (m_flightPath != m_cachedFlightPath)
		{
			m_cachedFlightPath = m_flightPath;
			UpdateTarget();
		}

		if (m_target != null)
		{
			Vector3 to = m_target.ToPosition;
			// Parent is not set when the target is built here, so the end point stays in world
			// space.
			if (m_target.Parent != null)
			{
				to = m_target.Parent.TransformPoint(to);
			}

			Gizmos.color = Color.white;
			Vector3 from = m_target.FromPosition;
			Gizmos.DrawLine(from, to);

			{
				Vector3 direction = (to - from).normalized;
				Vector3 rhs, lhs;
				// The direction is passed by ref, so the blue line shows whatever GetAxes leaves
				// in it. Red is rhs and green is lhs.
				MotionController.GetAxes(m_target.FlightPath, ref direction, out rhs, out lhs);

				Gizmos.color = Color.blue;
				Gizmos.DrawLine(from, from + direction);
				Gizmos.color = Color.red;
				Gizmos.DrawLine(from, m_target.FromPosition + rhs);
				Gizmos.color = Color.green;
				Gizmos.DrawLine(from, from + lhs);
			}

			// With m_resolution 10, i runs 0 to 9 and samples t0 0.0 to 0.9 against t1 0.1 to 1.0,
			// so the last segment ends exactly at t = 1.
			for (int i = 0; i < m_resolution; i++)
			{
				float t0 = (float)i / (float)m_resolution;
				float t1 = (float)(i + 1) / (float)m_resolution;

				Vector3 p0 = MotionController.CalculatePosition(m_target, t0);
				Vector3 p1 = MotionController.CalculatePosition(m_target, t1);

				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(p0, p1);

				// The marker sits at the segment's end point. With m_markers 3, markers fall on i
				// 0, 3, 6 and 9, which is t1 0.1, 0.4, 0.7 and 1.0.
				if (i % m_markers == 0)
				{
					Quaternion r1 = MotionController.CalculateRotation(m_target, t1);
					Gizmos.color = Color.cyan;
					Vector3 forward = r1 * Vector3.forward;
					Gizmos.DrawLine(p1, p1 + (forward * 0.2f));

					Gizmos.color = Color.grey;
					Vector3 up = r1 * Vector3.up;
					Gizmos.DrawLine(p1, p1 + (up * 0.2f));

					Gizmos.color = Color.magenta;
					Vector3 right = r1 * Vector3.right;
					Gizmos.DrawLine(p1, p1 + (right * 0.2f));
				}
			}
		}
	}
}
