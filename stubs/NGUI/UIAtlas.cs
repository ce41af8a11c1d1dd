// Stand-in for NGUI's UIAtlas: a sprite atlas asset, forwarding to its replacement when one is set.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [SerializeField] private Material m_material;
    [SerializeField] private UIAtlas m_replacement;

    public UIAtlas replacement
    {
        get { return m_replacement; }
        set { m_replacement = value != this ? value : null; }
    }

    public Material spriteMaterial
    {
        get { return m_replacement != null ? m_replacement.spriteMaterial : m_material; }
        set { m_material = value; }
    }
}
