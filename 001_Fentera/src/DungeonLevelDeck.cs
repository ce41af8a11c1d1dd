/*
 * A serializable list of card links tagged with a level index; GetCards lazily resolves each link
 * to its card, in list order, for ICardHolder consumers.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DungeonLevelDeck : ICardHolder
{
	[SerializeField]
	private int m_levelIndex;
	[SerializeField]
	[AssetLinkType(typeof(EncounterCard))]
	private List<CardLink> m_cards = new List<CardLink>();

	public int LevelIndex { get { return m_levelIndex; } }

	public IEnumerable<Card> GetCards()
	{
		for (int i = 0; i < m_cards.Count; i++)
		{
			yield return m_cards[i].Resolve();
		}
	}
}
