/*
 * Uses the same scrolling as UVRendererScroller, but on a material set in the inspector. The
 * renderer's own material instance is used only if none is set, so an assigned shared material
 * scrolls for every renderer that uses it.
 */
using UnityEngine;

[RequireComponent( typeof( Renderer ) )]
public class UVScroller : MonoBehaviour
{
	[SerializeField] private Material	material;								// material to animate
	[SerializeField] private Vector2	speed = Vector2.zero;					// uv scrolling speed
	[SerializeField] private string[]	m_propertyNames;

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
		if (material == null)
			material = GetComponent<Renderer>().material;
	}
	

	void OnWillRenderObject ()
	{
        // Get time elapsed since last update
        var timeSinceUpdate = Time.time - lastUpdateTime;
        // lastUpdateTime starts at 0, so the first render jumps by the whole Time.time so far.
        // Extra cameras in the same frame add nothing.
        lastUpdateTime = Time.time;

        // All named textures receive the offset read from the first name.
        var materialOffset    = m_propertyNames != null && m_propertyNames.Length > 0 ? material.GetTextureOffset(m_propertyNames[0]) : material.mainTextureOffset;
		var inc               = materialOffset + speed * timeSinceUpdate;
		// The remainder keeps offsets between -1 and 1; for example, 2.4 becomes 0.4.
		var propertyOffset    = new Vector2(inc.x % 1.0f, inc.y % 1.0f);

		if (m_propertyNames == null || m_propertyNames.Length == 0)
		{
            material.mainTextureOffset = propertyOffset;
		}
		else
		{
			foreach (var name in m_propertyNames)
			{
				material.SetTextureOffset(name, propertyOffset);
			}
		}
	}
}
