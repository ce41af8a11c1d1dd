/*
 * Builds one child widget per prefab under a grid at Awake, then forwards each SetCard and refresh
 * to those children in order and lays the grid out again.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardInfoGrid : CardInfoComponent
{
	[SerializeField]
	private UIGrid m_grid;

	[SerializeField]
	private CardInfoComponent[] m_componentPrefabs;

	private List<CardInfoComponent> m_components = new List<CardInfoComponent>();

	public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
		if (m_hideIfUnseen)
		{
			// Only the grid's visibility depends on the seen check; the children still receive the
			// card.
			m_grid.gameObject.SetActive(Card.IsSeen(a_card, ProfileManager.Instance.Profile));
		}
		for (int i = 0; i < m_components.Count; i++)
		{
			m_components[i].SetCard(a_card, a_cardInfoPanel);
		}
		// Laid out after the children update, since some of them switch themselves on or off.
		m_grid.Reposition();
	}

	public override void OnRefresh(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
		for (int i = 0; i < m_components.Count; i++)
		{
			m_components[i].Refresh(a_card, a_cardInfoPanel);
		}
	}

	private void Awake()
	{
		CardInfoComponent[] componentPrefabs = m_componentPrefabs;
		foreach (CardInfoComponent a_prefab in componentPrefabs)
		{
			m_components.Add(ObjectUtils.Instantiate(a_prefab, m_grid.transform));
		}
		m_grid.Reposition();
	}
}
