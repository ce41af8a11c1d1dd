using UnityEngine;

/// <summary>
/// A path through its nodes: each stretch between two nodes is a Hermite curve that leaves and
/// enters the nodes along their forward directions. Build spreads the given duration over the
/// stretches by their length, so that Evaluate moves along the path at an even pace.
/// </summary>
public class HermiteSpline : MonoBehaviour
{
    [SerializeField]
    private Transform[] m_nodes = new Transform[0];

    /// <summary>
    /// How far the curve follows a node's forward direction, in lengths of the stretch.
    /// </summary>
    [SerializeField]
    private float m_tension = 1.0f;

    private float[] m_times = new float[0];
    private float m_duration;

    public Transform[] Nodes
    {
        get { return m_nodes; }
    }

    /// <summary>
    /// Gives each node the time it is reached at, a_duration being the time of the last node.
    /// </summary>
    public void Build(float a_duration)
    {
        m_duration = Mathf.Max(0.0f, a_duration);
        m_times = new float[m_nodes.Length];

        float total = 0.0f;
        for (int i = 1; i < m_nodes.Length; ++i)
        {
            total += Vector3.Distance(m_nodes[i - 1].position, m_nodes[i].position);
            m_times[i] = total;
        }

        for (int i = 1; i < m_times.Length; ++i)
        {
            m_times[i] = total > 0.0f ? m_times[i] / total * m_duration : m_duration * i / (m_times.Length - 1);
        }
    }

    /// <summary>
    /// The point reached at a_time (clamped to the built duration).
    /// </summary>
    public Vector3 Evaluate(float a_time)
    {
        if (m_nodes.Length == 0)
        {
            return transform.position;
        }
        if (m_nodes.Length == 1 || m_times.Length != m_nodes.Length)
        {
            return m_nodes[0].position;
        }

        float time = Mathf.Clamp(a_time, 0.0f, m_duration);

        int segment = 0;
        while (segment < m_nodes.Length - 2 && time > m_times[segment + 1])
        {
            ++segment;
        }

        Transform from = m_nodes[segment];
        Transform to = m_nodes[segment + 1];
        float start = m_times[segment];
        float length = m_times[segment + 1] - start;
        float u = length > 0.0f ? (time - start) / length : 1.0f;

        Vector3 p0 = from.position;
        Vector3 p1 = to.position;
        float distance = Vector3.Distance(p0, p1) * m_tension;
        Vector3 m0 = from.forward * distance;
        Vector3 m1 = to.forward * distance;

        float u2 = u * u;
        float u3 = u2 * u;
        float h00 = 2.0f * u3 - 3.0f * u2 + 1.0f;
        float h10 = u3 - 2.0f * u2 + u;
        float h01 = -2.0f * u3 + 3.0f * u2;
        float h11 = u3 - u2;

        return p0 * h00 + m0 * h10 + p1 * h01 + m1 * h11;
    }
}
