/*
 * Scrolls texture offsets on this renderer's material each time it is about to render, moving by
 * speed times the time since the last call. With property names set, it reads the offset of the
 * first named texture and writes the result to all of them. Otherwise it uses the main texture
 * offset.
 */
using UnityEngine;

[RequireComponent( typeof( Renderer ) )]
public class UVRendererScroller : MonoBehaviour
{
	[SerializeField] private Vector2	speed = Vector2.zero;					// uv scrolling speed
	[SerializeField] private string[]	m_propertyNames;

    private Renderer    m_renderer;
    private float		lastUpdateTime;

    public Vector2	Speed
	{
		get
		{
			return speed;
		}
		set
		{
			speed = value;
		}
	}

	void Awake()
	{
		if (m_renderer == null)
			m_renderer = GetComponent<Renderer>();
	}
	

	void OnWillRenderObject ()
	{
        // Get time elapsed since last update
        var timeSinceUpdate = Time.time - lastUpdateTime;
        // lastUpdateTime starts at 0, so the first call advances by all of Time.time so far. Later
        // calls in the same frame, such as for a second camera, see zero elapsed time.
        lastUpdateTime = Time.time;

        // Reading Renderer.material gives this renderer its own material instance, so other
        // renderers sharing the asset do not scroll.
        var materialOffset    = m_propertyNames != null && m_propertyNames.Length > 0 ? m_renderer.material.GetTextureOffset(m_propertyNames[0]) : m_renderer.material.mainTextureOffset;
		var inc               = materialOffset + speed * timeSinceUpdate;
		// C#'s % keeps the sign, so 1.25 becomes 0.25 and -1.25 becomes -0.25.
		var propertyOffset    = new Vector2(inc.x % 1.0f, inc.y % 1.0f);

		if (m_propertyNames == null || m_propertyNames.Length == 0)
		{
            m_renderer.material.mainTextureOffset = propertyOffset;
		}
		else
		{
			foreach (var name in m_propertyNames)
			{
                m_renderer.material.SetTextureOffset(name, propertyOffset);
			}
		}
	}
}
