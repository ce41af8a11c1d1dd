/*
 * Runs the chance-card minigame. It builds a hand from blackboard card links and from new chance
 * cards made per descriptor, shows the cards face up, turns them face down, shuffles them with an
 * animation and lets the player pick one. Control passes through a chain of coroutines and event
 * callbacks: Setup, CreateCards, the two setup events, HideAndShuffle, the click in
 * OnChanceCardClicked, SelectCard, RevealChances, RemoveChanceCards and OnChanceChosen, then the
 * two completion events and CompleteComplete, which ends the action. The pick is written to
 * blackboard variables and the card is dealt into a container. The static RunningTask points at
 * the live instance from Setup until OnStop.
 */
using Fentera;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[Name("Chance Cards")]
[Category("Chance Cards")]
public class ChanceCardTask : ObservableTask, IMinigameTask, ICardHolder, IKeywordOwner
{
    public delegate void ChanceDelegate(ChanceCardTask a_task);

    #region Division: Serialized Fields
    /// <summary>
    /// When set, the cards resolved from m_bbCards go into the hand ahead of the generated chance
    /// cards, and OnChanceChosen then fills the remaining list and may clear m_bbCards.
    /// </summary>
    [SerializeField, HideInInspector]
    public bool m_useBBCards;
    /// <summary>
    /// Shuffles the built list once in CreateCards before it is shown; the animated shuffle still
    /// follows.
    /// </summary>
    [SerializeField, HideInInspector]
    public bool m_shuffleAtStart;
    /// <summary>
    /// Chooses the ChanceShuffleDifficulty the dungeon supplies, which gives the base shuffle count
    /// and speed.
    /// </summary>
    [SerializeField, HideInInspector]
    public ChanceDifficulty m_difficulty;
    #endregion //Serialized Fields

    #region Division: Static Fields
    /// <summary>
    /// Invoked from CompleteComplete with the finishing task, just before EndAction.
    /// </summary>
    public static ChanceDelegate OnCompleted;

    /// <summary>
    /// Set in Setup and cleared in OnStop or on Game.OnStaticReset; a second Setup overwrites it.
    /// </summary>
    private static ChanceCardTask m_runningTask;
    #endregion //Static Fields

    #region Division: Public fields
    // BB Cards
    [SerializeField, HideInInspector]
    public BBParameter<List<CardLink>> m_bbCards = new BBParameter<List<CardLink>>();
    /// <summary>
    /// After the pick, empties m_bbCards when m_useBBCards is set.
    /// </summary>
    [SerializeField, HideInInspector]
    public bool m_clearList = true;
    [SerializeField, HideInInspector]
    public bool m_activateBBCards = true;
    // chance cards required
    [SerializeField, HideInInspector]
    public BBParameter<ChanceType> m_chanceVar = new BBParameter<ChanceType>();
    /// <summary>
    /// Each entry adds Count new chance cards of its type, so {Success, 2} followed by {Failure, 1}
    /// gives S, S, F in that order.
    /// </summary>
    [SerializeField, HideInInspector]
    [IncludeParseVariables]
    public List<ChanceTypeDescriptor> m_chanceTypeDescriptors = new List<ChanceTypeDescriptor>();

    /// <summary>
    /// Added together with the dungeon's ChanceShuffleCountOffset to the base count; the total is
    /// floored at 1.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<int> m_difficultyShuffleCountOffset = 0;
    /// <summary>
    /// Added to the base shuffle speed; the total is floored at 0.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<float> m_difficultyShuffleSpeedOffset = 0.0f;

    /// <summary>
    /// Gets a link to the chosen card when it is not a ChanceCard, provided the list exists.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<List<CardLink>> m_bbCardsChosen = new BBParameter<List<CardLink>>();
    /// <summary>
    /// Destination for the chosen card; when unbound or null, the card goes to the deck manager's
    /// display container.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<CardContainer> m_container = new BBParameter<CardContainer>();
    /// <summary>
    /// Receives every link from m_bbCards that does not resolve to the chosen card.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<List<CardLink>> m_bbCardsRemaining = new BBParameter<List<CardLink>>();
    /// <summary>
    /// When true, the unchosen cards are discarded before completion continues; when false they
    /// stay and are repositioned.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<bool> m_discardRemainingOnComplete = new BBParameter<bool>(true);
    #endregion //Public Fields

