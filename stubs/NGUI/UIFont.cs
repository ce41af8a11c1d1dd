// Stand-in for NGUI's UIFont: a bitmap font asset, forwarding to its replacement when one is set.
using UnityEngine;

public class UIFont : MonoBehaviour
{
    [SerializeField] private Material m_material;
    [SerializeField] private UIFont m_replacement;

    public UIFont replacement
    {
        get { return m_replacement; }
        set { m_replacement = value != this ? value : null; }
    }

    public Material material
    {
        get { return m_replacement != null ? m_replacement.material : m_material; }
        set { m_material = value; }
    }
}
