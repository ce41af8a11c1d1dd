using UnityEngine;

/// <summary>
/// The sigil on the hero's armour. It shows the player's chosen sigil when the model is made for
/// the player, and the customisation screen shows the sigil being picked.
/// </summary>
public class ModelAttachmentSigil : ModelAttachment
{
    private static readonly string k_sigilProperty = "_SigilTex";

    [SerializeField]
    private Renderer m_renderer;

    /// <summary>
    /// One texture per sigil index.
    /// </summary>
    [SerializeField]
    private Texture[] m_sigils = new Texture[0];

    public override void Init(Model a_model, IModelOwner a_owner)
    {
        // Only the hero wears the chosen sigil; the customisation screen sets its own.
        if (a_owner is PlayerController && Player.Instance != null && Player.Instance.Customisation != null)
        {
            SetSigil(Player.Instance.Customisation.Sigil);
        }
    }

    /// <summary>
    /// Shows a_sigil on the customisation model's armour.
    /// </summary>
    public void SetCustomSigil(CustomisationModel a_model, int a_sigil)
    {
        SetSigil(a_sigil);
    }

    /// <summary>
    /// An index outside the sigils leaves the texture as it is.
    /// </summary>
    private void SetSigil(int a_sigil)
    {
        if (a_sigil < 0 || a_sigil >= m_sigils.Length)
        {
            return;
        }

        Renderer target = m_renderer != null ? m_renderer : GetComponentInChildren<Renderer>();
        if (target != null)
        {
            target.material.SetTexture(k_sigilProperty, m_sigils[a_sigil]);
        }
    }
}
