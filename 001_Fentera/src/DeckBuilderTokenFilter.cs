/*
 * Deck builder filter that accepts a card only when the card has a token appearance; otherwise
 * Check falls back to the sub-filters, if any were given.
 */
using System.Collections.Generic;

public class DeckBuilderTokenFilter : DeckBuilderFilter
{
    public DeckBuilderTokenFilter(IStringLibraryReader a_stringLibReader, StringLibrary a_stringLib)
        : base(a_stringLibReader, a_stringLib)
    {
    }

    public DeckBuilderTokenFilter(IStringLibraryReader a_stringLibReader, StringLibrary a_stringLib, List<DeckBuilderFilter> a_subFilters)
        : base(a_stringLibReader, a_stringLib, a_subFilters)
    {
    }

    protected override bool OnCheck(Card a_card)
    {
        if (a_card.GetTokenAppearance() == null)
            return false;

        return true;
    }
}
