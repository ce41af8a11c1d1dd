/*
 * Closing loadout state: it deals every slot's cards back to the pool container and pops the
 * loadout menu. Each update then waits until the deal is done and the menu has closed before it
 * finishes the transition. Entering calls the loadout's Close and pops back to the closed state.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBossLoadoutState_Out : UIBossLoadoutState
{
    /// <summary>
    /// Set by TransitionIn and cleared once the deferred base transition has run.
    /// </summary>
    private bool m_yield;
    private bool m_menuTransitioning;
    private CardBatchDeal m_cardDeal;

    [SerializeField]
    private float m_maxDealOutDuration = 0.5f;

    [SerializeField]
    private float m_dealOutDuration = 0.2f;

    private bool IsDealing
    {
        get
        {
            // False when no deal was started because every slot was empty.
            if (m_cardDeal != null
                && m_cardDeal.Done == false)
            {
                return true;
            }

            return false;
        }
    }

    protected override void OnUpdate()
    {
        if (m_yield
            && !IsDealing
            && !m_menuTransitioning)
        {
            m_yield = false;

            base.TransitionIn();
        }
    }

    protected override void TransitionIn()
    {
        UIManager.Instance.TriggerEffect("inventory_close");

        List<Card> cards = new List<Card>();
        foreach (UIInventorySlot slot in Loadout.Slots)
        {
            // Each slot's cards are collected from last to first.
            for (int i = slot.Container.Cards.Count - 1; i >= 0; --i)
            {
                Card card = slot.Container.Cards[i];
                cards.Add(card);
            }
        }

        if (cards.Count > 0)
        {
            CardBatchDeal.Data dealData = new CardBatchDeal.Data()
            {
                Cards = cards,
                ToContainer = Loadout.CardPoolContainer,
                MaxTotalDuration = m_maxDealOutDuration,
                Duration = m_dealOutDuration,
            };

            m_cardDeal = Card.Deal(dealData);
        }

        m_yield = true;

        // Capture Menu transition complete so we can swap state. 
        Loadout.Menu.OnTransitionsComplete -= OnMenuTransitionComplete;
        // Removed before being added, so the handler is never attached twice.
        Loadout.Menu.OnTransitionsComplete += OnMenuTransitionComplete;
        m_menuTransitioning = true;

        UISelection.BlockSelection(Loadout.SelectableGroup);
        MenuManager.Instance.Pop(Loadout.Menu.Priority);
    }

    private void OnMenuTransitionComplete(Menu a_menu, bool a_open)
    {
        // Only the closing event ends the wait.
        if (!a_open)
        {
            Loadout.Menu.OnTransitionsComplete -= OnMenuTransitionComplete;
            m_menuTransitioning = false;
        }
    }

    protected override void OnEnter()
    {
        Loadout.Close();
        Loadout.StateMachine.PopTo<UIBossLoadoutState_Closed>();
    }
}