    #region Division: Private Fields
    /// <summary>
    /// Index of the chosen card within its container, captured on the click.
    /// </summary>
    private int m_chanceCardIndex;
    private CardChoice m_cardChoice;
    private Card m_result;
    /// <summary>
    /// Counts shuffles in this run. The first shuffle gets the start voice line and a longer pause,
    /// and SelectCard compares against it to drop a pick that a later reshuffle has overtaken.
    /// </summary>
    private int m_shuffleIndex;
    /// <summary>
    /// Set by HideAndShuffle and cleared once a face-down card is clicked.
    /// </summary>
    private bool m_reShuffleConsumed;
    /// <summary>
    /// Cards added through AddCards with duplication on; a click on one of these is redirected to
    /// the non-duplicated card with the same id.
    /// </summary>
    private List<Card> m_duplicatedCards = new List<Card>();
    #endregion //Private Fields

    #region Division: Properties
    public static ChanceCardTask RunningTask
    {
        get
        {
            return m_runningTask;
        }
    }

    public ChanceDifficulty Difficulty
    {
        get { return m_difficulty; }
    }

    public int ChanceCardIndex
    {
        get { return m_chanceCardIndex; }
    }
    
    // Returns null until a card has been chosen
    public Card Result
    {
        get { return m_result; }
    }

    public bool ReShuffleConsumed
    {
        get { return m_reShuffleConsumed; }
    }

    public override ICameraProperties Camera
    {
        get
        {
            return CardCamera.Instance.MapCamera;
        }
    }

    protected override Menu Menu
    {
        get { return null; }
    }

    protected override string info
    {
        get
        {
            string info = "Chance Cards";
            if (m_useBBCards)
            {
                if (m_bbCards != null && m_bbCards.value != null)
                {
                    info += "\nfrom <" + m_bbCards.name + ">";
                }
                else
                {
                    info += "\nfrom <NONE>";
                }
            }

            // With descriptors {Success, 2} and {HugeFailure, 1} the loop appends "S|S|HF|", the
            // trim leaves "S|S|HF", and m_shuffleAtStart adds " (shuffled)".
            if (m_chanceTypeDescriptors.Count > 0)
            {
                // Add to the end NOT the start
                info += "\n";
                foreach (ChanceTypeDescriptor chanceDesc in m_chanceTypeDescriptors)
                {
                    for (int i = 0; i < chanceDesc.Count; i++)
                    {
                        switch (chanceDesc.ChanceType)
                        { 
                            case ChanceType.Success:
                                info += "S";
                                break;
                            case ChanceType.HugeSuccess:
                                info += "HS";
                                break;
                            case ChanceType.Failure:
                                info += "F";
                                break;
                            case ChanceType.HugeFailure:
                                info += "HF";
                                break;
                        }
                        info += "|";
                    }
                }
                // removed any remaining | characters at the end of the list
                info = info.TrimEnd(new char[] { '|' });
            }
            else if (!m_useBBCards)
            {
                info += "\nEMPTY";
            }

            if (m_shuffleAtStart)
            {
                info += " (shuffled)";
            }

            if (m_useBBCards && m_activateBBCards)
            {
                info += "\n*Activate BBCards*";
            }

            if (m_chanceVar != null)
            {
                info += "\nresult into <" + m_chanceVar.name + ">";
            }
            else
            {
                info += "\nresult into <NONE>";
            }

            if (m_useBBCards)
            {
                if (m_bbCardsChosen != null && m_bbCardsChosen.value != null)
                {
                    info += "\nor into <" + m_bbCardsChosen.name + ">";
                }

                if (m_bbCardsRemaining != null && m_bbCardsRemaining.value != null)
                {
                    info += "\nremaining into <" + m_bbCardsRemaining.name + ">";
                }
            }

            if (m_container.isNone)
            {
                info += "\nchosen card to chance container";
            }
            else
            {
                info += "\nchosen card to container <" + m_container.name + ">";
            }
            info += "\n(" + m_difficulty + " Difficulty)";
            if (m_difficultyShuffleCountOffset.value != 0)
            {
                info += "\nOffset shuffle count: " + m_difficultyShuffleCountOffset.value;
            }
            if (m_difficultyShuffleSpeedOffset.value != 0)
            {
                info += "\nOffset shuffle speed: " + m_difficultyShuffleSpeedOffset.value;
            }
        return info;
        }
    }
    #endregion //Properties

    #region Division: Methods
    /// <summary>
    /// Hooked to Game.OnStaticReset while the task runs, so a game-wide reset also clears the
    /// static pointer.
    /// </summary>
    private static void StaticReset()
    {
        m_runningTask = null;
    }
    
