/*
 * Base for deck-builder states; Init must supply the DeckBuilder before any state code uses it.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public abstract class DeckBuilderState : SimpleState
{
    private DeckBuilder m_deckBuilder;

    public DeckBuilder DeckBuilder => m_deckBuilder;

    public void Init(DeckBuilder a_deckBuilder)
    {
        m_deckBuilder = a_deckBuilder;
    }
}
