/*
 * Source of card sets given as an enumerable sequence.
 */
using System.Collections.Generic;

public interface ICardSetHolder
{
	IEnumerable<CardSet> GetCardSets();
}
