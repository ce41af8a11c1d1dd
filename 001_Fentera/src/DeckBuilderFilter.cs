/*
 * Models a tree of card filters for the deck builder. Check passes a card when the filter's own
 * OnCheck test accepts it; failing that, it passes when the Check of any sub-filter does,
 * searching depth-first. Subclasses override only OnCheck. The base OnCheck accepts every card, so
 * a plain DeckBuilderFilter passes all cards without ever reaching its sub-filters.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeckBuilderFilter : IStringLibraryOwner
{
    private IStringLibraryReader m_name;
    private StringLibrary m_stringLibrary;
    private List<DeckBuilderFilter> m_subFilters = new List<DeckBuilderFilter>();

    public DeckBuilderFilter(IStringLibraryReader a_stringLibReader, StringLibrary a_stringLib)
    {
        Init(a_stringLibReader, a_stringLib, new List<DeckBuilderFilter>());
    }

    public DeckBuilderFilter(IStringLibraryReader a_stringLibReader, StringLibrary a_stringLib, List<DeckBuilderFilter> a_subFilters)
    {
        Init(a_stringLibReader, a_stringLib, a_subFilters);
    }

    public IStringLibraryReader Name
    {
        get { return m_name; }
    }

    public List<DeckBuilderFilter> SubFilters
    {
        get { return m_subFilters; }
    }

    private void Init(IStringLibraryReader a_stringLibReader, StringLibrary a_stringLib, List<DeckBuilderFilter> a_subFilters)
    {
        m_name = a_stringLibReader;
        m_stringLibrary = a_stringLib;
        // The list is stored by reference, so later changes the caller makes to it show up in
        // SubFilters and in Check.
        m_subFilters = a_subFilters;
    }

    protected virtual bool OnCheck(Card a_card)
    {
        return true;
    }

    public bool Check(Card a_card)
    {
        if (OnCheck(a_card))
            return true;

        int length = m_subFilters.Count;
        for (int i = 0; i < length; i++)
        {
            if (m_subFilters[i].Check(a_card))
                return true;
        }
        return false;
    }

    public StringLibrary StringLibrary
    {
        get { return m_stringLibrary; }
    }
}
