/*
 * Source of cards given as an enumerable sequence.
 */
using System.Collections.Generic;

public interface ICardHolder
{
	IEnumerable<Card> GetCards();
}
