using UnityEngine;

/// <summary>
/// Sits on the head's renderer and hides the head's hair where the current style covers it.
/// </summary>
public class PlayerHairOcclusion : MonoBehaviour
{
    private static readonly string k_maskProperty = "_HairBlendMask";

    [SerializeField]
    private Renderer m_renderer;

    /// <summary>
    /// A null mask clears the occlusion, so all of the head's hair shows.
    /// </summary>
    public void Apply(Texture a_mask)
    {
        Renderer target = m_renderer != null ? m_renderer : GetComponent<Renderer>();
        if (target == null)
        {
            return;
        }

        // Renderer.material gives this head its own copy, so other heads keep their masks.
        target.material.SetTexture(k_maskProperty, a_mask);
    }
}