    /// <summary>
    /// Undoes what Setup registered: the static pointer and the reset handler.
    /// </summary>
    protected override void OnStop()
    {
        m_runningTask = null;

        Game.OnStaticReset -= StaticReset;

        base.OnStop();
    }

    /// <summary>
    /// The static pointer, lighting preset and card choice are set before base.Setup runs, and
    /// cards are created only after it finishes; CompleteComplete removes the lighting preset added
    /// here.
    /// </summary>
    protected override IEnumerator Setup()
    {
        m_runningTask = this;

        Game.OnStaticReset += StaticReset;

        LightingManager.Instance.Add(LightingManager.Instance.Preset_CaravanOff.LightSettings);

        // Resetting here keeps duplicates and the shuffle counter from an earlier run of this task
        // out of the new round.
        m_duplicatedCards.Clear();
        m_cardChoice = UI3D.Instance.CardChoice;
        m_shuffleIndex = 0;
        yield return StartCoroutine(base.Setup());
        CreateCards(Setup1);
    }

    /// <summary>
    /// Card-level listeners, then simple-event listeners, react to the setup in turn; each step
    /// continues only from the previous event's callback.
    /// </summary>
    private void Setup1()
    {
        EventManager.Trigger<CardEventChanceSetup>(a_card => Setup2());
    }

    private void Setup2()
    {
        EventManager.Trigger<SimpleEventChanceSetup>(a_simple => SetupComplete());
    }

    private void SetupComplete()
    {

        TriggerEffect("chance_cards_show");
       
        HideAndShuffle();
    }

    /// <summary>
    /// Blocks selection on the choice group while the hand is dealt in. Blackboard cards come
    /// first, then descriptor cards in list order, unless m_shuffleAtStart reorders them.
    /// </summary>
    private void CreateCards(System.Action a_callback)
    {
        UISelection.BlockSelection(m_cardChoice.Container.SelectableGroup);

        List<Card> cards = new List<Card>();

        if (m_useBBCards)
        {
            // Requires m_bbCards to hold a list whenever m_useBBCards is set.
            cards.AddRange(m_bbCards.value.Resolve());
        }

        foreach (ChanceTypeDescriptor chanceDesc in m_chanceTypeDescriptors)
        {
            for (int i = 0; i < chanceDesc.Count; i++)
            {
                cards.Add(CreateChanceCard(chanceDesc.ChanceType));
            }
        }

        if (m_shuffleAtStart)
        {
            cards.Shuffle();
        }

        AddCards(cards, a_callback, false);
    }

    /// <summary>
    /// Cards added here are confirmed through OnChanceCardClicked. With a_duplicateCards the cards
    /// are also recorded so that a click on one is redirected to its non-duplicated counterpart.
    /// </summary>
    public void AddCards(List<Card> a_cards, System.Action a_callback, bool a_duplicateCards)
    {
        if (a_duplicateCards)
        {
            m_duplicatedCards.AddRange(a_cards);
        }

        CardChoice.ChoiceData choiceData = new CardChoice.ChoiceData()
        {
            cards = a_cards,
            continueAction = OnChanceCardClicked,
            continueText = UIStrings.Instance.Select,
            gambit = true
        };
        m_cardChoice.SetupChoice(choiceData, a_callback);
    }

    /// <summary>
    /// Entry point for the first shuffle and any reshuffle; the flag stays set until a face-down
    /// card is clicked.
    /// </summary>
    public void HideAndShuffle()
    {
        m_reShuffleConsumed = true;

        StartCoroutine(DoHideAndShuffle());
    }

    private IEnumerator DoHideAndShuffle()
    {
        // Post-increment means only the first call sees 0, so later shuffles skip the voice line
        // and wait 0.2 s instead of 1 s.
        bool first = m_shuffleIndex++ == 0;

        if (first)
        {
            Voice.Instance.PostTrigger(Voice.Trigger.ChanceStart);
        }

        // With a null card, RevealChances only turns everything face up and waits for it to
        // settle; no pick follows.
        yield return StartCoroutine(RevealChances(null));
        yield return new WaitForSeconds(first ? 1.0f : 0.2f);

        HideChoiceCards();
        TriggerEffect("chance_cards_hide");

        // The flip and reposition must settle before the animated shuffle starts.
        yield return StartCoroutine(m_cardChoice.Container.WaitForCardTransitions());

        yield return StartCoroutine(ChanceShuffle(m_difficulty));

        TwitchManager twitchManager = TwitchManager.Instance;

        // Chat voting starts only when the manager exists, is connected and allows votes on
        // chance.
        if (twitchManager != null && twitchManager.IsConnected && twitchManager.CanVoteOnChance)
        {
            twitchManager.StartChanceVote(m_cardChoice.Container.Cards);
        }

        SelectGroup();
    }

