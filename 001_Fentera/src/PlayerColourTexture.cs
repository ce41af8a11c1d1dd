using UnityEngine;

/// <summary>
/// Sits on a renderer of the hero's outfit and takes the material of its part from the chosen
/// colour set.
/// </summary>
public class PlayerColourTexture : MonoBehaviour
{
    [SerializeField]
    private PlayerColourSet.ColourSkinType m_materialType;

    [SerializeField]
    private Renderer m_renderer;

    public PlayerColourSet.ColourSkinType MaterialType
    {
        get { return m_materialType; }
    }

    /// <summary>
    /// A null material leaves the renderer as it is.
    /// </summary>
    public void Apply(Material a_material)
    {
        if (a_material == null)
        {
            return;
        }

        Renderer target = m_renderer != null ? m_renderer : GetComponent<Renderer>();
        if (target != null)
        {
            target.sharedMaterial = a_material;
        }
    }
}
