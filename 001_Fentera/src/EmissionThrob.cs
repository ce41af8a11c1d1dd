/*
 * Pulses a renderer's emission colour steadily back and forth between two HDR colours on a
 * two-second cycle. It writes the colour through a shader property ID that the first instance to
 * start looks up for all instances.
 */
using UnityEngine;

public class EmissionThrob : MonoBehaviour
{
    [ColorUsage(true, true, 0, 100, 0.125f, 3)]
    public Color color0;
    [ColorUsage(true, true, 0, 100, 0.125f, 3)]
    public Color color1;

    private Material m_material;

    void Start()
    {
        Renderer r = GetComponent<Renderer>();
        m_material = r.material;

        if (s_emissionColorPropertyID == -1)
        {
            s_emissionColorPropertyID = Shader.PropertyToID("_EmissionColor");
        }
    }

    void Update()
    {
        if (m_material)
        {
            // PingPong rises from 0 to 1 and falls back. At Time.time 1.5 it gives 0.5, the
            // midpoint between color0 and color1.
            var time = Mathf.PingPong(Time.time, 1.0f);

            Color emissionColor = Color.Lerp(color0, color1, time);
            m_material.SetColor(s_emissionColorPropertyID, emissionColor);
        }
    }

    private static int s_emissionColorPropertyID = -1;
}
