/*
 * Drives the deck-building screen as a singleton. Awake registers the instance and starts the
 * state machine. Open stores a completion callback and enters the In state, and Close saves
 * player, challenge and profile data before popping the menu and running that callback.
 * PrepareModes decides which configured modes are shown and hooks their select and cancel events.
 * Build then moves between the mode-select state, for a null mode, and the build state for a given
 * mode. The class also offers a recommended-deck prompt and looks up the traits to show for unseen
 * cards.
 */
using Fentera;
using Fentera.Annotations;
using Fentera.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using Action = System.Action;

public class DeckBuilder : MonoBehaviour
{
    // --- STRUCTS ---
    // --- CONST FIELDS ---
    // --- FIELDS ---

    private static DeckBuilder m_instance;

    [SerializeField]
    private DeckBuilderStateMachine m_stateMachine;

    [SerializeField]
    private DeckBuilderMode[] m_allModes;

    [SerializeField]
    private UISelectableGroup m_modeSelectableGroup;

    [SerializeField]
    private UISelectableGroup m_browserSelectableGroup;

    [SerializeField]
    private UIGrid m_modesGrid;

    [SerializeField]
    private CardContainer m_challengeContainer;

    [SerializeField]
    private UnseenCardTrait[] m_unseenCardTraits;

    [SerializeField]
    private Card.CardTrait m_tokenCardTrait;

    [SerializeField]
    private Dialogue m_recommendDialoguePrefab;

    [SerializeField]
    private StringLink m_platinumLimitReachedText;

    [SerializeField]
    private StringLink m_brimstoneLimitReachedText;

    [SerializeField]
    private StringLink m_companionRequirementText;

    // ---

    private DeckBuilderMode m_activeMode;
    /// <summary>
    /// The mode that was active before the most recent Build call.
    /// </summary>
    private DeckBuilderMode m_lastMode;

    /// <summary>
    /// Run at the end of Close; set by Open.
    /// </summary>
    private Action m_callback;

    private List<DeckBuilderMode> m_visibleModes = new List<DeckBuilderMode>();

    /// <summary>
    /// Modes whose Init returned true. The list is only created in PrepareModes, so HasNewModes and
    /// NewModes need that call first.
    /// </summary>
    private List<DeckBuilderMode> m_newModes;

    // ---

    private bool m_initUnseenTraits;

    /// <summary>
    /// Relays hover events from whichever mode is active, so listeners need not resubscribe when
    /// the mode changes.
    /// </summary>
    public Card.CardDelegate OnActiveModeBuildCardHoveredEvent;

    // --- PROPERTIES ---

    public static DeckBuilder Instance { get { return m_instance; } }

    public bool IsActive { get { return m_activeMode != null; } }

    public CardContainer ChallengeContainer { get { return m_challengeContainer; } }

    public UISelectableGroup ModeSelectableGroup { get { return m_modeSelectableGroup; } }

    public DeckBuilderMode[] AllModes { get { return m_allModes; } }

    public DeckBuilderMode ActiveMode { get { return m_activeMode; } }

    public DeckBuilderMode LastMode { get { return m_lastMode; } }

    public List<DeckBuilderMode> VisibleModes { get { return m_visibleModes; } }

    public UnseenCardTrait[] UnseenCardTraits { get { return m_unseenCardTraits; } }

    public Card.CardTrait TokenCardTrait { get { return m_tokenCardTrait; } }

    public bool HasNewModes { get { return m_newModes.Count > 0; } }

    public List<DeckBuilderMode> NewModes { get { return m_newModes; } }

    public StringLink PlatinumLimitReachedText { get { return m_platinumLimitReachedText; } }

    public StringLink BrimstoneLimitReachedText { get { return m_brimstoneLimitReachedText; } }

    public StringLink CompanionRequirementText { get { return m_companionRequirementText; } }

    public UISelectableGroup BrowserSelectableGroup { get { return m_browserSelectableGroup; } }

    /// <summary>
    /// True only when every visible mode reports ready; also true when no mode is visible.
    /// </summary>
    public bool AllDecksReady
    {
        get
        {
            for (int i = 0; i < this.VisibleModes.Count; i++)
            {
                if (!this.VisibleModes[i].IsReady)
                {
                    return false;
                }
            }

            return true;
        }
    }

    // --- INTERFACE CLASS METHODS ---
    // --- INTERFACE CLASS PROPERTIES ---

    // --- OVERRIDE METHODS ---

    // --- PUBLIC / INTERNAL METHODS ---

    private void Awake()
    {
        m_instance = this;

        m_stateMachine.Init(this);

        // Cancelling on empty space in the mode group behaves like cancelling a mode and returns
        // to the challenge map.
        this.ModeSelectableGroup.FallthroughSelectable.CancelAction = (s) => { OnModeCancelled(null); };
    }

