/*
 * Creates one child widget for each CardInfoComponentInfo on the same GameObject at Awake, and
 * forwards SetCard and refresh calls to them in creation order.
 */
using System.Collections.Generic;

public class CardInfoLayout : CardInfoComponent
{
	private List<CardInfoComponent> m_components = new List<CardInfoComponent>();

	private void Awake()
	{
		// GetComponents finds only the info components on this GameObject, not on its children.
		CardInfoComponentInfo[] components = GetComponents<CardInfoComponentInfo>();
		foreach (CardInfoComponentInfo cardInfoComponentInfo in components)
		{
			m_components.Add(cardInfoComponentInfo.CreateComponent());
		}
	}

	public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
		for (int i = 0; i < m_components.Count; i++)
		{
			m_components[i].SetCard(a_card, a_cardInfoPanel);
		}
	}

	public override void OnRefresh(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
		for (int i = 0; i < m_components.Count; i++)
		{
			m_components[i].Refresh(a_card, a_cardInfoPanel);
		}
	}
}
