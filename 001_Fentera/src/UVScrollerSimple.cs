/*
 * Scrolls only the main texture offset of the assigned or instanced material, by speed times the
 * time since the last render, measured with Time.timeSinceLevelLoad.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class UVScrollerSimple : MonoBehaviour
{
    [SerializeField] private Material	material;
    [SerializeField] private Vector2	speed = Vector2.zero;

    private Material	    m_materialInstance;
    private float	        m_lastUpdateTime;

    void Awake()
    {
        if (material == null)
            material = GetComponent<Renderer>().material;

        // The timer starts in Awake, so the first render advances only by the time since Awake.
        m_lastUpdateTime = Time.timeSinceLevelLoad;
    }
	
    void OnWillRenderObject ()
    {
        // Get time elapsed since last update
        var timeSinceUpdate = Time.timeSinceLevelLoad - m_lastUpdateTime;
        m_lastUpdateTime = Time.timeSinceLevelLoad;

        var offset = material.mainTextureOffset + speed * timeSinceUpdate;
        // The remainder keeps each offset component between -1 and 1 with its sign; for example,
        // 1.3 becomes 0.3.
        material.mainTextureOffset = new Vector2(offset.x % 1.0f, offset.y % 1.0f);
    }
}
