using UnityEngine;

/// <summary>
/// Makes whatever hangs under it float: the transform bobs up and down around where it started
/// and turns slowly about its up axis.
/// </summary>
public class TokenFloater : MonoBehaviour
{
    [SerializeField]
    private float m_bobHeight = 0.02f;

    /// <summary>
    /// Bobs per second.
    /// </summary>
    [SerializeField]
    private float m_bobFrequency = 0.5f;

    /// <summary>
    /// Degrees per second.
    /// </summary>
    [SerializeField]
    private float m_spinSpeed = 10f;

    private Vector3 m_startPosition;
    private float m_time;

    private void Awake()
    {
        m_startPosition = transform.localPosition;
    }

    private void Update()
    {
        m_time += Time.deltaTime;
        float bob = Mathf.Sin(m_time * m_bobFrequency * Mathf.PI * 2f) * m_bobHeight;
        transform.localPosition = m_startPosition + Vector3.up * bob;
        transform.Rotate(0f, m_spinSpeed * Time.deltaTime, 0f, Space.Self);
    }
}
