using UnityEngine;

/// <summary>
/// Opens the deck builder: the challenge card is dealt to the builder, the builder camera comes in
/// and the select-mode menu is pushed; once the menu shows, the modes are prepared and the builder
/// goes on to mode selection.
/// </summary>
public class DeckBuilderState_In : DeckBuilderState
{
    protected override void TransitionIn()
    {
        if (Challenge.Instance != null && Challenge.Instance.Card != null)
        {
            Card.Deal(Challenge.Instance.Card, DeckBuilder.ChallengeContainer);
        }
        CardCamera.Instance.Add(CardCamera.Instance.DeckBuilderCamera);

        MenuManager menuManager = MenuManager.Instance;
        // Base TransitionIn waits for the menu to finish showing, not only for this method to
        // return.
        menuManager.DeckBuilderSelectModeMenu.OnTransitionsComplete += DoOnSelectModeTransitionComplete;
        if (!menuManager.Push(menuManager.DeckBuilderSelectModeMenu))
        {
            // The menu is already up, so no transition will report back.
            menuManager.DeckBuilderSelectModeMenu.OnTransitionsComplete -= DoOnSelectModeTransitionComplete;
            base.TransitionIn();
        }
    }

    private void DoOnSelectModeTransitionComplete(Menu a_menu, bool a_isShowing)
    {
        if (a_isShowing)
        {
            MenuManager.Instance.DeckBuilderSelectModeMenu.OnTransitionsComplete -= DoOnSelectModeTransitionComplete;

            base.TransitionIn();
        }
    }

    /// <summary>
    /// In only passes through: the decks drop into place and mode selection follows at once.
    /// </summary>
    protected override void OnEnter()
    {
        DeckBuilder.PrepareModes();

        for (int i = 0; i < DeckBuilder.VisibleModes.Count; i++)
        {
            DeckBuilder.VisibleModes[i].Deck.TweenToPosition();
        }

        DeckBuilder.Build(null);
    }
}
