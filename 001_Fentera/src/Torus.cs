/*
 * Evaluates a (p, q) knot curve and builds a rotating frame around it, so callers can place
 * objects at evenly spaced sections around the curve. CalculateTorus combines the curve point and
 * its tangent into a position and rotation. PulseSpeed and PulseSize start coroutines that
 * temporarily add curve-driven amounts to the offset fields: the scale offset changes the curve
 * size directly, and the speed offset is exposed through SpeedOffset. When the object is selected,
 * a gizmo draws the curve in local space.
 */
using System.Collections;
using UnityEngine;

public class Torus : MonoBehaviour
{
    [SerializeField] private int m_torusP = 5;
    [SerializeField] private int m_torusQ = 2;
    [SerializeField] private float m_scale = 5.0f;
    [SerializeField] private int m_sections = 5;
    [SerializeField] private float m_radius = 150.0f;
    [SerializeField] private float m_twist = 2.0f;
    [SerializeField] private float m_speed = 0.1f;
    [SerializeField] private Vector3 m_offset;

    [SerializeField] float m_pulseScale = 0.0f;
    [SerializeField] float m_pulseScaleDuration = 2.0f;
    private float m_scaleOffset = 0.0f;
    [SerializeField] AnimationCurve m_pulseScaleCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);

    [SerializeField] float m_pulseSpeed = 0.0f;
    [SerializeField] float m_pulseSpeedDuration = 2.0f;
    private float m_speedOffset = 0.0f;
    [SerializeField] AnimationCurve m_pulseSpeedCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);
    
    // gizmo stuff
    [SerializeField] int m_debugDrawPoints = 200;
    [SerializeField] Vector3 m_positionScale = Vector3.one;


    public float Speed
    {
        get { return m_speed; }
    }

    public int Sections
    {
        get { return m_sections; }
    }

    public float SpeedOffset
    {
        get { return m_speedOffset; }
    }



    /// <summary>
    /// The position is the curve point plus m_offset, plus the frame's up vector scaled by m_radius
    /// * a_radius. The result is then scaled component-wise by m_positionScale.
    /// </summary>
    public void CalculateTorus(float a_time, int a_segment, out Vector3 a_position, out Quaternion a_rotation, float a_radius = 1.0f)
    {
        Vector3 vectorA;
        Vector3 vectorB;

        vectorA = CalculateTorusPoint(a_time, m_torusP, m_torusQ, m_scale + m_scaleOffset);
        vectorB = CalculateTorusTangent(a_time, m_torusP, m_torusQ, m_scale + m_scaleOffset);
        
        var normalA = vectorA;
        // normalB is perpendicular to both the point and the tangent. Crossing the tangent with it
        // gives normalC, which is perpendicular to the tangent and serves as LookRotation's up
        // vector, so the frame's forward axis follows the tangent.
        var normalB = Vector3.Cross(normalA, vectorB);

        Vector3 normalC;
        normalC = Vector3.Cross(vectorB, normalB).normalized;

        // With 5 sections, segments are 72 degrees apart. Segment 2 at a_time 1 with twist 2 gets
        // 144 + 2 = 146 degrees around the tangent.
        var segmentTheta = a_segment * (360.0f / m_sections);
        var theta = segmentTheta + (a_time * m_twist);

        var rotation = Quaternion.AngleAxis(theta, vectorB) * Quaternion.LookRotation(vectorB, normalC);

        a_position = vectorA + m_offset + (rotation * Vector3.up * m_radius * a_radius);
        a_position.Scale(m_positionScale);

        a_rotation = rotation;
    }

    private static Vector3 CalculateTorusPoint(float a_time, float a_P, float a_Q, float a_scale)
    {
        // ct lies between 0.5 and 1.5 times the scale and sets the distance in the xz plane. The
        // angle q * t turns the point around the y axis, and y is ct * cos(p * t).
        float ct = 0.5f * (2.0f + Mathf.Sin(a_P * a_time)) * a_scale;
        float x = ct * Mathf.Cos(a_Q * a_time);
        float y = ct * Mathf.Cos(a_P * a_time);
        float z = ct * Mathf.Sin(a_Q * a_time);

        return new Vector3(x, y, z);
    }

    private static Vector3 CalculateTorusTangent(float a_time, float a_P, float a_Q, float a_scale)
    {
        float P = a_P;
        float scale = a_scale;
        float t = a_time;
        float Q = a_Q;

        // x'(p, q, t) = / pcos(pt) / cos(qt) - / qsin(qt) (sin(pt) + 2)
        var x = 0.5f * P * scale * Mathf.Cos(P * t) * Mathf.Cos(Q * t) - 0.5f * Q * scale * (Mathf.Sin(P * t) + 2) * Mathf.Sin(Q * t);

        // y'(p, q, t) = r(pcos(pt)sin(pt) - pcos(pt)(sin(pt) + 2))
        var y = P * scale * ((0.5f * Mathf.Cos(P * t) * Mathf.Cos(P * t)) - 0.5f * Mathf.Sin(P * t) * (Mathf.Sin(P * t) + 2));

        // z'(p, q, t) = / qcos(qt)(sin(pt) + 2) + / pcos(pt)sin(qt)
        var z = 0.5f * Q * scale * (Mathf.Sin(P * t) + 2.0f) * Mathf.Cos(Q * t) + 0.5f * P * scale * Mathf.Cos(P * t) * Mathf.Sin(Q * t);
        
        return new Vector3(x,y,z);
    }

    public void PulseSpeed()
    {
        // Each call starts a new coroutine, so repeated calls overlap.
        StartCoroutine(DoPulseSpeed());
    }

    public void PulseSize()
    {
        StartCoroutine(DoPulseSize());
    }

    /// <summary>
    /// Adds its own contribution to the current offset, so overlapping pulses stack; the final
    /// contribution is the curve at 1, which is 0 for the default curve.
    /// </summary>
    IEnumerator DoPulseSpeed()
    {
        var offset = 0.0f;
        var time = Time.time;
        while (Time.time - time < m_pulseSpeedDuration)
        {
            float t = (Time.time - time) / m_pulseSpeedDuration;
            t = m_pulseSpeedCurve.Evaluate(t);
            // Only the change since the previous frame is added. For example, with m_pulseSpeed 2
            // and curve values 0.25 then 0.5, it adds 0.5 and then 0.5, giving a contribution of
            // 1.0.
            m_speedOffset += m_pulseSpeed * t - offset;
            offset = m_pulseSpeed * t;
            yield return null;
        }

        // The loop can end with t short of 1, so this last step sets the contribution exactly to
        // the curve's value at 1.
        m_speedOffset += m_pulseSpeed * m_pulseSpeedCurve.Evaluate(1.0f) - offset;
    }


    /// <summary>
    /// Uses the same scheme as DoPulseSpeed, but for m_scaleOffset. CalculateTorus and the gizmo
    /// add that offset to m_scale, so the curve grows and shrinks during the pulse.
    /// </summary>
    IEnumerator DoPulseSize()
    {
        var offset = 0.0f;
        var time = Time.time;
        while (Time.time - time < m_pulseScaleDuration)
        {
            float t = (Time.time - time) / m_pulseScaleDuration;
            t = m_pulseScaleCurve.Evaluate(t);
            m_scaleOffset += m_pulseScale * t - offset;
            offset = m_pulseScale * t;
            yield return null;
        }

        m_scaleOffset += m_pulseScale * m_pulseScaleCurve.Evaluate(1.0f) - offset;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.matrix = transform.localToWorldMatrix;

        // With 200 points the step is 2π / 200. Point 0 starts at -increment; because p and q are
        // integers, that equals the last point, so the drawn loop closes.
        var increment = (Mathf.PI * 2.0f) / m_debugDrawPoints;
        for (var currentPoint = 0; currentPoint < m_debugDrawPoints; currentPoint++)
        {
            var idA = (currentPoint - 1) * increment;
            var idB = (currentPoint) * increment;

            var vectorA = CalculateTorusPoint(idA, m_torusP, m_torusQ, m_scale + m_scaleOffset) + m_offset;
            var vectorB = CalculateTorusPoint(idB, m_torusP, m_torusQ, m_scale + m_scaleOffset) + m_offset;

            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(vectorA, vectorB);
        }
    }
}
