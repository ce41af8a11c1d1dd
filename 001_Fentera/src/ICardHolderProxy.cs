/*
 * Indirection that yields card holders rather than cards.
 */
using System.Collections.Generic;

public interface ICardHolderProxy
{
	IEnumerable<ICardHolder> GetCardHolders();
}
