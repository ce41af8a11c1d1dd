/*
 * Loads a card's art on request: LoadArt starts a coroutine that takes the art material from the
 * card's template, then fetches the art texture asynchronously and enables the texture once it
 * arrives.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class CardInfoLayoutArt : MonoBehaviour
{
	[SerializeField]
	private UITexture m_cardArt;

	private bool m_materialIsDirty;

	public void LoadArt(Card a_card)
	{
		StartCoroutine(DoLoadArt(a_card));
	}

	private IEnumerator DoLoadArt(Card a_card)
	{
		// First() throws if the template has no ArtCardTemplateComponent binding.
		m_cardArt.material = (from cb in CardManager.Instance.Templates.GetTemplate(a_card).ComponentBindings.Select((CardTemplate.ComponentBinding cb) => cb.Prefab).OfType<ArtCardTemplateComponent>()
			select cb).First().TextureMaterial;
		m_materialIsDirty = true;
		AssetBundleLoadAssetOperation request = AssetBundleManager.Instance.LoadAssetAsync<Texture>(a_card.CardArt);
		if (request != null)
		{
			yield return StartCoroutine(request);
			Texture texture = request.GetAsset<Texture>();
			m_cardArt.mainTexture = texture;
			m_cardArt.enabled = true;
		}
	}

	private void Update()
	{
		// Waits for the draw call's dynamic material to exist, then keeps _Fill at zero each frame
		// from then on.
		if (m_materialIsDirty && m_cardArt.drawCall != null && m_cardArt.drawCall.dynamicMaterial != null && m_cardArt.drawCall.dynamicMaterial.HasProperty("_Fill"))
		{
			m_cardArt.drawCall.dynamicMaterial.SetFloat("_Fill", 0f);
		}
	}
}
