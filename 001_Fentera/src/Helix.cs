/*
 * Describes a looping helix-like curve and places objects along it. CalculatePoint maps a time to
 * a point on the curve. The instance Calculate turns a time and a segment index into a position
 * and rotation offset from that curve. PulseSpeed smoothly raises a speed offset that callers read
 * through Speed and SpeedOffset, and the gizmo draws the same curve.
 */
using UnityEngine;
using System.Collections;

public class Helix : MonoBehaviour
{
  [SerializeField]
  private float m_radius = 15;
  [SerializeField]
  private float m_thickness = 5;
  [SerializeField]
  private float m_height = 18;
  [SerializeField]
  private float m_rotations = 7;
  [SerializeField]
  private float m_speed = 0.2f;
  [SerializeField]
  private int m_sections = 5;

  [SerializeField]
  private Vector3 m_offset;

  [SerializeField, Header("Debug")]
  private int m_debugDrawPoints = 200;

  [SerializeField]
  private float m_pulseSpeedDuration = 2;
  [SerializeField]
  private AnimationCurve m_pulseSpeedCurve = AnimationCurve.Linear(0, 0, 1, 0);
  [SerializeField]
  private float m_twist;
  [SerializeField]
  private float m_pulseSpeed;

  private float m_scaleOffset;
  private float m_speedOffset;
  private float m_pulseSpeedOffset;

  public float Speed { get { return m_speed; } }
  public float SpeedOffset { get { return m_speedOffset; } }
  public int Sections { get { return m_sections; } }
  
  public void Calculate(float a_time, int a_segment, out Vector3 a_position, out Quaternion a_rotation)
  {
    Vector3 point;
    Vector3 point2;

    // Two samples taken 0.01 apart in time give the curve's direction at a_time.
    Calculate(a_time, m_radius, m_thickness, m_rotations, m_height, out point, out point2);

    // Segments are spaced evenly around the curve: with 5 sections, segment 2 starts at 2 × 72 =
    // 144 degrees, and m_twist adds a further turn that grows with time.
    float sectionedOffset = a_segment * (360f / m_sections);
    float degOffset = sectionedOffset + a_time * m_twist;

    Vector3 d = point2 - point;
    Vector3 d2 = point2 + point;
    // Crossing with point2 + point and then back with the tangent gives a normal at right angles
    // to the tangent, which LookRotation uses as up.
    Vector3 binormal = Vector3.Cross(d2, d);
    Vector3 normal = Vector3.Cross(d, binormal).normalized;

    Quaternion rotation = Quaternion.AngleAxis(degOffset, d) * Quaternion.LookRotation(d, normal);

    // Each segment sits m_thickness away from the curve, along the spun up direction.
    a_position = point + m_offset + rotation*Vector3.up * m_thickness;
    a_rotation = rotation;
  }

  public static void Calculate(float a_time, float a_radius, float a_thickness, float a_rotations, float a_height, out Vector3 point, out Vector3 point2)
  {
    point = CalculatePoint(a_time, a_radius, a_thickness, a_rotations, a_height);
    point2 = CalculatePoint(a_time + 0.01f, a_radius, a_thickness, a_rotations, a_height);
  }

  public static Vector3 CalculatePoint(float a_time, float a_radius, float a_thickness, float a_rotations, float a_height)
  {
    // Height follows sin(t), the ring radius swells and shrinks by a_thickness with sin(t/2), and
    // the angle turns a_rotations times as fast; at t = 0 with radius 15 the result is (15, 0, 0).
    float y = Mathf.Sin(a_time) * a_height;
    float scale = a_radius + Mathf.Sin(a_time / 2) * a_thickness;
    float x = scale * Mathf.Cos(a_rotations * a_time);
    float z = y;
    float y2 = scale * Mathf.Sin(a_rotations * a_time);

    return new Vector3(x, z, y2);
  }

  private void OnDrawGizmos()
  {
    Gizmos.matrix = transform.localToWorldMatrix;
    // Times span about 4π, the period of the sin(t/2) term, so with the default 7 rotations the
    // drawn path closes; 200 points give steps of about 0.063.
    float stepSize = 4 * Mathf.PI / m_debugDrawPoints;
    for (int i = 0; i < m_debugDrawPoints; i++)
    {
      float timeStart = (i - 1) * stepSize;
      float timeEnd = (i) * stepSize;

      Vector3 start = CalculatePoint(timeStart, m_radius, m_thickness, m_rotations, m_height) + m_offset;
      Vector3 end = CalculatePoint(timeEnd, m_radius, m_thickness, m_rotations, m_height) + m_offset;

      Gizmos.color = Color.yellow;
      Gizmos.DrawLine(start, end);
    }
  }

  public void PulseSpeed()
  {
    // StopAllCoroutines ends every coroutine on this component, including a pulse still running.
    StopAllCoroutines();
    StartCoroutine(DoPulseSpeed());
  }

  private IEnumerator DoPulseSpeed()
  {
    // Each pulse adds to the offset it starts from, less the part of a pulse it interrupted, so
    // repeated pulses do not drift.
    float offset = m_speedOffset - m_pulseSpeedOffset;
    float time = Time.time;
    while ((Time.time - time) < m_pulseSpeedDuration)
    {
      float t = (Time.time - time) / m_pulseSpeedDuration;
      // The curve reshapes the normalized 0 to 1 progress; with the default curve flat at 0,
      // pulses add nothing.
      t = m_pulseSpeedCurve.Evaluate(t);

      m_pulseSpeedOffset = m_pulseSpeed * t;
      m_speedOffset = offset + m_pulseSpeedOffset;
      yield return null;
    }

    m_pulseSpeedOffset = 0;
    // The pulse's end value is folded into m_speedOffset and the in-flight part is cleared; for
    // example, m_pulseSpeed 2 with a curve ending at 1 leaves the offset 2 higher after each
    // pulse.
    m_speedOffset = offset + m_pulseSpeed * m_pulseSpeedCurve.Evaluate(1);
  }
}