    /// <summary>
    /// Turns off the group's history so selection lands on the given selectable, or on the group
    /// default, rather than a remembered one. The group is locked only if the switch succeeds, and
    /// the history flag is restored afterwards.
    /// </summary>
    private void SelectGroup(UISelectable a_selectable = null)
    {
        UISelectableGroup group = m_cardChoice.Container.SelectableGroup;
        bool useHistory = group.UseHistory;
        UISelection.UnlockGroup(group);
        group.UseHistory = false;
        UISelectable selectable = a_selectable != null ? a_selectable : group.DefaultSelectable;
        if (UISelection.TrySetGroup(group, selectable))
        {
            UISelection.LockGroup(group);
        }
        group.UseHistory = useHistory;
    }

    /// <summary>
    /// Instantiates the prefab for the type into the display container; the result is null if the
    /// created card is not a ChanceCard.
    /// </summary>
    public static ChanceCard CreateChanceCard(ChanceType a_chanceType)
    {
        ChanceCard chance = CardManager.Instance.GetChanceCardPrefab(a_chanceType);
        return Card.Create(chance, DeckManager.Instance.DisplayContainer) as ChanceCard;
    }

    /// <summary>
    /// Deals the chosen card to its container, then ends the choice, which returns the leftover
    /// cards. a_callback runs after their discard completes, or straight away when they are kept.
    /// </summary>
    private void RemoveChanceCards(Card a_chosenCard, System.Action<Card> a_callback)
    {
        TriggerEffect("chance_cards_remove");

        List<Card> cards = m_cardChoice.Container.Cards;
        // Walking backwards keeps the loop valid if dealing removes the card from this list.
        for (int i = cards.Count - 1; i >= 0; i--)
        {
            Card card = cards[i];
            if (card == a_chosenCard)
            {
                CardContainer cardContainer = DeckManager.Instance.DisplayContainer;
                if (m_container != null && m_container.value != null)
                {
                    cardContainer = m_container;
                }
                Card.Deal(card, cardContainer);
            }
        }

        List<Card> leftOver = m_cardChoice.EndChoice();
        if (m_discardRemainingOnComplete.value)
        {
            Card.Discard(new CardBatchDeal.Data
            {
                Cards = leftOver,
                Callback = d =>
                {
                    a_callback(a_chosenCard);
                }
            });
        } 
        else
        {
            m_cardChoice.Container.RepositionCards();
            a_callback(a_chosenCard);
        }
    }

    /// <summary>
    /// Ignores the click when the selectable has no Card or the selection already has a locked
    /// object.
    /// </summary>
    private void OnChanceCardClicked(UISelectable a_selectable)
    {
        Card card = a_selectable.GetComponent<Card>();
        if (card == null || card.Selectable.Selection.LockedObject != null)
        {
            return;
        }

        // It's possible that card was a duplicated card... if it was, we need to see if we get a card with the same card ID but with
        // the opposite property. E.g.: If you clicked a success card for a 50/50 cards, there's a chance that it was actually a Fail 
        // because both types are duplicated
        Card selectedCard = card;

        // If no non-duplicated card shares the id, the clicked card itself is used.
        if (m_duplicatedCards.Contains(card))
        {
            // Choose the inverse card implicitly... we make this choice by swapping the chosen card in the container, so we actually
            // flip the other card, and not the one the user selected
            List<Card> cards = m_cardChoice.Container.Cards;
            for (int i = 0; i < cards.Count; ++i)
            {
                Card otherCard = cards[i];
                if (otherCard.CardData.Id == card.CardData.Id && !m_duplicatedCards.Contains(otherCard))
                {
                    m_cardChoice.Container.SwapCardIndicesAndPositions(card, otherCard);

                    // Flip the card that the user didn't actually select
                    selectedCard = otherCard;
                    break;
                }
            }
        }
        

        // Proceeds only while the card is still flipped, as HideChoiceCards left it; a face-up
        // card does nothing.
        bool first = selectedCard.Flipped;
        if (first)
        {
            TwitchManager twitchManager = TwitchManager.Instance;
            if (twitchManager != null)
            {
                twitchManager.StopChanceVote();
            }
            
            selectedCard.Selectable.IsSelectable = false;
            m_chanceCardIndex = selectedCard.Container.Cards.IndexOfRef(selectedCard);

            m_reShuffleConsumed = false;
            // Captures the counter so SelectCard can tell whether a reshuffle happened while the
            // event ran. For example, a pick made at 1 whose callback arrives after a reshuffle to
            // 2 only re-enables the card.
            int selectCardIndex = m_shuffleIndex;
            UISelection.BlockSelection(m_cardChoice.Container.SelectableGroup);
            EventManager.Trigger<CardEventChanceSelected>(Agent.Make(selectedCard), a_card => SelectCard(selectedCard, selectCardIndex));
        }
    }

