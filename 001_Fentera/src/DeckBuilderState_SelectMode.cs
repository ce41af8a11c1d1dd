using UnityEngine;

/// <summary>
/// The player picks a deck to build. Selection is held on the mode group, and the start button
/// of the nav bar lights up once every deck is ready; pressed then, it starts the challenge.
/// </summary>
public class DeckBuilderState_SelectMode : DeckBuilderState
{
    [SerializeField]
    private StringLink m_startText = new StringLink();

    protected override void OnEnter()
    {
        UISelectableGroup group = DeckBuilder.ModeSelectableGroup;

        UISelection.UnlockHoveredObject(group);
        UISelection.UnlockGroup(group);
        UISelection.TryClearGroup(group);
        // Returning from a mode hovers that mode's deck again; otherwise the group's default.
        DeckBuilderMode lastMode = DeckBuilder.LastMode;
        if (lastMode != null && !lastMode.Locked)
        {
            UISelection.TrySetGroup(group, lastMode.Deck.Selectable);
        }
        else
        {
            UISelection.TrySetGroup(group);
        }
        UISelection.LockGroup(group);

        for (int i = 0; i < DeckBuilder.VisibleModes.Count; i++)
        {
            DeckBuilder.VisibleModes[i].UpdateDisplay(true);
        }

        UI2D.Instance.PrimaryNavBar.SetF3Button(new NavBarButton.Data
        {
            Action = s => { StartChallenge(); },
            Text = m_startText,
            Element = NavBarControl.NavElementTag.navbar_dbstart
        });
        UI2D.Instance.HighlightNavBarElement(NavBarControl.NavElementTag.navbar_dbstart, DeckBuilder.AllDecksReady);
    }

    protected override void OnExit()
    {
        UI2D.Instance.PrimaryNavBar.ClearF3Button();
        UISelection.UnlockGroup(DeckBuilder.ModeSelectableGroup);
    }

    /// <summary>
    /// A deck that is not ready keeps the player in the builder.
    /// </summary>
    private void StartChallenge()
    {
        if (Transitioning || !DeckBuilder.AllDecksReady)
        {
            return;
        }

        DeckBuilder.SetActiveState<DeckBuilderState_Start>();
    }
}
