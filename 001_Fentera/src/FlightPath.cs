using UnityEngine;

/// <summary>
/// The shape of a card's flight from one place to another: how fast it travels along the line,
/// how far it lifts and swings off that line, and how it turns on the way. A null flight path is a
/// straight flight at an even pace.
/// </summary>
public class FlightPath : ScriptableObject
{
    /// <summary>
    /// Progress along the straight line over normalised time.
    /// </summary>
    [SerializeField]
    private AnimationCurve m_positionCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    /// <summary>
    /// Offset along the lift axis over normalised time, in multiples of the flight's length.
    /// </summary>
    [SerializeField]
    private AnimationCurve m_heightCurve = new AnimationCurve();

    [SerializeField]
    private float m_height;

    /// <summary>
    /// Offset along the side axis over normalised time, in multiples of the flight's length.
    /// </summary>
    [SerializeField]
    private AnimationCurve m_sideCurve = new AnimationCurve();

    [SerializeField]
    private float m_side;

    /// <summary>
    /// Progress from the start rotation to the end rotation over normalised time.
    /// </summary>
    [SerializeField]
    private AnimationCurve m_rotationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    /// <summary>
    /// Extra turn (euler angles) added on top of the rotation, scaled by the spin curve; the spin
    /// curve should start and end at zero so the card lands in its layout pose.
    /// </summary>
    [SerializeField]
    private Vector3 m_spin;

    [SerializeField]
    private AnimationCurve m_spinCurve = new AnimationCurve();

    /// <summary>
    /// World direction the lift axis leans towards.
    /// </summary>
    [SerializeField]
    private Vector3 m_up = Vector3.up;

    public Vector3 Up
    {
        get { return m_up; }
    }

    public float EvaluatePosition(float a_t)
    {
        return Evaluate(m_positionCurve, a_t, a_t);
    }

    public float EvaluateHeight(float a_t)
    {
        return Evaluate(m_heightCurve, a_t, 0f) * m_height;
    }

    public float EvaluateSide(float a_t)
    {
        return Evaluate(m_sideCurve, a_t, 0f) * m_side;
    }

    public float EvaluateRotation(float a_t)
    {
        return Evaluate(m_rotationCurve, a_t, a_t);
    }

    public Quaternion EvaluateSpin(float a_t)
    {
        return Quaternion.Euler(m_spin * Evaluate(m_spinCurve, a_t, 0f));
    }

    private static float Evaluate(AnimationCurve a_curve, float a_t, float a_default)
    {
        if (a_curve == null || a_curve.length == 0)
        {
            return a_default;
        }
        return a_curve.Evaluate(a_t);
    }
}
