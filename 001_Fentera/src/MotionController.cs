using System.Collections;
using UnityEngine;

/// <summary>
/// Moves its transform to one MotionTarget at a time along the target's flight path. Completion
/// is always reported from Update, never from inside SetTarget, so callers can record the target
/// before its callback runs.
/// </summary>
public class MotionController : MonoBehaviour
{
    private MotionTarget m_target;
    private float m_delayRemaining;
    private float m_elapsed;
    private bool m_started;

    public bool HasTarget
    {
        get { return m_target != null; }
    }

    /// <summary>
    /// Starts a_target; a target still in flight is dropped without its callback and counts as
    /// completed.
    /// </summary>
    public void SetTarget(MotionTarget a_target)
    {
        DropTarget();

        m_target = a_target;
        m_target.Completed = false;
        if (m_target.Transform == null)
        {
            m_target.Transform = transform;
        }
        m_delayRemaining = Mathf.Max(0f, a_target.Delay);
        m_elapsed = 0f;
        m_started = false;

        if (m_delayRemaining <= 0f)
        {
            Begin();
        }
    }

    /// <summary>
    /// Replaces a target still in flight; the new move starts from wherever the transform is now,
    /// so the card turns towards its new place without jumping.
    /// </summary>
    public void Retarget(MotionTarget a_target)
    {
        SetTarget(a_target);
    }

    /// <summary>
    /// Stops where it is; the target's callback does not run.
    /// </summary>
    public void Cancel()
    {
        DropTarget();
    }

    /// <summary>
    /// Lands the current target at once and runs its callback.
    /// </summary>
    public void CompleteTarget()
    {
        if (m_target == null)
        {
            return;
        }

        if (!m_started)
        {
            Begin();
        }
        Finish();
    }

    public IEnumerator WaitForAnimation()
    {
        while (m_target != null)
        {
            yield return null;
        }
    }

    private void Update()
    {
        if (m_target == null)
        {
            return;
        }

        if (!m_started)
        {
            m_delayRemaining -= Time.deltaTime;
            if (m_delayRemaining > 0f && !IsSkipped(m_target))
            {
                return;
            }
            Begin();
            // The delay's last frame is not counted as flight time.
            return;
        }

        m_elapsed += Time.deltaTime;
        if (m_target.Duration <= 0f || m_elapsed >= m_target.Duration || IsSkipped(m_target))
        {
            Finish();
            return;
        }

        float t = m_elapsed / m_target.Duration;
        Transform moved = m_target.Transform;
        moved.SetPositionAndRotation(CalculatePosition(m_target, t), CalculateRotation(m_target, t));
        moved.localScale = Vector3.Lerp(m_target.FromScale, m_target.ToScale, t);
    }

    private void Begin()
    {
        Transform moved = m_target.Transform;
        m_target.FromPosition = moved.position;
        m_target.FromRotation = moved.rotation;
        m_target.FromScale = moved.localScale;
        m_started = true;
        m_elapsed = 0f;
    }

    private void Finish()
    {
        MotionTarget target = m_target;
        Transform moved = target.Transform;

        if (moved != null)
        {
            if (target.Parent != null)
            {
                if (moved.parent != target.Parent)
                {
                    moved.SetParent(target.Parent, true);
                }
                moved.localPosition = target.ToPosition;
                moved.localRotation = target.ToRotation;
            }
            else
            {
                moved.SetPositionAndRotation(target.ToPosition, target.ToRotation);
            }
            moved.localScale = target.ToScale;
        }

        // Cleared before the callback so the callback can start the next move.
        m_target = null;
        target.Completed = true;

        if (target.Callback != null)
        {
            target.Callback(this, target);
        }
    }

    private void DropTarget()
    {
        if (m_target != null)
        {
            m_target.Completed = true;
            m_target = null;
        }
    }

    private static bool IsSkipped(MotionTarget a_target)
    {
        return a_target.Transition != null && a_target.Transition.Skip;
    }

    /// <summary>
    /// The frame a flight path bends in: direction runs from start to end (forward when the two
    /// meet), rhs is the side axis and lhs the lift axis.
    /// </summary>
    public static void GetAxes(FlightPath a_flightPath, ref Vector3 a_direction, out Vector3 a_rhs, out Vector3 a_lhs)
    {
        if (a_direction.sqrMagnitude < 1e-8f)
        {
            a_direction = Vector3.forward;
        }
        a_direction = a_direction.normalized;

        Vector3 up = (a_flightPath != null) ? a_flightPath.Up : Vector3.up;
        if (up.sqrMagnitude < 1e-8f)
        {
            up = Vector3.up;
        }

        a_rhs = Vector3.Cross(up, a_direction);
        if (a_rhs.sqrMagnitude < 1e-8f)
        {
            // Flying straight along the up axis: any side axis will do.
            a_rhs = Vector3.Cross(Vector3.forward, a_direction);
            if (a_rhs.sqrMagnitude < 1e-8f)
            {
                a_rhs = Vector3.Cross(Vector3.right, a_direction);
            }
        }
        a_rhs = a_rhs.normalized;
        a_lhs = Vector3.Cross(a_direction, a_rhs).normalized;
    }

    /// <summary>
    /// World position at normalised time a_t (0 start, 1 landing).
    /// </summary>
    public static Vector3 CalculatePosition(MotionTarget a_target, float a_t)
    {
        Vector3 from = a_target.FromPosition;
        Vector3 to = a_target.WorldToPosition;
        FlightPath flightPath = a_target.FlightPath;

        if (flightPath == null)
        {
            return Vector3.LerpUnclamped(from, to, Mathf.Clamp01(a_t));
        }

        Vector3 line = to - from;
        float length = line.magnitude;
        Vector3 direction = line;
        Vector3 rhs, lhs;
        GetAxes(flightPath, ref direction, out rhs, out lhs);

        Vector3 position = Vector3.LerpUnclamped(from, to, flightPath.EvaluatePosition(a_t));
        position += rhs * (flightPath.EvaluateSide(a_t) * length);
        position += lhs * (flightPath.EvaluateHeight(a_t) * length);
        return position;
    }

    /// <summary>
    /// World rotation at normalised time a_t (0 start, 1 landing).
    /// </summary>
    public static Quaternion CalculateRotation(MotionTarget a_target, float a_t)
    {
        Quaternion from = a_target.FromRotation;
        Quaternion to = a_target.WorldToRotation;
        FlightPath flightPath = a_target.FlightPath;

        if (flightPath == null)
        {
            return Quaternion.Slerp(from, to, Mathf.Clamp01(a_t));
        }

        return Quaternion.SlerpUnclamped(from, to, flightPath.EvaluateRotation(a_t)) * flightPath.EvaluateSpin(a_t);
    }
}
