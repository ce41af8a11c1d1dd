/*
 * Drives one wheel spin inside the task framework, stepping m_phase through Setup, Turning,
 * Braking, Choosing and Complete. Setup builds the cards, deals them into the shared wheel
 * container, and starts the spin only from the wheel-setup event's callback. OnUpdate reads
 * Select, Left and Right each frame and asks the WheelOfFortune to brake or nudge, with
 * OnWheelStopped as the callback. Accept writes the result to the blackboard, deals the chosen
 * card away and discards the rest; CompleteComplete then resets the wheel and ends the task with
 * success.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fentera;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

/// <summary>
/// Runs the wheel of fortune mini-game as one task: deal the segments' cards round the wheel, set
/// it turning, and on Select brake it; the card it stops on is the result. While nudges are left
/// the player may move the stopped wheel on a segment with Left or Right before accepting with
/// Select.
/// </summary>
[System.Serializable]
[Name("Wheel Spin")]
[Category("Wheel")]
public class WheelSpinTask : ObservableTask, IMinigameTask, ICardHolder, IKeywordOwner
{
    /// <summary>
    /// How the cards are ordered round the wheel: as listed, segments in a random order (each
    /// segment's cards stay together), or every card in a random order.
    /// </summary>
    public enum SHUFFLE_TYPE
    {
        NONE,
        SHUFFLE_SEGMENTS,
        SHUFFLE_CARDS
    }

    /// <summary>
    /// Only Turning and Choosing react to input, so presses during Setup, Braking and Complete do
    /// nothing.
    /// </summary>
    private enum Phase
    {
        Setup,
        Turning,
        Braking,
        Choosing,
        Complete
    }

    #region Division: Serialized Fields
    [SerializeField, HideInInspector]
    [IncludeParseVariables]
    public WheelOfFortune.WheelData m_wheelData = new WheelOfFortune.WheelData();
    [SerializeField, HideInInspector]
    public BBParameter<SHUFFLE_TYPE> m_shuffleType = new BBParameter<SHUFFLE_TYPE>(SHUFFLE_TYPE.SHUFFLE_SEGMENTS);
    [SerializeField, HideInInspector]
    public WheelDifficulty m_difficulty;
    /// <summary>
    /// Setup treats a negative value as 0 when it copies this to the wheel.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<int> m_nudges = new BBParameter<int>(0);
    [SerializeField, HideInInspector]
    public BBParameter<ChanceType> m_chanceVar = new BBParameter<ChanceType>();
    /// <summary>
    /// Gets a CardLink to the accepted card when that card is not a ChanceCard; nothing is added
    /// when the list itself is null.
    /// </summary>
    [SerializeField, HideInInspector]
    public BBParameter<List<CardLink>> m_bbCardsChosen = new BBParameter<List<CardLink>>();
    [SerializeField, HideInInspector]
    public BBParameter<CardContainer> m_container = new BBParameter<CardContainer>();
    #endregion //Serialized Fields

    #region Division: Static Fields
    /// <summary>
    /// Only one wheel is expected at a time; Setup sets this and OnStop or a static reset clears it.
    /// </summary>
    private static WheelSpinTask m_runningTask;
    #endregion //Static Fields

    #region Division: Private Fields
    private WheelOfFortune m_wheel;
    private CardContainer m_wheelContainer;
    private Card m_result;
    private Phase m_phase = Phase.Setup;
    #endregion //Private Fields

    #region Division: Properties
    public static WheelSpinTask RunningTask
    {
        get { return m_runningTask; }
    }

    // Returns null until the wheel has stopped on a card and it was accepted
    public Card Result
    {
        get { return m_result; }
    }

    public override ICameraProperties Camera
    {
        get { return CardCamera.Instance.WheelCamera; }
    }

    protected override Menu Menu
    {
        get { return null; }
    }

    public string Title
    {
        get { return "Wheel Spin"; }
    }

    public IEnumerable<Keyword> Keywords
    {
        get { yield return Keyword.Wheel; }
    }

    protected override string info
    {
        get
        {
            // Example: a segment at index 0 with no Id and one descriptor is listed as "Segment
            // 0:" followed by the count, an x and the chance type.
            string info = "Wheel Spin";
            for (int i = 0; i < m_wheelData.Segments.Count; i++)
            {
                WheelOfFortune.SegmentData segment = m_wheelData.Segments[i];
                info += "\n" + (string.IsNullOrEmpty(segment.Id) ? "Segment " + i : segment.Id) + ":";
                foreach (ChanceCardTask.ChanceTypeDescriptor descriptor in segment.ChanceTypeDescriptors)
                {
                    info += " " + descriptor.Count + "x" + descriptor.ChanceType;
                }
                if (segment.BBCards != null && !segment.BBCards.isNone)
                {
                    info += " <" + segment.BBCards.name + ">";
                }
            }
            info += "\n(" + m_shuffleType + ", " + m_difficulty + " Difficulty)";
            if (m_nudges.value != 0)
            {
                info += "\nNudges: " + m_nudges;
            }
            info += "\nresult into <" + m_chanceVar.name + ">";
            return info;
        }
    }
    #endregion //Properties

    #region Division: Methods
    private static void StaticReset()
    {
        m_runningTask = null;
    }

    protected override void OnStop()
    {
        // Clearing the static and unsubscribing pairs with Setup, so a stopped task is neither
        // reachable through RunningTask nor keeps a reset handler.
        m_runningTask = null;
        m_phase = Phase.Complete;
        Game.OnStaticReset -= StaticReset;

        base.OnStop();
    }

    protected override IEnumerator Setup()
    {
        // Registered before the first yield, so RunningTask already points here while base.Setup
        // runs.
        m_runningTask = this;
        Game.OnStaticReset += StaticReset;

        m_phase = Phase.Setup;
        m_result = null;
        m_wheelContainer = DeckManager.Instance.WheelSpinContainer;
        m_wheel = m_wheelContainer.GetComponent<WheelOfFortune>();

        // base.Setup finishes before any card exists, so whatever it prepares is in place when the
        // cards are dealt.
        yield return StartCoroutine(base.Setup());

        List<Card> cards = CreateCards();
        WheelSpinLayout layout = m_wheelContainer.Layout as WheelSpinLayout;
        if (layout != null)
        {
            // The layout receives the count before the first card is dealt; a layout of any other
            // type skips this step.
            layout.CardCapacity = cards.Count;
        }
        m_wheel.ResetWheel(cards.Count);
        // Example: m_nudges of -2 gives 0 nudges, so OnWheelStopped accepts the first stop at
        // once.
        m_wheel.NudgesLeft = Mathf.Max(0, m_nudges.value);

        for (int i = 0; i < cards.Count; i++)
        {
            Card.Deal(cards[i], m_wheelContainer);
        }
        // Setup waits for every deal transition to finish before it checks the count or fires the
        // setup event.
        yield return StartCoroutine(m_wheelContainer.WaitForCardTransitions());

        // With no cards the task ends as failed here, and SetupComplete never runs.
        if (cards.Count == 0)
        {
            Debug.LogError("Wheel Spin has no cards to put on the wheel");
            EndAction(false);
            yield break;
        }

        // The spin starts from the callback handed to the wheel-setup event rather than directly,
        // so it begins only once that callback is invoked.
        EventManager.Trigger<CardEventWheelSetup>(a_agent => SetupComplete());
    }

    private void SetupComplete()
    {
        TriggerEffect("wheel_spin_start");
        m_wheel.StartSpin();
        m_phase = Phase.Turning;
    }

    /// <summary>
    /// Builds the wheel's cards, segment by segment, and orders them by the shuffle type.
    /// </summary>
    private List<Card> CreateCards()
    {
        // Example: segment A with one descriptor of count 2 and a card list of one card gives [c,
        // c, a1], and segment B with list [b1] gives [b1]. NONE yields c c a1 b1, SHUFFLE_SEGMENTS
        // yields that or b1 c c a1, and SHUFFLE_CARDS can give any order of the four.
        List<List<Card>> segments = new List<List<Card>>();
        foreach (WheelOfFortune.SegmentData segmentData in m_wheelData.Segments)
        {
            List<Card> segment = new List<Card>();
            foreach (ChanceCardTask.ChanceTypeDescriptor descriptor in segmentData.ChanceTypeDescriptors)
            {
                for (int i = 0; i < descriptor.Count.value; i++)
                {
                    segment.Add(ChanceCardTask.CreateChanceCard(descriptor.ChanceType));
                }
            }
            if (segmentData.BBCards != null && segmentData.BBCards.value != null)
            {
                // Null results of Resolve are dropped, so a segment can hold fewer cards than its
                // list.
                segment.AddRange(segmentData.BBCards.value.Resolve().Where(c => c != null));
            }
            segments.Add(segment);
        }

        // Only SHUFFLE_SEGMENTS acts before flattening; NONE and SHUFFLE_CARDS leave the switch
        // untouched.
        switch (m_shuffleType.value)
        {
            case SHUFFLE_TYPE.SHUFFLE_SEGMENTS:
                segments.Shuffle();
                break;
        }

        List<Card> cards = segments.SelectMany(s => s).ToList();
        if (m_shuffleType.value == SHUFFLE_TYPE.SHUFFLE_CARDS)
        {
            cards.Shuffle();
        }
        return cards;
    }

    protected override void OnUpdate()
    {
        switch (m_phase)
        {
            case Phase.Turning:
                // The first Select moves straight to Braking, so further presses while the wheel
                // slows are ignored.
                if (WasPressed(InputButton.Select))
                {
                    m_phase = Phase.Braking;
                    TriggerEffect("wheel_spin_brake");
                    // GetSpinDifficulty returns null when no difficulties are loaded, and that
                    // null is passed on as it is.
                    m_wheel.Brake(GetSpinDifficulty(), OnWheelStopped);
                }
                break;

            case Phase.Choosing:
                if (WasPressed(InputButton.Select))
                {
                    // Select is tested first, so pressing Select and a direction in the same frame
                    // accepts.
                    Accept();
                }
                else if (m_wheel.NudgesLeft > 0 && (WasPressed(InputButton.Left) || WasPressed(InputButton.Right)))
                {
                    int direction = WasPressed(InputButton.Left) ? -1 : 1;
                    // Braking is set before the event so no input acts while the nudge is pending;
                    // if the wheel refuses the nudge, Choosing is restored and the player can try
                    // again or accept. When Left and Right arrive together, Left wins.
                    m_phase = Phase.Braking;
                    EventManager.Trigger<CardEventWheelPreNudge>(Agent.Make(SelectedCard), a_agent =>
                    {
                        if (!m_wheel.Nudge(direction, OnWheelStopped))
                        {
                            m_phase = Phase.Choosing;
                        }
                    });
                }
                break;
        }
    }

    private static bool WasPressed(InputButton a_button)
    {
        InControl.PlayerAction action = UIManager.GetPlayerAction(a_button);
        return action != null && action.WasPressed;
    }

    /// <summary>
    /// The difficulty raised by the wheel's offset, kept within the difficulties there are; the
    /// timings are the loaded wheel spin difficulties in order, Easy first.
    /// </summary>
    private WheelSpinDifficulty GetSpinDifficulty()
    {
        List<WheelSpinDifficulty> difficulties = AssetManager.Instance.WheelSpinDifficulties.Assets.ToList();
        if (difficulties.Count == 0)
        {
            return null;
        }

        // Example: with three WheelDifficulty values, max is 2. A difficulty whose value is 1 plus
        // an offset of 3 clamps to 2, and an offset of -5 clamps to 0. With only two loaded
        // assets, index 2 is then cut to 1.
        int max = System.Enum.GetValues(typeof(WheelDifficulty)).Length - 1;
        int index = Mathf.Clamp((int)m_difficulty + m_wheel.DifficultyOffset, 0, max);
        return difficulties[Mathf.Min(index, difficulties.Count - 1)];
    }

    private Card SelectedCard
    {
        get
        {
            // The wheel's index is used as a position in the container's card list; an index
            // outside it, such as -1, gives null.
            int index = m_wheel.SelectedIndex;
            List<Card> cards = m_wheelContainer.Cards;
            return index >= 0 && index < cards.Count ? cards[index] : null;
        }
    }

    private void OnWheelStopped(int a_index)
    {
        // The stopped card is read from the wheel's current index, and its own wheel effect plays
        // before the nudge check.
        Card card = SelectedCard;
        if (card != null)
        {
            card.TriggerEffect(card.OnMinigameWheelEffect);
        }

        // Without nudges there is nothing to choose, so the card stopped on is taken.
        if (m_wheel.NudgesLeft > 0)
        {
            m_phase = Phase.Choosing;
        }
        else
        {
            Accept();
        }
    }

    private void Accept()
    {
        Card card = SelectedCard;
        // With no card at the selected index nothing changes, not even the phase.
        if (card == null)
        {
            return;
        }

        // Complete is set before the results are written and the cards are moved, so OnUpdate
        // takes no more input while those callbacks run.
        m_phase = Phase.Complete;
        m_result = card;
        TriggerEffect("wheel_spin_stop");

        ChanceCard chance = card as ChanceCard;
        if (chance != null)
        {
            // A chance card writes only its type; it is not added to the card list.
            m_chanceVar.value = chance.ChanceType;
        }
        else if (m_bbCardsChosen != null && m_bbCardsChosen.value != null)
        {
            m_bbCardsChosen.value.Add(new CardLink(card));
        }

        // Finish order: the cards are moved, then the wheel-complete event fires with the chosen
        // card, and only that event's callback ends the task.
        RemoveWheelCards(card, () => EventManager.Trigger<CardEventWheelComplete>(Agent.Make(card), a_agent => CompleteComplete()));
    }

    /// <summary>
    /// The chosen card goes to the blackboard container when one is set, otherwise to the display
    /// container; the others are discarded.
    /// </summary>
    private void RemoveWheelCards(Card a_chosenCard, System.Action a_callback)
    {
        CardContainer target = DeckManager.Instance.DisplayContainer;
        if (m_container != null && m_container.value != null)
        {
            target = m_container.value;
        }
        Card.Deal(a_chosenCard, target);

        // The list is copied after the chosen card's Deal, and Remove takes the card out if the
        // container still lists it, so the chosen card is never part of the discard.
        List<Card> leftOver = new List<Card>(m_wheelContainer.Cards);
        leftOver.Remove(a_chosenCard);
        // With a single card on the wheel nothing is left to discard, and the callback runs
        // straight away.
        if (leftOver.Count == 0)
        {
            a_callback();
            return;
        }

        Card.Discard(new CardBatchDeal.Data
        {
            Cards = leftOver,
            Callback = d => a_callback()
        });
    }

    private void CompleteComplete()
    {
        // The wheel is reset to zero cards, and the camera transition starts before
        // EndAction(true) ends the task.
        m_wheel.ResetWheel(0);
        StartCoroutine(TransitionCameraOut());
        EndAction(true);
    }

    private void TriggerEffect(string a_effect)
    {
        CardTableManager.Instance.EncounterPanel.TriggerEffect(a_effect);
    }

    /// <summary>
    /// Lists only cards from segment card lists; chance cards are made in CreateCards and never
    /// appear here.
    /// </summary>
    public IEnumerable<Card> GetCards()
    {
        foreach (WheelOfFortune.SegmentData segment in m_wheelData.Segments)
        {
            // Lists cards only when the parameter holds its own value; a blackboard-bound list is
            // not resolved here.
            if (segment.BBCards != null && segment.BBCards.useBlackboard == false && segment.BBCards.value != null)
            {
                for (int i = 0; i < segment.BBCards.value.Count; ++i)
                {
                    Card card = segment.BBCards.value[i].Resolve();
                    if (card != null)
                    {
                        yield return card;
                    }
                }
            }
        }
    }
    #endregion //Methods
}
