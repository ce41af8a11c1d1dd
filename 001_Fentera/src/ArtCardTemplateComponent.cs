using System.Collections;
using UnityEngine;

/// <summary>
/// Part of a card template that shows the card's art: the texture is drawn with TextureMaterial
/// and the art is loaded from its bundle once the template has a card.
/// </summary>
public class ArtCardTemplateComponent : MonoBehaviour
{
    [SerializeField]
    private UITexture m_texture;

    [SerializeField]
    private Material m_textureMaterial;

    private CardTemplate m_template;

    /// <summary>
    /// The material card art is drawn with; info panels showing the same art use it too.
    /// </summary>
    public Material TextureMaterial
    {
        get { return m_textureMaterial; }
    }

    private void Start()
    {
        m_template = GetComponentInParent<CardTemplate>();
        if (m_texture == null || m_template == null || m_template.Card == null)
        {
            return;
        }

        m_texture.material = m_textureMaterial;
        StartCoroutine(LoadArt(m_template.Card));
    }

    /// <summary>
    /// A card without art, or art that is not found, leaves the texture disabled.
    /// </summary>
    private IEnumerator LoadArt(Card a_card)
    {
        m_texture.enabled = false;
        if (string.IsNullOrEmpty(a_card.CardArt) || AssetBundleManager.Instance == null)
        {
            yield break;
        }

        AssetBundleLoadAssetOperation request = AssetBundleManager.Instance.LoadAssetAsync<Texture>(a_card.CardArt);
        if (request != null)
        {
            yield return StartCoroutine(request);
            Texture texture = request.GetAsset<Texture>();
            if (texture != null && m_template != null && m_template.Card == a_card)
            {
                m_texture.mainTexture = texture;
                m_texture.enabled = true;
            }
        }
    }
}
