/*
 * Runs the companion step of deck building. It gathers the companion cards the player may pick and
 * builds one slot per card in a grid. Cards then move between those slots and the deck container.
 * Choosing a slot card adds it through TryAddToDeck, and choosing a deck card removes it through
 * OnDeckCardSelected. Both first try the change on Source, ask PlayerDeckUtils what it would
 * invalidate across every mode, and show a confirmation dialogue before applying it if anything
 * would be. m_slots is filled by InitCardSetContainer and emptied by StopBuilding, and the hover
 * wiring loops over whatever it holds at the time.
 */
using Fentera.Data;
using System.Collections.Generic;

public class CompanionDeckBuilderMode : DeckBuilderMode<CompanionCard>
{
    // --- STRUCTS ---
    // --- CONST FIELDS ---
    // --- FIELDS ---

    [UnityEngine.SerializeField]
    private UICompanionDeckSlot m_slotPrefab;

    [UnityEngine.SerializeField]
    private UIGrid m_slotGrid;

    [UnityEngine.SerializeField]
    private UISelectableGroup m_slotSelectableGroup;

    [UnityEngine.SerializeField]
    private CardContainer m_deckContainer;

    [UnityEngine.SerializeField]
    private Dialogue m_companionRequirementPrompt;

    [UnityEngine.SerializeField]
    private StringLink m_addText;

    [UnityEngine.SerializeField]
    private StringLink m_replaceText;

    [UnityEngine.SerializeField]
    private Transition m_slotsTransition;

    [UnityEngine.SerializeField]
    private FlightPath m_removeFlightPath;

    // ---

    private List<UICompanionDeckSlot> m_slots = new List<UICompanionDeckSlot>();


    // --- PROPERTIES ---

    public override PlayerCardSet CardSet { get { return Player.Instance.DeckCardSet; } }
    /// <summary>
    /// The live companion list of the challenge's player deck; the trial changes in TryAddToDeck
    /// and OnDeckCardSelected edit it in place and then restore it.
    /// </summary>
    public override List<CardData> Source { get { return Challenge.Instance.PlayerDeckData.CompanionCardData; } }

    /// <summary>
    /// Companions have no rarity rules, so invalidation checks get an empty rule set.
    /// </summary>
    public override IEnumerable<Dungeon.CardRarityRule> RarityRules { get { return System.Linq.Enumerable.Empty<Dungeon.CardRarityRule>(); } }
    /// <summary>
    /// The number of companions comes from the dungeon, so a limit of 1 switches this mode into
    /// replace behaviour (see CanReplace).
    /// </summary>
    public override int CardLimit { get { return Challenge.Instance.Dungeon.CompanionCardCount; } }
    public override bool UseStockpile { get { return true; } }

    /// <summary>
    /// Adding is also allowed when a swap is possible, so a filled single-companion deck can still
    /// accept a new pick.
    /// </summary>
    protected override bool CanAddToDeck { get { return base.CanAddToDeck || this.CanReplace; } }

    /// <summary>
    /// True only when exactly one companion is allowed and it is already chosen. For example, limit
    /// 1 with Source count 1 gives a swap, while limit 2 with count 1 gives a plain add.
    /// </summary>
    private bool CanReplace { get { return this.CardLimit == 1 && this.Source.Count == 1; } }

    // --- INTERFACE CLASS METHODS ---
    // --- INTERFACE CLASS PROPERTIES ---

    // --- OVERRIDE METHODS ---

    #region DeckBuilderMode<CompanionCard> Overrides
    public override CardContainer PlayerDeckContainer { get { return m_deckContainer; } }


    public override bool IsInsufficient
    {
        get
        {
            // If the base check finds the deck sufficient, that result stands.
            if (!base.IsInsufficient)
            {
                return false;
            }
            // A shortfall only counts as insufficient when the dungeon does not mark companions as
            // optional.
            return Challenge.Instance.Dungeon.CompanionRequirement != Dungeon.CompanionRequirementType.Optional;
        }
    }

    protected override void Start()
    {
        base.Start();

        // The slot group asks for its default lazily, so focus lands on the first slot that
        // currently holds a card.
        m_slotSelectableGroup.GetDefaultSelectable = this.GetDefaultSlotSelectable;
    }

