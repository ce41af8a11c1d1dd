/*
 * Displays a card's art: SetCard starts a coroutine that assigns the art material from the card's
 * template, then loads the art texture asynchronously and shows it. Update keeps the material's
 * _Fill value at zero once the material is set.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class CardInfoArt : CardInfoComponent
{
	[SerializeField]
	private UITexture m_texture;

	private bool m_materialIsDirty;

	public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
		StartCoroutine(LoadArt(a_card));
	}

	private IEnumerator LoadArt(Card a_card)
	{
		// First() throws if the template has no ArtCardTemplateComponent binding.
		m_texture.material = (from cb in CardManager.Instance.Templates.GetTemplate(a_card).ComponentBindings.Select((CardTemplate.ComponentBinding cb) => cb.Prefab).OfType<ArtCardTemplateComponent>()
			select cb).First().TextureMaterial;
		m_materialIsDirty = true;
		AssetBundleLoadAssetOperation request = AssetBundleManager.Instance.LoadAssetAsync<Texture>(a_card.CardArt);
		if (request != null)
		{
			yield return StartCoroutine(request);
			Texture texture = request.GetAsset<Texture>();
			m_texture.mainTexture = texture;
			m_texture.enabled = true;
		}
	}

	private void Update()
	{
		// The draw call and its dynamic material may not exist yet, so the write waits until both
		// do.
		if (m_materialIsDirty && m_texture.drawCall != null && m_texture.drawCall.dynamicMaterial != null && m_texture.drawCall.dynamicMaterial.HasProperty("_Fill"))
		{
			m_texture.drawCall.dynamicMaterial.SetFloat("_Fill", 0f);
		}
	}
}
