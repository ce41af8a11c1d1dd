/*
 * Flickers a renderer's emission colour between two HDR colours, choosing the blend each frame
 * from Perlin noise over time on the renderer's own material instance.
 */
using UnityEngine;

public class EmissionFlicker : MonoBehaviour
{
    [SerializeField]
    [ColorUsage(true, true, 0, 100, 0.125f, 3)]
    private Color m_color0;
    [SerializeField]
    [ColorUsage(true, true, 0, 100, 0.125f, 3)]
    private Color m_color1;
    [SerializeField]
    [Range(0.0f, 10.0f)]
    private float m_flickerSpeed = 1.0f;

    private Material m_material;

	void Start ()
    {
        Renderer r = GetComponent<Renderer>();
        m_material = r.material;
	}
	
	void Update ()
    {
        if(m_material)
        {
            // The noise is sampled on row y=1 while x advances with time. At a speed of 0, x stays
            // at 0 and the colour holds still.
            var time = Mathf.PerlinNoise((Time.time * m_flickerSpeed), 1.0f);

            Color emissionColor = Color.Lerp(m_color0, m_color1, time);
            m_material.SetColor("_EmissionColor", emissionColor);
        }
    }
}
