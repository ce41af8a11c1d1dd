/*
 * Runs the title screen's press-to-start button. ShowButton arms a single selectable and locks UI
 * selection to its group. Selecting the button starts a coroutine that first disarms it, then
 * deals the attract deck's cards into the starting deck and plays the dealer, voice and music
 * cues. Once the deal finishes, it removes those cards from the attract deck, hides both panels,
 * drops the attract camera and switches to the challenge map state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides controls for the Attract Mode screen that represents the 'Press Space / X' title screen.
/// </summary>
public class AttractScreen : MonoBehaviour
{
    [SerializeField]
    private AttractCardContainerController m_cardController;

    [SerializeField]
    private Transition m_topPanelTransition;

    [SerializeField]
    private Transition m_bottomPanelTransition;

    [SerializeField]
    private NavBar m_navBar;

    [SerializeField]
    private Transition m_buttonTransition;

    [SerializeField]
    private UISelectable m_selectable;

    [SerializeField]
    private SoundSet m_music;

    public UISelectable Selectable
    {
        get
        {
            return m_selectable;
        }
    }

    private UISelectableGroup SelectableGroup
    {
        get
        {
            return GetComponent<UISelectableGroup>();
        }
    }

    private Menu Menu
    {
        get
        {
            return transform.GetParent<Menu>();
        }
    }

    public void ShowButton()
    {
        // The group is unlocked before TrySetGroup and locked again only if that call succeeds, so
        // selection stays pinned to this screen's group once it is active.
        m_buttonTransition.SetAutoShow(0.5f);

        m_selectable.SelectAction = s => Instance_OnMainMenu();
        m_selectable.IsSelectable = true;

        UISelection.UnlockGroup(SelectableGroup);
        if (UISelection.TrySetGroup(SelectableGroup))
        {
            UISelection.LockGroup(SelectableGroup);
        }
    }

    /// <summary>
    /// Main Menu Handler for pressing Start / Continue / Space.
    /// </summary>
    private void Instance_OnMainMenu()
    {
        StartCoroutine(DoOnClick());
    }

    private IEnumerator DoOnClick()
    {
        // Disarmed at once; the select action is also cleared further down, so the coroutine is
        // driven by one press.
        m_selectable.IsSelectable = false;
        UISelection.TryClearHover(m_selectable);

        // Unlock the selectable group so that it returns to normal behaviour.
        UISelection.UnlockGroup(m_selectable);

        // Transfer cards to NEW deck
        CardContainer container = DeckManager.Instance.StartingDeck;

        // Move attract deck cards into starting deck.
        container.Layout.LayoutModel.SetFakeCardCount(m_cardController.Container.Layout.LayoutModel.FakeCardCount, container.Cards);
        // The fake card count has just been copied onto the starting deck's layout, so the attract
        // layout's count is set to zero here.
        m_cardController.Container.Layout.LayoutModel.SetFakeCardCount(0, m_cardController.Cards);

        // A snapshot of the cards is taken before the deal, so the same set can be removed from
        // the attract controller after the deal is done.
        List<Card> cards = new List<Card>(m_cardController.Container.Cards);
        CardBatchDeal.Data dealData = new CardBatchDeal.Data()
        {
            Cards = cards,
            ToContainer = container,
            MaxTotalDuration = 2f,
            Direction = CardBatchDeal.Direction.BackToFront,
        };

        CardBatchDeal batchDeal = Card.Deal(dealData);

        m_buttonTransition.SetAutoHide(true);
        m_selectable.SelectAction = null;

        // Deal the cards down to the table.
        Dealer.Instance.PlayAnimation(Dealer.Animation.CardsToTable);
        Voice.Instance.PostTrigger(Voice.Trigger.Start);

        MusicManager.Instance.Replace(m_music);

        // A fixed 0.4 second wait comes first, then the loop yields one frame at a time until the
        // batch deal reports Done.
        yield return new WaitForSeconds(0.4f);
        while (!batchDeal.Done)
        {
            yield return null;
        }

        // Remove the cards from attract deck.
        for (int i = 0; i < cards.Count; ++i)
        {
            m_cardController.RemoveCard(cards[i]);
        }

        m_topPanelTransition.SetAutoHide(false);
        m_bottomPanelTransition.SetAutoHide(false);

        yield return new WaitForSeconds(0.25f);

        // The attract camera is removed and the state is switched only after the panels have had
        // 0.25 seconds to hide.
        CardCamera.Instance.Remove(CardCamera.Instance.AttractCamera, 0.0f);
        Game.Instance.SetActiveGameState<GameState_ChallengeMap>();
    }
}
