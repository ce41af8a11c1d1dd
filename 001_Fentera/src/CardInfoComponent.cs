/*
 * Base for card info widgets: SetCard fills a widget from a card, and Refresh runs the OnRefresh
 * hook, which is empty unless overridden.
 */
using UnityEngine;

public abstract class CardInfoComponent : MonoBehaviour
{
	[SerializeField]
	protected bool m_hideIfUnseen;

	public abstract void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel);

	public virtual void OnRefresh(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
	}

	public void Refresh(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
		OnRefresh(a_card, a_cardInfoPanel);
	}
}
