/*
 * Indirection that yields card set holders rather than sets.
 */
using System.Collections.Generic;

public interface ICardSetHolderProxy
{
	IEnumerable<ICardSetHolder> GetCardSetHolders();
}
