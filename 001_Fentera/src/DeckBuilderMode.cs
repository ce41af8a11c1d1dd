/*
 * Base class for one deck-building mode. It owns a pool of card copies, a Source list of chosen
 * card data, and a deck with a pool container and a deck container. Init rebuilds the pool from
 * prefab cards and deals each card into a container according to whether Source holds it.
 * StartBuilding and PopulatePlayerCardSet then spread the unchosen cards over subclass containers.
 * AddToDeck and RemoveFromDeck edit Source and notify listeners. IsReady and the rarity helpers
 * decide whether Source satisfies the card limit and the rarity rules. Subclasses supply the card
 * set, limits, containers and add/remove hooks.
 */
using Fentera;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class DeckBuilderMode : MonoBehaviour
{
    public delegate void ModeDelegate(DeckBuilderMode a_mode);
    public delegate void ModeBoolDelegate(DeckBuilderMode a_mode, bool a_bool);

    [SerializeField] private TraitCategory[] m_traitCategories;
    [SerializeField] private DeckBuilderDeck m_deck;
    [SerializeField] private CardTraitSummary m_cardTraitSummary;
    [SerializeField] private Dialogue m_pinnedDialoguePrefab;
    [SerializeField] private StringLink m_titleString = new StringLink();
    [SerializeField] private StringLink m_descString = new StringLink();
    /// <summary>
    /// Set by PopulatePlayerCardSet; when it is null or empty, every card passes
    /// CheckActiveCategories.
    /// </summary>
    private List<DeckBuilderFilter> m_activeFilters;

    public ModeDelegate OnSelected;
    public ModeDelegate OnCancelled;
    public ModeDelegate OnCardCountChanged;
    public ModeBoolDelegate OnDisplay;
    public Card.CardDelegate OnCardAddedToDeck;
    public Card.CardDelegate OnCardRemovedFromDeck;
    public UISelectableGroup.ChildHoverDelegate OnContainerChildHoveredEvent;

    public Card.CardDelegate OnBuildCardHoveredEvent;
    private List<Card> m_cardPool = new List<Card>();
    /// <summary>
    /// -1 means Init has not run, so the first Init never reports fromEmpty.
    /// </summary>
    private int m_prevNumCards = -1;
    /// <summary>
    /// By default a card may be added only while Source is below CardLimit.
    /// </summary>
    protected virtual bool CanAddToDeck => IsInsufficient;
    public abstract PlayerCardSet CardSet { get; }
    public abstract int CardLimit { get; }
    public abstract List<Fentera.Data.CardData> Source { get; }
    public abstract List<Card> CardPoolSourceCards { get; }
    public abstract IEnumerable<Dungeon.CardRarityRule> RarityRules { get; }

    public abstract void SelectBuild();

    /// <summary>
    /// For example, 4 chosen cards with a limit of 5 is insufficient.
    /// </summary>
    public virtual bool IsInsufficient => Source.Count < CardLimit;
    public virtual bool UseStockpile => Challenge.Instance.Dungeon.UseStockpiles;

    public DeckBuilderDeck Deck => m_deck;
    public StringLink Title => m_titleString;
    public StringLink Description => m_descString;
    public List<Card> CardPool => m_cardPool;
    public bool Locked => !Deck.Container.Selectable.IsSelectable;
    public abstract CardContainer PlayerDeckContainer { get; }
    protected CardTraitSummary CardTraitSummary => m_cardTraitSummary;
    public Dialogue PinnedDialoguePrefab => m_pinnedDialoguePrefab;
    
    /// <summary>
    /// When the deck is below its limit, it is still ready only if the pool is non-empty and every
    /// pool card is already in Source. For example, a pool of 3 cards that are all chosen, with a
    /// limit of 5, passes that check. Rarity rules must hold in every case.
    /// </summary>
    public bool IsReady
    {
        get
        {
            if (IsInsufficient)
            {
                bool hasReqs = CardPool.Count > 0;
                for (int i = 0; i < CardPool.Count; i++)
                {
                    var card = CardPool[i];
                    if (!PlayerDeckUtils.ContainsCard(Source, card))
                        hasReqs = false;
                }

                if (!hasReqs)
                    return false;
            }

            if (!MeetsRarityRules())
                return false;

            return true;
        }
    }

    #region Init
    protected virtual void Start()
    {
        // Deck selection is wired before Disable, so the mode starts hidden but already responds
        // once it is enabled.
        Deck.Container.Selectable.SelectAction = OnDeckSelected;
        Deck.Container.Selectable.CancelAction = OnDeckCancelled;

        Disable();
    }    

    /// <summary>
    /// Rebuilds the pool from the given prefab cards and returns true only when the previous Init
    /// produced no cards and this one produced some.
    /// </summary>
    public bool Init(IEnumerable<Card> a_cardPoolSourceCards)
    {
        bool fromEmpty = false;
        ClearCards();

        foreach (Card prefabCard in a_cardPoolSourceCards)
        {
            // Each pool card is a new instance that carries the prefab's card data and starts in
            // the pool container.
            Card newCard = Card.Create(prefabCard, Deck.CardPoolContainer, true, prefabCard.CardData);
            CardPool.Add(newCard);
        }

        // remove cards that are missing 
        CleanSource();

        // auto add if has only one card
        if(CardLimit == 1 && CardPool.Count == 1)
        {
            var theCard = CardPool[0];
            if(!PlayerDeckUtils.ContainsCard(Source, theCard))
            {
                PlayerDeckUtils.AddCardData(theCard.CardData, Source);
            }
        }

        // Instantly moves every pool card to the deck or the pool container, depending on Source.
        ReturnCards(null);

        fromEmpty = ((m_prevNumCards == 0) && (CardPool.Count > 0));
        m_prevNumCards = CardPool.Count;
        // The deck can be selected only when the mode allows at least one card.
        Deck.Selectable.enabled = CardLimit > 0;
        
        UpdateDisplay(true);

        return fromEmpty;
    }

    /// <summary>
    /// Works on a copy of Source. Entries that match a pool card by InstanceId are struck from the
    /// copy, and whatever remains is then removed from Source. This avoids editing Source while
    /// scanning it.
    /// </summary>
    public void CleanSource()
    {
        var sourceCopy = new List<Fentera.Data.CardData>(Source);
        for (int i = sourceCopy.Count - 1; i >= 0; i--)
        {
            if (CardPool.Any(c => c.CardData.InstanceId == sourceCopy[i].InstanceId))
            {
                sourceCopy.RemoveAt(i);
            }
        }

        if (sourceCopy.Count > 0)
        {
            Debug.LogWarning($"Removing {sourceCopy.Count} missing cards from {name}");
        }

        foreach (var invalidCard in sourceCopy)
        {
            PlayerDeckUtils.RemoveCardData(invalidCard, Source);
        }
    }

    /// <summary>
    /// Hides the trait summary, then returns every card to its deck or pool container; a_callback
    /// runs when that deal finishes.
    /// </summary>
    public void Clear(System.Action<CardBatchDeal.Data> a_callback)
    {
        if (CardTraitSummary != null)
            CardTraitSummary.Transition.SetAutoHide(true);

        ReturnCards(a_callback);
    }

    /// <summary>
    /// The order matters: containers are prepared and context refreshed before chosen cards are
    /// dealt into the player deck, and a_callback runs after that deal.
    /// </summary>
    public virtual void StartBuilding(ModeDelegate a_callback)
    {
        InitCardSetContainer();
        AttachSelectionEvents();
        PopulatePlayerDeck(a_callback);
    }

    protected virtual void InitCardSetContainer() {}
    #endregion

    #region Stop Building
    /// <summary>
    /// Clears the "new" marker pushed on every pool card in PopulatePlayerDeck, then lets
    /// subclasses unhook their events.
    /// </summary>
    public virtual void StopBuilding()
    {
        for (int i = 0; i < CardPool.Count; i++)
        {
            var card = CardPool[i];
            card.PopNew();
        }

        DetachSelectionEvents();
    }
    #endregion

    #region Container Events
    protected virtual void AttachSelectionEvents()
    {
        RefreshCardSetContext(null);
    }

    protected virtual void DetachSelectionEvents() {}

    protected void OnContainerChildHovered(UISelectableGroup a_group, UISelectable a_child, bool a_hovered)
    {
        if (OnContainerChildHoveredEvent != null)
            OnContainerChildHoveredEvent(a_group, a_child, a_hovered);
    }
    #endregion

    #region Player Deck
    /// <summary>
    /// Marks every pool card new and deals the cards already in Source into the player deck
    /// container with no animation. a_callback runs once, either after the deal or at once when
    /// there is nothing to deal.
    /// </summary>
    private void PopulatePlayerDeck(ModeDelegate a_callback) 
    {
        List<Card> playerDeckList = new List<Card>();

        for (int i = 0; i < CardPool.Count; i++)
        {
            var card = CardPool[i];
            card.PushNew();

            if (PlayerDeckUtils.ContainsCard(Source, card))
                playerDeckList.Add(card);
        }

        if (playerDeckList.Count > 0)
        {
            CardBatchDeal.Data dealData = new CardBatchDeal.Data
            {
                Cards = playerDeckList,
                ToContainer = PlayerDeckContainer,
                Duration = 0f,
                Callback = (CardBatchDeal.Data data) =>
                {
                    if (a_callback != null)
                        a_callback(this);
                }
            };

            Card.Deal(dealData);
        }
        else
        {
            // no cards to populate the deck with
            if (a_callback != null)
                a_callback(this);
        }
    }
    #endregion

    #region Player Card Set
    /// <summary>
    /// Only cards not in Source move. Cards that pass the active filters go to subclass containers,
    /// at the position GetCardIndex picks, and the rest go back to the pool container. Chosen cards
    /// stay where they are.
    /// </summary>
    public void PopulatePlayerCardSet(List<DeckBuilderFilter> a_filters)
    {
        m_activeFilters = a_filters;

        OnPopulatePlayerCardSet();

        List<Card> cardPoolList = new List<Card>();
        List<Card> playerCardSetList = new List<Card>();

        for (int i = 0; i < CardPool.Count; i++)
        {
            var card = CardPool[i];
            if (!PlayerDeckUtils.ContainsCard(Source, card))
            {
                // set target container
                if (CheckActiveCategories(card))
                    playerCardSetList.Add(card);
                else
                    cardPoolList.Add(card);
            }
        }

        // deal pool cards
        if (cardPoolList.Count > 0)
        {
            CardBatchDeal.Data data = new CardBatchDeal.Data()
            {
                Cards = cardPoolList,
                ToContainer = Deck.CardPoolContainer,
                Duration = 0.0f,
                Interval = 0.0f
            };
            Card.Deal(data);
        }


        // deal player card set
        if (playerCardSetList.Count > 0)
        {
            CardBatchDeal.Data data = new CardBatchDeal.Data()
            {
                Cards = playerCardSetList,
                GetContainer = GetCardSetContainer,
                GetIndex = GetCardIndex,
                Duration = 0.0f,
                Interval = 0.0f
            };
            Card.Deal(data);
        }
    }    

    protected virtual void OnPopulatePlayerCardSet() {}

    protected abstract CardContainer GetCardSetContainer(Card a_card);

    protected abstract void OnUserModifiedCardSet();
    #endregion

    #region Dealing
    /// <summary>
    /// Source is updated first, so the subclass hook, the context refresh and every listener see
    /// the card as chosen.
    /// </summary>
    protected void AddToDeck(Card a_card)
    {
        PlayerDeckUtils.AddCardData(a_card.CardData, Source);

        OnUserModifiedCardSet();

        OnAddToDeck(a_card);
        RefreshCardSetContext();

        UIManager.Instance.TriggerEffect("deckbuilder_add");        
        Voice.Instance.PostTrigger(Voice.Trigger.CardAddToDeck, a_card, this);

        if (OnCardAddedToDeck != null)
            OnCardAddedToDeck(a_card);

        if (OnCardCountChanged != null)
            OnCardCountChanged(this);
    }
    protected abstract void OnAddToDeck(Card a_card);

    /// <summary>
    /// The subclass hook and the context refresh run while the card is still in Source, before its
    /// data is removed; listeners are notified afterwards.
    /// </summary>
    public void RemoveFromDeck(Card a_card)
    {
        OnRemoveFromDeck(a_card);
        RefreshCardSetContext();

        PlayerDeckUtils.RemoveCardData(a_card.CardData, Source);

        UIManager.Instance.TriggerEffect("deckbuilder_remove");

        OnUserModifiedCardSet();

        if (OnCardRemovedFromDeck != null)
            OnCardRemovedFromDeck(a_card);

        if (OnCardCountChanged != null)
            OnCardCountChanged(this);
    }
    protected abstract void OnRemoveFromDeck(Card a_card);

    /// <summary>
    /// Defaults to no callback. Each pool card goes to Deck.Container if Source holds it, otherwise
    /// to the pool container, with zero duration and interval.
    /// </summary>
    public void ReturnCards(System.Action<CardBatchDeal.Data> a_callback = null)
    {
        CardBatchDeal.Data cardData = new CardBatchDeal.Data()
        {
            Cards = CardPool,
            GetContainer = (Card c) =>
            {
                return PlayerDeckUtils.ContainsCard(Source, c) ? Deck.Container : Deck.CardPoolContainer;
            },
            Duration = 0f,
            Interval = 0f,
            Callback = a_callback
        };

        Card.Deal(cardData);
    }

    /// <summary>
    /// Destroys every pool card object and empties both containers; Source is left untouched.
    /// </summary>
    public void ClearCards()
    {
        for (int i = CardPool.Count - 1; i >= 0; i--)
        {
            Destroy(CardPool[i].gameObject);
        }
        CardPool.Clear();

        Deck.CardPoolContainer.Clear();
        Deck.Container.Clear();
    }

    /// <summary>
    /// Excluded cards are not destroyed, but the whole pool list and both containers are still
    /// emptied, so the caller keeps the only references to the excluded cards.
    /// </summary>
    public void ClearCardsExcluding(List<Card> a_exclusionList)
    {
        for (int i = CardPool.Count - 1; i >= 0; i--)
        {
            Card card = CardPool[i];

            if (!a_exclusionList.ContainsRef(card))
            {
                Destroy(card.gameObject);
            }
        }
        CardPool.Clear();

        Deck.CardPoolContainer.Clear();
        Deck.Container.Clear();
    }
    #endregion

    #region Enable / Disable
    /// <summary>
    /// Activates the object before raising OnDisplay, so listeners such as the status panel see it
    /// as active.
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
        UpdateDisplay(true);

    }

    public void Disable()
    {
        gameObject.SetActive(false);
        UpdateDisplay(false);
    }
    #endregion

    #region Lock / Unlock
    /// <summary>
    /// Turns the deck container's selectable component on or off; Locked instead reads that
    /// selectable's IsSelectable.
    /// </summary>
    public void Lock()
    {
        Deck.Container.Selectable.enabled = false;
    }

    public void Unlock()
    {
        Deck.Container.Selectable.enabled = true;
    }
    #endregion

    /// <summary>
    /// Adds the card only when CanAddToDeck holds and CheckRequirements returns null, which is the
    /// code's pass result; returns whether it was added.
    /// </summary>
    protected virtual bool TryAddToDeck(Card a_card)
    {
        if (CanAddToDeck)
        {
            if (PlayerDeckUtils.CheckRequirements(a_card, Source, RarityRules) == null)
            {
                AddToDeck(a_card);
                return true;
            }
        }

        return false;
    }

    #region UISelectable
    private void OnDeckSelected(UISelectable a_selectable)
    {
        if (OnSelected != null)
            OnSelected(this);
    }

    private void OnDeckCancelled(UISelectable a_selectable)
    {
        if (OnCancelled != null)
            OnCancelled(this);
    }
    #endregion

    #region Filtering
    /// <summary>
    /// Filters combine with OR: a card passes if any active filter accepts it.
    /// </summary>
    protected bool CheckActiveCategories(Card a_card)
    {
        if (m_activeFilters == null || m_activeFilters.Count == 0)
            return true;

        int count = m_activeFilters.Count;
        for(int i = 0; i < count; i++)
        {
            var filter = m_activeFilters[i];

            if (filter.Check(a_card))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Lazily yields one filter per trait category. Each filter holds that category's subcategory
    /// filters, kept in declared order and only when at least one card in a_cards matches. For
    /// example, a category with 3 subcategories of which 2 match yields a filter holding those 2;
    /// categories with no matches are skipped.
    /// </summary>
    public virtual IEnumerable<DeckBuilderFilter> GetFilters(List<Card> a_cards)
    {
        for(int i = 0; i < m_traitCategories.Length; i++)
        {
            var traitCategory = m_traitCategories[i];

            var subCategories = traitCategory.SubCategories;
            var filters = new List<DeckBuilderFilter>();
            // get these categories in order first
            var checkSubs = new List<DeckBuilderFilter>();
            foreach (var subcat in subCategories)
            {
                var newFilter = new DeckBuilderTraitFilter(subcat);
                checkSubs.Add(newFilter);
            }

            int checkSubCount = checkSubs.Count;
            for (int j = 0; j < checkSubCount; j++)
            {
                var subCheck = checkSubs[j];
                if (CardListHasFilter(subCheck, a_cards))
                {
                    filters.Add(subCheck);
                }
            }

            if (filters.Count > 0)
            {
                var filter = new DeckBuilderTraitFilter(traitCategory, filters);
                yield return filter;
            }
        }
    }

    protected bool CardListHasFilter(DeckBuilderFilter filter, List<Card> cards)
    {
        for (int i = 0, count = cards.Count; i < count; i++)
        {
            var card = cards[i];

            if (filter.Check(card))
                return true;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// An explicit selectable wins. Otherwise the index is clamped into the list, so index 7 with 3
    /// cards hovers card 2. With no cards, focus moves to a_defaultSelection instead.
    /// </summary>
    protected void SetSelection(List<Card> a_cards, int a_index, UISelectableGroup a_defaultSelection, UISelectable a_selectable = null)
    {
        if (a_cards.Count > 0)
        {
            UISelectable selectable = null;
            if (a_selectable != null)
            {
                selectable = a_selectable;
            }
            else
            {
                int clampedIndex = Mathf.Clamp(a_index, 0, a_cards.Count - 1);
                selectable = a_cards[clampedIndex].Selectable;
            }

            UISelection.TryHover(selectable);
        }
        else
        {
            UISelection.TrySetGroup(a_defaultSelection, false);
        }
    }

    public void UpdateDisplay(bool a_showing)
    {
        if (OnDisplay != null)
            OnDisplay(this, a_showing);
    }

    /// <summary>
    /// By default a card is placed after those already in the list.
    /// </summary>
    protected virtual int GetCardIndex(Card a_card, List<Card> a_cards)
    {
        var index = a_cards.Count;
        return index;
    }

    #region Card Container Input
    /// <summary>
    /// Hovering shows the summary for the card, notifies listeners with it and refreshes context
    /// with it. Unhovering hides the summary and passes null to both.
    /// </summary>
    protected void OnBuildCardHovered(CardContainer a_container, Card a_card, bool a_tf)
    {
        if (a_tf)
        {
            if (CardTraitSummary != null)
            {
                CardTraitSummary.Set(a_card);
                CardTraitSummary.Transition.SetAutoShow();
            }

            if (OnBuildCardHoveredEvent != null)
            {
                OnBuildCardHoveredEvent(a_card);
            }

            RefreshCardSetContext(a_card);
        }
        else
        {
            if (CardTraitSummary != null)
                CardTraitSummary.Transition.SetAutoHide(true);

            if (OnBuildCardHoveredEvent != null)
            {
                OnBuildCardHoveredEvent(null);
            }

            RefreshCardSetContext(null);
        }
    }
    #endregion

    protected virtual void RefreshCardSetContext(Card a_card = null) { }

    /// <summary>
    /// Get's the first rule to match rarity
    /// </summary>
    public Dungeon.CardRarityRule GetRarityRule(CardRarity a_rarity)
    {
        foreach (var rule in RarityRules)
        {
            if (rule.Rarity == a_rarity)
                return rule;
        }

        // When no rule matches the rarity, the type's default value is returned.
        return default(Dungeon.CardRarityRule);
    }

    /// <summary>
    /// Checks if this deck builders current cards meet the rarity rules
    /// </summary>
    public bool MeetsRarityRules()
    {
        foreach (var rule in RarityRules)
        {
            // For every rule, Source is tallied against that rule's rarity; the first failing rule
            // makes the deck invalid, and no rules means valid.
            var count = TallyRarityRequirements(Source, rule);

            if (!ValidateRarityRule(rule, count))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Looks up each card data's Id in the asset manager and counts cards of the rule's rarity. For
    /// example, Source holding two rares and one common gives 2 for a rare rule.
    /// </summary>
    public static int TallyRarityRequirements(List<Fentera.Data.CardData> a_source, Dungeon.CardRarityRule a_rarityRule)
    {
        int count = 0;
        for (int i = 0; i < a_source.Count; i++)
        {
            Card card = null;

            card = AssetManager.Instance.Cards.GetById(a_source[i].Id);
            if (card.Rarity == a_rarityRule.Rarity)
            {
                count++;
            }
        }

        return count;
    }

    public static bool ValidateRarityRule(Dungeon.CardRarityRule a_rarityRule, int count)
    {
        // A negative limit means the rule imposes nothing.
        if (a_rarityRule.Limit < 0)
            return true;

        // Limited allows up to Limit cards, while Required needs exactly Limit. For example,
        // Required with Limit 2 fails for both 1 and 3. Any other requirement type passes.
        switch (a_rarityRule.Requirement)
        {
            case Dungeon.RarityType.Limited:
                if (count > a_rarityRule.Limit)
                {
                    return false;
                }
                break;
            case Dungeon.RarityType.Required:
                if (count != a_rarityRule.Limit)
                {
                    return false;
                }
                break;
        }

        return true;
    }
}

/// <summary>
/// Restricts the pool source cards to those of type T.
/// </summary>
public abstract class DeckBuilderMode<T> : DeckBuilderMode where T : Card
{
    public override List<Card> CardPoolSourceCards
    {
        get
        {
            // Builds a new list from CardSet on every access.
            List<Card> targetList = new List<Card>();
            for (int i = 0; i < CardSet.Cards.Count; i++)
            {
                var card = CardSet.Cards[i];
                if (card is T)
                {
                    targetList.Add(card);
                }
            }
            return targetList;
        }
    }
}
