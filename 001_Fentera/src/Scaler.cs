/*
 * Pulses local scale between m_from and m_to along a sine wave whose speed is set by m_frequency.
 */
using UnityEngine;

public class Scaler : MonoBehaviour {
    [SerializeField]
    private Vector3 m_from = new Vector3(.9f, .9f, .9f);
    [SerializeField]
    private Vector3 m_to = new Vector3(1.1f, 1.1f, 1.1f);
    [SerializeField]
    private float m_frequency = 10;

    private void Update() {
        float value = Mathf.Sin(Time.time * m_frequency);
        // Lerp clamps its factor, so during the negative half of each sine cycle the scale holds
        // at m_from.
        transform.localScale = Vector3.Lerp(m_from, m_to, value);
    }
}