    protected override void InitCardSetContainer()
    {
        List<CompanionCard> cards = new List<CompanionCard>();

        // A companion is offered if its add-on content is unlocked or, failing that, if any of its
        // sources resolves to a ChallengeCard. The continue and break add each card at most once.
        foreach (Card card in AssetManager.Instance.Cards.Assets)
        {
            if (card is CompanionCard)
            {
                CompanionCard companionCard = card as CompanionCard;
                if (companionCard.AddonContentComponent != null && companionCard.AddonContentComponent.IsUnlocked())
                {
                    cards.Add(companionCard);
                    continue;
                }

                for (int i = 0; i < companionCard.Sources.Count; i++)
                {
                    ChallengeCard challengeCard = companionCard.Sources[i].Resolve() as ChallengeCard;
                    if (challengeCard != null)
                    {
                        cards.Add(companionCard);
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < cards.Count; i++)
        {
            // Each card gets its own slot container, whose hover events reach this mode and whose
            // group joins the slot group.
            UICompanionDeckSlot slot = UICompanionDeckSlot.Create(m_slotPrefab, cards[i], m_slotGrid.transform);
            slot.Container.OnCardHoveredEvent += OnBuildCardHovered;
            m_slotSelectableGroup.AddChild(slot.Container.SelectableGroup);

            // Left/right links chain each new slot to the one before it, so directional navigation
            // walks the row.
            if (m_slots.Count > 0)
            {
                UICompanionDeckSlot prev = m_slots[m_slots.Count - 1];
                slot.Container.SelectableGroup.selectOnLeft = prev.Container.SelectableGroup;
                prev.Container.SelectableGroup.selectOnRight = slot.Container.SelectableGroup;
            }

            // Registers the remove flight path between the deck container and this slot;
            // StopBuilding unregisters it before destroying the slot.
            m_deckContainer.CardMotionConfig.AddTo(slot.Container, m_removeFlightPath);
            m_slots.Add(slot);
        }

        m_slotGrid.Reposition();
    }

    public override void SelectBuild()
    {
        // Focus goes to the slot row if any slot still holds a card, otherwise to the deck
        // container, as when every companion is already in the deck.
        UISelectableGroup group = this.PlayerDeckContainer.SelectableGroup;

        for (int i = 0; i < m_slots.Count; i++)
        {
            if (m_slots[i].Container.Cards.Count > 0)
            {
                group = m_slotSelectableGroup;
                break;
            }
        }

        // The group is released from earlier locks and hover, made the current selection group,
        // then locked together with the browser group.
        UISelection.UnlockHoveredObject(group);
        UISelection.UnlockGroup(group);
        UISelection.TryClearGroup(group);
        UISelection.TrySetGroup(group, false);
        UISelection.LockGroup(group, DeckBuilder.Instance.BrowserSelectableGroup);
    }

    public override void StartBuilding(ModeDelegate a_callback)
    {
        m_slotsTransition.SetAutoShow();

        base.StartBuilding(a_callback);
    }

    public override void StopBuilding()
    {
        base.StopBuilding();

        // Each slot's motion entry is removed from the deck container before its object is
        // destroyed, and the list is cleared afterwards.
        for (int i = m_slots.Count - 1; i >= 0; i--)
        {
            UICompanionDeckSlot slot = m_slots[i];
            m_deckContainer.CardMotionConfig.RemoveTo(slot.Container);
            ObjectUtils.Destroy(slot.gameObject);
        }

        m_slots.Clear();

        m_slotGrid.Reposition();

        m_slotsTransition.SetAutoHide(false);
    }

    protected override void AttachSelectionEvents()
    {
        // Selecting a deck card starts removal, and selecting a slot card starts adding. Cancel
        // from either group returns to mode selection through Back.
        m_deckContainer.SelectableGroup.OnChildHoveredEvent += OnContainerChildHovered;
        m_deckContainer.SelectableGroup.SelectAction = OnDeckCardSelected;
        m_deckContainer.SelectableGroup.CancelAction = this.Back;
        // Clearing the fallthrough action makes selecting empty space in the deck do nothing.
        m_deckContainer.SelectableGroup.FallthroughSelectable.SelectAction = null;
        m_deckContainer.OnCardHoveredEvent += OnBuildCardHovered;

        m_slotSelectableGroup.SelectAction = OnSlotCardSelected;
        m_slotSelectableGroup.FallthroughSelectable.SelectAction = null;
        m_slotSelectableGroup.CancelAction = this.Back;

        for (int i = 0; i < m_slots.Count; i++)
        {
            UICompanionDeckSlot slot = m_slots[i];
            slot.Container.SelectableGroup.OnChildHoveredEvent += OnContainerChildHovered;
        }

        base.AttachSelectionEvents();
    }

    protected override void DetachSelectionEvents()
    {
        // Only event subscriptions are undone here; the select and cancel actions are plain
        // assignments and are left as they are.
        m_deckContainer.SelectableGroup.OnChildHoveredEvent -= OnContainerChildHovered;
        m_deckContainer.OnCardHoveredEvent -= OnBuildCardHovered;
        m_slotSelectableGroup.OnChildHoveredEvent -= OnContainerChildHovered;

        for (int i = 0; i < m_slots.Count; i++)
        {
            UICompanionDeckSlot slot = m_slots[i];
            slot.Container.SelectableGroup.OnChildHoveredEvent -= OnContainerChildHovered;
        }

        base.DetachSelectionEvents();
    }

    /// <summary>
    /// Returns the container of the first slot whose companion type the card contains. It returns
    /// null for non-companion cards or when no slot matches. Removed cards are dealt back to this
    /// container.
    /// </summary>
    protected override CardContainer GetCardSetContainer(Card a_card)
    {
        CompanionCard card = a_card as CompanionCard;

        if (card != null)
        {
            for (int i = 0; i < m_slots.Count; i++)
            {
                UICompanionDeckSlot slot = m_slots[i];

                if (card.ContainsCompanionType(slot.CompanionType))
                {
                    return slot.Container;
                }
            }
        }

        return null;
    }

    protected override void OnUserModifiedCardSet()
    {
        // Any manual change turns off automatic companion choice.
        Challenge.Instance.PlayerDeckData.AutoCompanion = false;
    }

    protected override void OnAddToDeck(Card a_card)
    {
        Card.Deal(new Card.DealData()
        {
            Card = a_card,
            ToContainer = m_deckContainer,
        });
    }

    protected override void OnRemoveFromDeck(Card a_card)
    {
        Card.Deal(new Card.DealData()
        {
            Card = a_card,
            ToContainer = this.GetCardSetContainer(a_card),
        });
    }

    protected override bool TryAddToDeck(Card a_card)
    {
        // Stays empty unless a swap is tried, so outside replace mode the add goes ahead at once.
        List<PlayerDeckUtils.InvalidationData> invalidationData = new List<PlayerDeckUtils.InvalidationData>();

        if (this.CanReplace)
        {
            List<PlayerDeckUtils.InvalidationSource> invalidationSources = new List<PlayerDeckUtils.InvalidationSource>();

            foreach (DeckBuilderMode mode in DeckBuilder.Instance.AllModes)
            {
                invalidationSources.Add(new PlayerDeckUtils.InvalidationSource(mode.Source, mode.CardPool));
            }

            // Trial swap: with Source holding A and the player picking B, invalidation is computed
            // for [B] over every mode's source and pool, then Source is set back to [A].
            CardData cardDataToRemove = this.Source[0];

            PlayerDeckUtils.RemoveCardData(cardDataToRemove, Source);
            PlayerDeckUtils.AddCardData(a_card.CardData, Source);

            invalidationData = PlayerDeckUtils.GetInvalidationData(this.Source, invalidationSources, this.RarityRules);

            PlayerDeckUtils.RemoveCardData(a_card.CardData, Source);
            if (cardDataToRemove != null)
            {
                PlayerDeckUtils.AddCardData(cardDataToRemove, Source);
            }
        }

        // If anything would be invalidated, the dialogue's first option performs the add later and
        // false is returned because nothing has changed yet.
        if (invalidationData.Count > 0)
        {
            Dialogue dialogue = Dialogue.Show(m_companionRequirementPrompt);
            dialogue.SetOptionAction(0, () => { AddCompanion(invalidationData, dialogue, a_card); });
            return false;
        }
        else
        {
            this.AddCompanion(invalidationData, null, a_card);
            return true;
        }
    }
    #endregion

    // --- PRIVATE / PROTECTED METHODS ---

    private void OnSlotCardSelected(UISelectable a_selectable)
    {
        // The result of TryAddToDeck is not used here; the dialogue path completes the add itself.
        this.TryAddToDeck(a_selectable.GetComponent<Card>());
    }

    private void OnDeckCardSelected(UISelectable a_selectable)
    {
        // Removal is always tried on Source first, checked for invalidation across all modes, and
        // then undone before anything is decided.
        Card card = a_selectable.GetComponent<Card>();

        List<PlayerDeckUtils.InvalidationData> invalidationData = new List<PlayerDeckUtils.InvalidationData>();

        List<PlayerDeckUtils.InvalidationSource> invalidationSources = new List<PlayerDeckUtils.InvalidationSource>();

        foreach (DeckBuilderMode mode in DeckBuilder.Instance.AllModes)
        {
            invalidationSources.Add(new PlayerDeckUtils.InvalidationSource(mode.Source, mode.CardPool));
        }

        PlayerDeckUtils.RemoveCardData(card.CardData, Source);
        invalidationData = PlayerDeckUtils.GetInvalidationData(this.Source, invalidationSources, this.RarityRules);
        PlayerDeckUtils.AddCardData(card.CardData, Source);

        if (invalidationData.Count > 0)
        {
            Dialogue dialogue = Dialogue.Show(m_companionRequirementPrompt);
            dialogue.SetOptionAction(0, () => { RemoveCompanion(invalidationData, dialogue, card); });
        }
        else
        {
            this.RemoveCompanion(invalidationData, null, card);
        }
    }

    private void Back(UISelectable a_selectable)
    {
        // Passing null makes DeckBuilder return to the mode-select state.
        DeckBuilder.Instance.Build(null);
    }

    private UISelectable GetDefaultSlotSelectable()
    {
        for (int i = 0; i < m_slots.Count; i++)
        {
            UICompanionDeckSlot slot = m_slots[i];

            if (slot.Container.Cards.Count > 0)
            {
                // The top card of the first non-empty slot becomes the default; the result is null
                // when every slot is empty.
                return slot.Container.TopCard.Selectable;
            }
        }

        return null;
    }

    private void AddCompanion(List<PlayerDeckUtils.InvalidationData> a_invalidationData, Dialogue a_dialogue, Card a_card)
    {
        // The dialogue is null when no confirmation was needed.
        if (a_dialogue != null)
        {
            a_dialogue.Close();
        }

        if (this.CanReplace)
        {
            this.Replace(a_card);
        }
        else
        {
            base.TryAddToDeck(a_card);
        }

        // The invalidation results are applied after the card change.
        PlayerDeckUtils.ApplyInvalidationData(a_invalidationData);
    }

    private void RemoveCompanion(List<PlayerDeckUtils.InvalidationData> a_invalidationData, Dialogue a_dialogue, Card a_card)
    {
        if (a_dialogue != null)
        {
            a_dialogue.Close();
        }

        this.RemoveFromDeck(a_card);
        PlayerDeckUtils.ApplyInvalidationData(a_invalidationData);
    }

    private void Replace(Card a_card)
    {
        CardData cardDataToRemove = this.Source[0];
        // Finds the pool card whose instance id matches the current companion's data;
        // Enumerable.First throws if none matches.
        Card card = System.Linq.Enumerable.First(this.CardPool, (c) => { return c.CardData.InstanceId == cardDataToRemove.InstanceId; });
        CardContainer cardSetContainer = GetCardSetContainer(card);
        Card.Deal(new Card.DealData()
        {
            Card = card,
            ToContainer = cardSetContainer
        });

        // The old data leaves Source before AddToDeck runs, so the single place is free for the
        // new card.
        PlayerDeckUtils.RemoveCardData(card.CardData, Source);

        UIManager.Instance.TriggerEffect("deckbuilder_remove");

        this.OnUserModifiedCardSet();

        this.AddToDeck(a_card);
    }

    protected override void RefreshCardSetContext(Card a_card = null)
    {
        base.RefreshCardSetContext(a_card);
        // The slot group's prompt reads as replace or add, depending on whether a pick would swap.
        m_slotSelectableGroup.SelectContextText = !this.CanReplace ? m_addText : m_replaceText;
    }
}
