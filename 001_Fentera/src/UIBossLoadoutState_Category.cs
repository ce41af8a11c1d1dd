/*
 * Drives the main loadout view. OnOpen copies the player's non-ring equipment cards into a pool of
 * fresh cards in the pool container, and TransitionIn deals that pool out to the slots by
 * equipment type. OnEnter wires the slot select and hover handlers and the back and start actions.
 * Hovering shows an inspect button and a trait summary for a slot's first card, selecting a slot
 * pushes the equipment selection state, and back or start clears the cards' new marks and pushes
 * the Out state. TransitionOut removes the handlers, group actions and nav bar buttons that
 * OnEnter set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIBossLoadoutState_Category : UIBossLoadoutState
{
    [SerializeField]
    private StringLink m_startButtonText;

    [SerializeField]
    private StringLink m_inspectButtonText;

    /// <summary>
    /// Static handle used by ClearCardPool; it is cleared in OnDestroy only if it still refers to
    /// this object.
    /// </summary>
    private static UIBossLoadoutState_Category m_instance;

    [SerializeField]
    private HoverCardTraitSummary m_basicCardTraitSummary;

    [SerializeField]
    private HoverCardTraitSummary m_equipmentCardTraitSummary;

    /// <summary>
    /// Summary shown last, so that switching between the basic and the equipment summary hides the
    /// previous one first.
    /// </summary>
    private HoverCardTraitSummary m_lastCardTraitSummary;

    /// <summary>
    /// Cards that Init creates and this state owns; ClearCards destroys them.
    /// </summary>
    private List<Card> m_cardPool = new List<Card>();
    public List<Card> CardPool { get { return m_cardPool; } }

    /// <summary>
    /// Source cards filtered by OnOpen: only equipment cards whose equipment is not a ring.
    /// </summary>
    private List<Card> m_equipmentCardPrefabs = new List<Card>();

    private CardContainer CardPoolContainer
    {
        get
        {
            return Loadout.CardPoolContainer;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_instance = this;
    }

    private void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public override void OnOpen()
    {
        // Player Cards
        List<Card> sourceCards = new List<Card>(Player.Instance.DeckCardSet.Cards);
        // Deck and loadout cards are combined, so equipment from both sets can enter the pool.
        // Init then clones the filtered list into the pool, and the pool is passed to the boss
        // battle helper with the current challenge.
        sourceCards.AddRange(Player.Instance.LoadoutCardSet.Cards);

        m_equipmentCardPrefabs.Clear();
        for (int i = 0; i < sourceCards.Count; ++i)
        {
            Card card = sourceCards[i];
            EquipmentCard equipmentCard = card as EquipmentCard;
            if (equipmentCard != null && (equipmentCard.Equipment is RingRef) == false)
            {
                m_equipmentCardPrefabs.Add(card);
            }
        }
        Init(m_equipmentCardPrefabs);

        BossBattleHelper.Instance.LoadCards(Challenge.Instance, CardPool);
    }

    protected override void TransitionIn()
    {
        BossBattleHelper challengeHelper = BossBattleHelper.Instance;
        // Equipped cards are moved to the front of the pool so they are dealt first. For example,
        // with pool [A, B, C] and equipped cards [C, B], moving C gives [C, A, B] and moving B
        // gives [B, C, A].
        List<EquipmentCard> equippedCards = challengeHelper.Cards;
        for (int i = 0; i < equippedCards.Count; ++i)
        {
            EquipmentCard card = equippedCards[i];

            CardPool.Remove(card);
            CardPool.Insert(0, card);
        }

        // A slot is active only if one was selected earlier. In that case the slot group is
        // unlocked and blocked, the inspect button is cleared, that slot is retracted and every
        // slot is brought forward.
        if (Loadout.ActiveSlot != null)
        {
            UISelection.UnlockGroup(Loadout.SlotSelectableGroup);
            UISelection.BlockSelection(Loadout.SlotSelectableGroup);
            Loadout.NavBar.ClearF2Button();
            Loadout.ActiveSlot.Retract();
            foreach (UIInventorySlot slot in Loadout.Slots)
            {
                slot.BringForward();
            }
        }

        Loadout.ActiveSlot = null;

        // Each pool card goes to the container of the slot that matches its equipment type, over
        // half a second with no gap between cards; an empty pool skips the deal.
        if (CardPool.Count > 0)
        {
            CardBatchDeal.Data dealData = new CardBatchDeal.Data()
            {
                Cards = CardPool,
                GetContainer = c => Loadout.GetEquipmentSlot(c as EquipmentCard).Container,
                Duration = 0.5f,
                Interval = 0.0f,
            };

            Card.Deal(dealData);
        }

        base.TransitionIn();
    }

    public void Init(IEnumerable<Card> a_sourceCards)
    {
        // Any earlier pool is destroyed first. Then one card is created per source in the pool
        // container, marked new, and all of them are gathered back into that container.
        ClearCards();

        // Create deck cards 
        foreach (Card source in a_sourceCards)
        {
            Card card = Card.Create(source, CardPoolContainer, true, source.CardData);
            card.PushNew();
            CardPool.Add(card);
        }

        ReturnCards();
    }

    public void ReturnCards(Action<CardBatchDeal.Data> a_callback = null)
    {
        // Zero duration and zero interval gather every pool card into the pool container in one
        // step; the optional callback travels in the deal data.
        CardBatchDeal.Data dealData = new CardBatchDeal.Data()
            {
                Cards = CardPool,
                GetContainer = c => CardPoolContainer,
                Duration = 0f,
                Interval = 0f,
                Callback = a_callback,
            };

        Card.Deal(dealData);
    }

    public static void ClearCardPool()
    {
        if (m_instance != null)
        {
            m_instance.ClearCards();
        }
    }

    public void ClearCards()
    {
        // Walks backwards and skips entries Unity already reports as null or destroyed, then
        // empties both the list and the container.
        for (int i = CardPool.Count - 1; i >= 0; --i)
        {
            if (CardPool[i] == null || CardPool[i].gameObject == null)
            {
                continue;
            }

            Destroy(CardPool[i].gameObject);
        }

        CardPool.Clear();
        CardPoolContainer.Clear();
    }

    protected override void TransitionOut()
    {
        HideTraitSummary();
        m_lastCardTraitSummary = null;
        // Removing OnSlotHovered from every slot also covers empty slots that never subscribed,
        // since removing an absent handler from a C# event does nothing.
        foreach (UIInventorySlot slot in Loadout.Slots)
        {
            slot.Container.Selectable.OnHoverEvent -= OnSlotHovered;
        }
        Loadout.SelectableGroup.SelectAction = null;
        Loadout.SelectableGroup.CancelAction = null;

        UISelectableGroup slotSelectableGroup = Loadout.SlotSelectableGroup;
        slotSelectableGroup.enabled = false;

        Loadout.NavBar.ClearF3Button();
        Loadout.NavBar.ClearF2Button();
        Loadout.NavBar.ClearF1Button();

        base.TransitionOut();
    }

    protected override void OnEnter()
    {
        base.OnEnter();

        // Back closes without starting and F3 starts the game. Only slots that hold cards are
        // enabled and get a select action and a hover handler; empty slots are disabled.
        Loadout.SelectableGroup.CancelContextText = UIStrings.Instance.Back;
        Loadout.SelectableGroup.CancelAction = s => Close();
        NavBarButton.Data data = new NavBarButton.Data()
        {
            Action = s => StartGame(),
            Text = m_startButtonText
        };
        Loadout.NavBar.SetF3Button(data);

        UISelectableGroup slotSelectableGroup = Loadout.SlotSelectableGroup;
        foreach (UIInventorySlot slot in Loadout.Slots)
        {
            if (slot.Container.Cards.Count > 0)
            {
                slot.Container.Selectable.enabled = true;
                slot.Container.Selectable.SelectAction = s => OnSlotSelected(s.transform.parent.GetComponent<UIInventorySlot>());
                slot.Container.Selectable.OnHoverEvent += OnSlotHovered;
            }
            else
            {
                slot.Container.Selectable.enabled = false;
            }
        }

        // The default selection is the slot chosen last, or the first slot in Slots order when
        // none is active. The group is then made current and locked, with the loadout's main group
        // passed as the second argument.
        slotSelectableGroup.DefaultSelectable = Loadout.ActiveSlot != null ? Loadout.ActiveSlot.Container.Selectable : Loadout.Slots.First().Container.Selectable;
        slotSelectableGroup.enabled = true;
        UISelection.UnlockGroup(slotSelectableGroup);
        UISelection.TrySetGroup(slotSelectableGroup);
        UISelection.LockGroup(slotSelectableGroup, Loadout.SelectableGroup);
    }

    private void OnSlotSelected(UIInventorySlot a_slot)
    {
        // The slot is recorded as active in every case, but only an equipment card at index 0
        // pushes the equipment selection state.
        Loadout.ActiveSlot = a_slot;

        Card card = a_slot.Container.Cards[0];
        if (card is EquipmentCard)
        {
            Loadout.StateMachine.Push<UIBossLoadoutState_SelectEquipment>();
        }
    }

    private void OnSlotHovered(UISelectable a_selectable, bool a_hovered)
    {
        // The inspect button follows the hover state. The trait summary is shown only when the
        // slot holds a card the profile has seen, using the equipment or basic summary by card
        // type, and it is hidden in every other case.
        OnCardHovered(a_hovered);

        if (a_hovered)
        {
            HoverCardTraitSummary traitSummary = null;
            CardContainer container = a_selectable.GetComponent<CardContainer>();
            if (container.Cards.Count > 0)
            {
                Card card = container.Cards[0];
                if (Card.IsSeen(card, ProfileManager.Instance.Profile))
                {
                    if (card is EquipmentCard)
                    {
                        traitSummary = m_equipmentCardTraitSummary;
                    }
                    else
                    {
                        traitSummary = m_basicCardTraitSummary;
                    }

                    ShowTraitSummary(traitSummary, card);
                }
                else
                {
                    HideTraitSummary();
                }
            }
            else
            {
                HideTraitSummary();
            }
        }
        else
        {
            HideTraitSummary();
        }
    }

    private void OnCardHovered(bool a_hovered)
    {
        if (a_hovered)
        {
            NavBarButton.Data data = new NavBarButton.Data()
            {
                Action = Inspect,
                Text = m_inspectButtonText,
                AlternateInputButton = InputButton.Inspect,
            };
            Loadout.NavBar.SetF2Button(data);
        }
        else
        {
            Loadout.NavBar.ClearF2Button();
        }
    }

    private void ShowTraitSummary(HoverCardTraitSummary a_traitSummary, Card a_card)
    {
        // A different summary hides the previous one before the new one is filled and shown.
        // Passing null hides the last summary and records null.
        if (m_lastCardTraitSummary != a_traitSummary)
        {
            HideTraitSummary();
        }

        if (a_traitSummary != null)
        {
            a_traitSummary.Set(a_card);
            a_traitSummary.Transition.SetAutoShow();
        }

        m_lastCardTraitSummary = a_traitSummary;
    }

    private void HideTraitSummary()
    {
        if (m_lastCardTraitSummary != null)
        {
            m_lastCardTraitSummary.Transition.SetAutoHide(true);
        }
    }

    private void Close()
    {
        // Pops the new mark that Init pushed on each pool card, then leaves through the Out state.
        for (int i = 0; i < CardPool.Count; ++i)
        {
            Card card = CardPool[i];
            card.PopNew();
        }

        Loadout.StateMachine.Push<UIBossLoadoutState_Out>();
    }

    private void Inspect(UISelectable a_selectable)
    {
        MenuManager.Instance.Push(Loadout.InspectMenu);

        UI2D.Instance.PrimaryNavBar.ClearF2Button();
        UI2D.Instance.PrimaryNavBar.ClearF3Button();

        // The card comes from the selectable itself, or else from index 0 of its container; an
        // empty container returns before any zoom.
        Card card = a_selectable.GetComponent<Card>();
        if (card == null)
        {
            CardContainer container = a_selectable.GetComponent<CardContainer>();
            if (container.Cards.Count == 0)
            {
                return;
            }
            else
            {
                card = container.Cards[0];
            }
        }

        // Cancel runs OnInspectCancel and reuses the loadout's back text.
        CardZoom.ZoomData data = new CardZoom.ZoomData()
        {
            Card = card,
            CancelAction = OnInspectCancel,
            CancelText = Loadout.SelectableGroup.CancelContextText,
            Position = CardZoom.PositionType.FarLeft,
            InfoPanel = Loadout.InspectCardInfoPanel,
            LayoutPrefab = Loadout.ZoomLayoutPrefab,
        };

        UISelection.BlockSelection(a_selectable);
        UI3D.Instance.CardZoom.Zoom(data);
    }

    private void OnInspectCancel(Card a_card)
    {
        // Reverses Inspect: it pops the inspect menu, sends the card back and re-lays the active
        // slot's cards over 0.35 seconds. It also restores the slot group lock and puts back the
        // F3 start button that Inspect cleared.
        MenuManager.Instance.Pop(Loadout.InspectMenu.Priority);
        a_card.Back(null, true, null);

        UIInventorySlot slot = Loadout.ActiveSlot;
        if (slot != null)
        {
            slot.Container.RepositionCards(0.35f);
        }

        UISelectableGroup selectableGroup = Loadout.SlotSelectableGroup;
        UISelection.UnlockHoveredObject(selectableGroup);
        UISelection.UnlockGroup(selectableGroup);
        UISelection.TrySetGroup(selectableGroup);
        UISelection.LockGroup(selectableGroup, Loadout.SelectableGroup);

        NavBarButton.Data data = new NavBarButton.Data()
        {
            Action = s => StartGame(),
            Text = m_startButtonText,
        };
        Loadout.NavBar.SetF3Button(data);
    }

    private void StartGame()
    {
        // The loadout's Close reads this flag when the Out state is entered.
        Loadout.StartGame = true;
        Close();
    }
}
