using UnityEngine;

/// <summary>
/// Lights an event node while card events are gathered on it. Each Push (one per node in use)
/// is balanced by a Pop; the light fades up on the first push and down after the last pop.
/// </summary>
public class EventNodeLight : MonoBehaviour
{
    [SerializeField]
    private Light m_light;

    [SerializeField]
    private float m_onIntensity = 1f;

    [SerializeField]
    private float m_offDuration = 0.5f;

    private int m_count;
    private float m_from;
    private float m_to;
    private float m_duration;
    private float m_time = -1f;

    private void Awake()
    {
        if (m_light == null)
        {
            m_light = GetComponentInChildren<Light>();
        }
        if (m_light != null)
        {
            m_light.intensity = 0f;
            m_light.enabled = false;
        }
    }

    /// <summary>
    /// Turns the light on over a_duration seconds, the time the cards take to reach the node.
    /// </summary>
    public void Push(float a_duration)
    {
        m_count++;
        if (m_count == 1)
        {
            FadeTo(m_onIntensity, a_duration);
        }
    }

    public void Pop()
    {
        if (m_count == 0)
        {
            return;
        }
        m_count--;
        if (m_count == 0)
        {
            FadeTo(0f, m_offDuration);
        }
    }

    private void FadeTo(float a_intensity, float a_duration)
    {
        if (m_light == null)
        {
            return;
        }

        m_from = m_light.intensity;
        m_to = a_intensity;
        m_duration = a_duration;
        m_time = 0f;
        m_light.enabled = true;
        if (m_duration <= 0f)
        {
            Finish();
        }
    }

    private void Update()
    {
        if (m_time < 0f || m_light == null)
        {
            return;
        }

        m_time += Time.deltaTime;
        if (m_time >= m_duration)
        {
            Finish();
            return;
        }
        m_light.intensity = Mathf.Lerp(m_from, m_to, m_time / m_duration);
    }

    private void Finish()
    {
        m_time = -1f;
        m_light.intensity = m_to;
        m_light.enabled = m_to > 0f;
    }
}
