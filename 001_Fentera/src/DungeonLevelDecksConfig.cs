/*
 * A component that holds the per-level decks and exposes each one as an ICardHolder, in list
 * order, through a lazy enumeration.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonLevelDecksConfig : MonoBehaviour, ICardHolderProxy
{
	[SerializeField]
	private List<DungeonLevelDeck> m_decks = new List<DungeonLevelDeck>();

	public List<DungeonLevelDeck> Decks { get { return m_decks; } }

	public IEnumerable<ICardHolder> GetCardHolders()
	{
		for (int i = 0; i < Decks.Count; i++)
		{
			yield return Decks[i];
		}
	}
}