    private void SelectCard(Card a_card, int a_selectCardIndex)
    {
        a_card.Selectable.IsSelectable = true;
        if (a_selectCardIndex == m_shuffleIndex)
        {
            SelectGroup(a_card.Selectable);
            UISelection.LockHoveredObject(a_card.Selectable);
            StartCoroutine(RevealChances(a_card));
        }
    }

    /// <summary>
    /// Turns every card face up, waits for the reposition, and restores each default material over
    /// the hidden look from HideChoiceCards. When a card was chosen, it then plays its choose
    /// effect and passes it to removal after 0.2 s.
    /// </summary>
    private IEnumerator RevealChances(Card a_selectedCard)
    {
        if (a_selectedCard != null)
        {
            TriggerEffect("chance_cards_reveal");
        }

        List<Card> cards = m_cardChoice.Container.Cards;
        foreach (Card card in cards)
        {
            card.Flipped = false;
        }

        m_cardChoice.Container.RepositionCards();
        yield return StartCoroutine(m_cardChoice.Container.WaitForCardTransitions());

        foreach (Card card in cards)
        {
            if (card == null)
            {
                Debug.LogError("ChoiceContainer has a null card - inform Alex and/or Sam");
            }
            if (card.CardTemplate == null)
            {
                Debug.LogError("ChoiceContainer has a card (" + card.CardData.Id + ") without a CardTemplate - inform Alex and/or Sam", card);
            }
            card.CardTemplate.CardMaterial = card.GetDefaultMaterial();
        }

        if (a_selectedCard != null)
        {
            a_selectedCard.TriggerEffect(a_selectedCard.OnMinigameChooseEffect);
            yield return new WaitForSeconds(0.2f);

            UISelection.BlockSelection(a_selectedCard.Selectable);

            Voice.Instance.PostTrigger(Voice.Trigger.ChanceSelect);
            RemoveChanceCards(a_selectedCard, OnChanceChosen);
        }
    }

    /// <summary>
    /// A ChanceCard sets m_chanceVar; any other card is appended to m_bbCardsChosen when that list
    /// exists.
    /// </summary>
    private void OnChanceChosen(Card a_card)
    {
        m_result = a_card;
        ChanceCard chance = a_card as ChanceCard;

        if (chance != null)
        {
            m_chanceVar.value = chance.ChanceType;
        }
        else
        {
            if (m_bbCardsChosen != null && m_bbCardsChosen.value != null)
            {
                m_bbCardsChosen.value.Add(new CardLink(a_card));
            }
        }

        if (m_useBBCards)
        {
            if (m_bbCardsRemaining != null && m_bbCardsRemaining.value != null)
            {
                // Links are compared by resolved card, so links A, B and C with B chosen add A and
                // C.
                for (int i = 0, max = m_bbCards.value.Count; i < max; ++i)
                {
                    if (m_bbCards.value[i].Resolve() != a_card)
                    {
                        m_bbCardsRemaining.value.Add(m_bbCards.value[i]);
                    }
                }
            }

            if (m_clearList == true)
            {
                m_bbCards.value.Clear();
            }
        }

        UISelection.UnlockGroup(a_card.Selectable);

        Complete1(a_card);
    }

    /// <summary>
    /// Completion uses the same two-stage event pattern as setup, card-level listeners first.
    /// </summary>
    private void Complete1(Card a_card)
    {
        EventManager.Trigger<CardEventChanceComplete>(Agent.Make(a_card), a => Complete2(a_card));
    }

    private void Complete2(Card a_card)
    {
        EventManager.Trigger<SimpleEventChanceComplete>(Agent.Make(a_card), a => CompleteComplete(a_card));
    }

