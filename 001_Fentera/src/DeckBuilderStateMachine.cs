/// <summary>
/// Runs the deck builder's states, handing every state its DeckBuilder before any of them runs.
/// </summary>
public class DeckBuilderStateMachine : SimpleStateMachine<DeckBuilderState>
{
    public void Init(DeckBuilder a_deckBuilder)
    {
        foreach (DeckBuilderState state in States)
        {
            state.Init(a_deckBuilder);
        }
    }
}
