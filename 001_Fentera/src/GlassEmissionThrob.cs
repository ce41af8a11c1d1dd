/*
 * Varies a float emission level on the renderer's shared material between two values, chosen each
 * frame by Perlin noise over time, so every renderer using that material changes together.
 */
using UnityEngine;

public class GlassEmissionThrob : MonoBehaviour
{
    [Range(0.0f, 20.0f)]
    public float level0;
    [Range(0.0f, 20.0f)]
    public float level1;
    [Range(0.0f, 20.0f)]
    public float throbSpeed;
    
    private Material m_material;

    // Use this for initialization
    void Start()
    {
        Renderer r = GetComponent<Renderer>();
        m_material = r.sharedMaterial;
	}
	
	// Update is called once per frame
	void Update()
    {
        if (m_material)
        {
            // The noise is sampled on row y=0. A throbSpeed of 0 holds the level fixed.
            var time = Mathf.PerlinNoise((Time.time * throbSpeed), 0.0f);

            var level = Mathf.Lerp(level0, level1, time);
            m_material.SetFloat("_SubSurfaceEmission", level);
        }

    }
}