    private void OnDestroy()
    {
        // Clears the static only if it still points here, so destroying an older instance cannot
        // unregister a newer one.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    private void Start()
    {
        ScreenToWorldAnchor anchor = m_challengeContainer.GetComponent<ScreenToWorldAnchor>();

        if (anchor != null)
        {
            // The challenge container is anchored to the deck-builder camera; the object then
            // stays inactive until opened.
            anchor.TargetCamera = CardCamera.Instance.DeckBuilderCamera.Camera;
        }

        this.gameObject.SetActive(false);
    }

    public void SetActiveState<T>()
        where T : DeckBuilderState
    {
        m_stateMachine.SetActiveState<T>();
    }

    public void Open(Action a_callback)
    {
        if (!m_initUnseenTraits)
        {
            // Trait text is prepared only once, on whichever of Open or GetUnseenTraits runs
            // first.
            InitialiseUnseenTraits();
        }

        m_callback = a_callback;
        SetActiveState<DeckBuilderState_In>();
    }

    public void Close(bool a_clearAll)
    {
        // Saving happens first, so it runs whether or not cards are cleared.
        Player.Instance.SaveDeckCardSet();
        Player.Instance.SaveLoadoutCardSet();
        Challenge.SaveToProfile(Challenge.Instance);
        ProfileManager.Instance.SaveAsync();

        if (a_clearAll)
        {
            // Takes the top card each time until the challenge container is empty.
            while (m_challengeContainer.Cards.Count > 0)
            {
                Card card = m_challengeContainer.TopCard;
                card.Back();
            }
        }

        MenuManager menuManager = MenuManager.Instance;
        menuManager.Pop(menuManager.DeckBuilderSelectModeMenu.Priority);

        CardCamera.Instance.Remove(CardCamera.Instance.DeckBuilderCamera);

        // Mode selection is blocked once the screen closes.
        UISelection.BlockSelection(this.ModeSelectableGroup);

        if (a_clearAll)
        {
            for (int i = 0; i < this.VisibleModes.Count; i++)
            {
                this.VisibleModes[i].ClearCards();
            }
        }

        if (m_callback != null)
        {
            m_callback();
        }
    }

    public void PrepareModes()
    {
        if (this.VisibleModes != null)
        {
            // Unhooks previously visible modes so that calling this again does not double their
            // event handlers.
            for (int i = 0; i < this.VisibleModes.Count; i++)
            {
                DeckBuilderMode mode = this.VisibleModes[i];
                mode.Disable();
                mode.OnSelected -= OnModeSelected;
                mode.OnCancelled -= OnModeCancelled;
            }
        }

        m_modeSelectableGroup.ClearHistory();
        this.VisibleModes.Clear();

        m_newModes = new List<DeckBuilderMode>();

        DeckBuilderMode firstMode = null;

        for (int i = 0; i < m_allModes.Length; i++)
        {
            DeckBuilderMode mode = m_allModes[i];
            List<Card> cards = mode.CardPoolSourceCards;

            // Modes with no source cards are left out entirely.
            if (cards.Count > 0)
            {
                // A mode with a positive limit is unlocked, enabled and hooked, and the first such
                // mode becomes the default selection. If Init returns true, the mode is recorded
                // as new and disabled again.
                if (mode.CardLimit > 0)
                {
                    if (firstMode == null)
                    {
                        firstMode = mode;
                    }

                    mode.OnSelected += OnModeSelected;
                    mode.OnCancelled += OnModeCancelled;

                    mode.Unlock();
                    mode.Enable();
                    if (mode.Init(cards))
                    {
                        m_newModes.Add(mode);
                        mode.Disable();
                    }

                    this.VisibleModes.Add(mode);
                }
                else
                {
                    // Modes with a zero limit are shown locked, except in tutorial dungeons, where
                    // they are hidden.
                    if (Challenge.Instance.Dungeon.Type != Challenge.DungeonType.Tutorial)
                    {
                        mode.Lock();
                        mode.Enable();
                        this.VisibleModes.Add(mode);
                    }
                }
            }
        }

        if (firstMode != null)
        {
            m_modeSelectableGroup.DefaultSelectable = firstMode.Deck.Selectable;
        }
        else
        {
            m_modeSelectableGroup.DefaultSelectable = null;
        }

        m_modesGrid.Reposition();
    }

    public void Build(DeckBuilderMode a_mode)
    {
        DeckBuilderState active = m_stateMachine.ActiveState;

        if (active is DeckBuilderState_Build)
        {
            DeckBuilderState_Build state = active as DeckBuilderState_Build;
            // While filters are open in the build state, a Build call only closes them and changes
            // no mode.
            if (state.FiltersActive())
            {
                state.HideFilters();
                return;
            }
        }

        // The hover relay moves from the old active mode to the new one.
        m_lastMode = m_activeMode;

        if (m_lastMode != null)
        {
            m_activeMode.OnBuildCardHoveredEvent -= OnActiveModeBuildCardHovered;
        }

        m_activeMode = a_mode;

        if (m_activeMode == null)
        {
            this.SetActiveState<DeckBuilderState_SelectMode>();
        }
        else
        {
            m_activeMode.OnBuildCardHoveredEvent += OnActiveModeBuildCardHovered;
            this.SetActiveState<DeckBuilderState_Build>();
        }
    }

    public void BackToChallengeMap()
    {
        this.SetActiveState<DeckBuilderState_Back>();
    }

    public void PromptRecommendedDeck()
    {
        Dialogue dialogue = Dialogue.Show(m_recommendDialoguePrefab);
        // The first option recommends into the current deck, and the second clears all four deck
        // lists first.
        dialogue.SetOptionAction(0, () => { RecommendedDeck(dialogue, "deckbuilder_recommend_clear_fill"); });
        dialogue.SetOptionAction(1, () => { ClearAndRecommendedDeck(dialogue, "deckbuilder_recommend_fill"); });
    }

    private void ClearAndRecommendedDeck(Dialogue a_dialogue, string a_effect)
    {
        PlayerDeckData playerDeckData = Challenge.Instance.PlayerDeckData;
        playerDeckData.EncounterCardData.Clear();
        playerDeckData.EquipmentCardData.Clear();
        playerDeckData.CompanionCardData.Clear();
        playerDeckData.LoadoutCardData.Clear();

        RecommendedDeck(a_dialogue, a_effect);
    }

    private void RecommendedDeck(Dialogue a_dialogue, string a_effect)
    {
        a_dialogue.Close();

        Challenge challenge = Challenge.Instance;

        PlayerDeckUtils.RecommendDeck(ProfileManager.Instance.Profile, challenge.PlayerDeckData, challenge, challenge.Dungeon,
            Player.Instance.DeckCardSet.Cards,
            Player.Instance.LoadoutCardSet.Cards);

        // Every visible mode takes its cards back and redraws, and the start button is highlighted
        // only when all decks are ready.
        foreach (DeckBuilderMode mode in this.VisibleModes)
        {
            mode.ReturnCards();
            mode.UpdateDisplay(true);
        }

        UIManager.Instance.TriggerEffect(a_effect);
        Voice.Instance.PostTrigger(Voice.Trigger.RecommendedDeck);
        UI2D.Instance.HighlightNavBarElement(NavBarControl.NavElementTag.navbar_dbstart, AllDecksReady);
    }

    // --- PRIVATE / PROTECTED METHODS ---

    private void OnModeSelected(DeckBuilderMode a_mode)
    {
        Build(a_mode);
    }

    private void OnModeCancelled(DeckBuilderMode a_mode)
    {
        // Cancels are ignored while the state machine is mid-transition.
        if (m_stateMachine.ActiveState != null && m_stateMachine.ActiveState.Transitioning)
        {
            return;
        }

        BackToChallengeMap();
    }

    private void OnActiveModeBuildCardHovered(Card a_card)
    {
        if (this.OnActiveModeBuildCardHoveredEvent != null)
        {
            this.OnActiveModeBuildCardHoveredEvent(a_card);
        }
    }

    private void InitialiseUnseenTraits()
    {
        m_initUnseenTraits = true;
        for (int i = 0; i < m_unseenCardTraits.Length; i++)
        {
            List<Card.CardTrait> traits = m_unseenCardTraits[i].CardTraits;
            for (int j = 0; j < traits.Count; j++)
            {
                traits[j].Trait.UpdateBBFields(null, null);
            }
        }

        m_tokenCardTrait.Trait.UpdateBBFields(null, null);
    }

    public IEnumerable<Card.CardTrait> GetUnseenTraits(Card a_card)
    {
        if (!m_initUnseenTraits)
        {
            InitialiseUnseenTraits();
        }

        // FirstOrDefault on this struct array gives a default entry with a null list when no type
        // matches. In that case the card's own traits are used, for example for a card type with
        // no configured entry.
        IEnumerable<Card.CardTrait> result = System.Linq.Enumerable.FirstOrDefault(m_unseenCardTraits, (i) => { return i.Type == a_card.CardType; }).CardTraits;

        if (result == null)
        {
            result = a_card.CardTraits;
        }

        return result;
    }

    // --- STRUCTS ---

    [Serializable]
    public struct UnseenCardTrait
    {
        public CardType Type;
        public List<Card.CardTrait> CardTraits;
    }
}