    /// <summary>
    /// Posts analytics, starts the camera transition without waiting for it, removes the Setup
    /// lighting preset, notifies OnCompleted and ends the action successfully.
    /// </summary>
    private void CompleteComplete(Card a_card)
    {
        Analytics.PostChanceComplete(this);

        StartCoroutine(TransitionCameraOut());
        LightingManager.Instance.Remove(LightingManager.Instance.Preset_CaravanOff.LightSettings);

        if (OnCompleted != null)
        {
            OnCompleted(this);
        }
        EndAction(true);
    }

    private IEnumerator ChanceShuffle(ChanceDifficulty a_difficulty)
    {
        TriggerEffect("chance_cards_shuffle_start");

        Dungeon dungeon = Challenge.Instance.Dungeon;
        ChanceShuffleDifficulty chanceShuffle = dungeon.GetChanceShuffle(a_difficulty);
        // For example, base count 3, dungeon offset -1 and task offset -4 sum to -2, which the
        // floor raises to 1.
        int chanceShuffleCount = Mathf.Max(1, chanceShuffle.Count + dungeon.ChanceShuffleCountOffset + m_difficultyShuffleCountOffset.value);
        float chanceShuffleSpeed = Mathf.Max(0, chanceShuffle.Speed + m_difficultyShuffleSpeedOffset.value);
        IEnumerator shuffleEnumerator = m_cardChoice.AnimatedShuffle(chanceShuffleCount, chanceShuffleSpeed);
        // Stepping the enumerator by hand runs the shuffle inside this coroutine, yielding each of
        // its values.
        while (shuffleEnumerator.MoveNext())
        {
            yield return shuffleEnumerator.Current;
        }

        TriggerEffect("chance_cards_shuffle_stop");
    }

    /// <summary>
    /// Turns every card face down and restyles cards still in their default appearance. While
    /// voting is active, every such card gets the voting appearance keyed by its instance id hash.
    /// Otherwise only non-chance cards change, taking their own appearance's chance material.
    /// </summary>
    private void HideChoiceCards()
    {
        List<Card> cards = m_cardChoice.Container.Cards;
        foreach (Card card in cards)
        {
            card.Flipped = true;

            // Override the card's appearance with twitch voting...
            if (card.IsDefaultAppearance)
            {
                if (card is ChanceCard)
                {
                    TwitchManager twitchManager = TwitchManager.Instance;
                    if (twitchManager && twitchManager.IsConnected && twitchManager.CanVoteOnChance == true)
                    {
                        card.CardTemplate.CardMaterial = twitchManager.ChanceCardAppearance.GetMaterial(card.CardData.InstanceId.GetHashCode());
                    }
                }
                else
                {
                    TwitchManager twitchManager = TwitchManager.Instance;
                    if (twitchManager && twitchManager.IsConnected && twitchManager.CanVoteOnChance == true)
                    {
                        card.CardTemplate.CardMaterial = twitchManager.ChanceCardAppearance.GetMaterial(card.CardData.InstanceId.GetHashCode());
                    }
                    else
                    { 
                        CardAppearance appearance = card.Appearance;
                        if (appearance != null)
                        {
                            card.CardTemplate.CardMaterial = appearance.GetChanceMaterial(card.CardData.InstanceId.GetHashCode());
                        }
                    }
                }
            }
        }
        m_cardChoice.Container.RepositionCards();
    }

    public string Title
    {
        get { return "Chance Cards"; }
    }

    private void TriggerEffect(string a_effect)
    {
        CardTableManager.Instance.EncounterPanel.TriggerEffect(a_effect);
    }

    /// <summary>
    /// Yields resolved, non-null cards only when m_useBBCards is set and m_bbCards holds a local
    /// list not bound to the blackboard; otherwise it yields nothing.
    /// </summary>
    public IEnumerable<Card> GetCards()
    {
        if (m_useBBCards == true)
        {
            if (m_bbCards.useBlackboard == false && m_bbCards.value != null)
            {
                for (int i = 0; i < m_bbCards.value.Count; ++i)
                {
                    Card card = m_bbCards.value[i].Resolve();
                    if (card != null)
                    {
                        yield return card;
                    }
                }
            }
        }
    }

    public IEnumerable<Keyword> Keywords
    {
        get
        {
            yield return Keyword.Chance;
        }
    }
    #endregion //Methods

    /// <summary>
    /// One descriptor entry: Count copies of ChanceType, where Count can be read from the
    /// blackboard.
    /// </summary>
    [Serializable]
    public class ChanceTypeDescriptor
    {
        public ChanceType ChanceType;
        public BBParameter<int> Count;

        public ChanceTypeDescriptor()
        {
        }
    }
}
