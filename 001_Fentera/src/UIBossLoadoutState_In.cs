/*
 * Opening loadout state. It deals the challenge card, adds the deck builder camera, pushes the
 * loadout menu and resets the slots. It defers the base transition until the menu has finished
 * showing; entering then re-shows the slot group and pushes the category state.
 */
using UnityEngine;

public class UIBossLoadoutState_In : UIBossLoadoutState
{
    protected override void TransitionIn()
    {
        Card.Deal(Challenge.Instance.Card, DeckBuilder.Instance.ChallengeContainer);
        CardCamera.Instance.Add(CardCamera.Instance.DeckBuilderCamera);

        MenuManager menuManager = MenuManager.Instance;
        menuManager.BossBattleLoadoutMenu.OnTransitionsComplete += DoOnSelectModeTransitionComplete;
        menuManager.Push(menuManager.BossBattleLoadoutMenu);

        Loadout.SlotsTransform.position = Loadout.SlotsPositionCentre.position;
        foreach (UIInventorySlot slot in Loadout.Slots)
        {
            slot.Init();
        }
    }

    private void DoOnSelectModeTransitionComplete(Menu a_menu, bool a_isShowing)
    {
        if (a_isShowing)
        {
            // Unsubscribes on the first showing event, so the deferred transition runs once.
            MenuManager.Instance.BossBattleLoadoutMenu.OnTransitionsComplete -= DoOnSelectModeTransitionComplete;

            base.TransitionIn();
        }
    }

    protected override void OnEnter()
    {
        Loadout.SlotSelectableGroup.gameObject.SetActive(true);

        Loadout.StateMachine.Push<UIBossLoadoutState_Category>();
    }
}
