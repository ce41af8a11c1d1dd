/*
 * Builds and runs the dungeon map: a grid of MapLayoutSlot objects holding encounter cards, plus a
 * player counter that walks between them. CreateNextMapLayout creates a layout through
 * CreateLayout, moves the counter in, then FillLayout deals cards in a fixed order: prefilled
 * slots, level-deck cards, tamper cards, entry, exit, then encounters for every slot still empty.
 * Selecting a slot starts a callback chain through spices, travel, card activation and
 * post-encounter events. That chain re-enters EngageSlot_Action until nothing is left to activate,
 * and then Focus hands control back to the player. The single instance, the current layout, the
 * counter and the selected, previous and active slots are state shared by every one of these
 * steps.
 */
using Fentera;
using Fentera.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Action = System.Action;

/// <summary>
/// Single scene component reached through Instance; Awake requires a UISelectableGroup on the same
/// GameObject.
/// </summary>
public class Map : MonoBehaviour
{
    /// <summary>
    /// Searched in order by GetCounterForGender; the first entry whose Gender matches wins, and
    /// m_playerCounterPrefab is used when none match.
    /// </summary>
    [SerializeField] private PlayerCounter.GenderCounterPrefab[] m_playerCounterPrefabs = default;
    [SerializeField] private PlayerCounter m_playerCounterPrefab = default;
    /// <summary>
    /// Rescanned from the layout's transform by RefreshPathfinderNodes whenever a layout is
    /// created; FindPath asks it for routes between slot nodes.
    /// </summary>
    [SerializeField] private SimplePathFinder m_pathfinder = default;

    [SerializeField] private Transform m_layoutLocation = default;
    [SerializeField] private Transform m_playerCounterStartPos = default;
    [SerializeField] private MapLayoutSlot m_mapLayoutSlotPrefab = default;

    [SerializeField] private StringLink m_mapButtonText = default;
    [SerializeField] private StringLink m_mapButtonBackText = default;
    [SerializeField] private StringLink m_campfireText = default;
    [SerializeField] private MapDiscard m_mapDiscard = default;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before this component wakes and
    /// after it is destroyed.
    /// </summary>
    private static Map m_instance = null;

    private MapLayout m_mapLayout = null;

    [SerializeField]
    private List<EncounterCard> m_debugEncounterCardSequence = new List<EncounterCard>();

    private MapLayoutSlot m_lastSelectedSlot = null;
    private MapLayoutSlot m_previousSlot = null; // For cases where they mark a card when looking at another slot
    private MapLayoutSlot m_movingToSlot = null; // For animation time.

    private UISelectableGroup m_selectableGroup = null;

    private PlayerCounter m_playerCounter = null;

    /// <summary>
    /// Filled through AddTamperCardPrefab and consumed by FillMapTamper, which clears the list
    /// after each layout fill, so a queued prefab affects only the next map filled.
    /// </summary>
    private List<Card> m_tamperCardPrefabs = new List<Card>();

    private bool m_complete = false;

    /// <summary>
    /// Encounter cards already activated during the current engagement. EngageSlot clears it and
    /// RecordEncounterCardEngage adds without duplicates, which keeps the re-entrant engage chain
    /// from activating the same top card twice.
    /// </summary>
    private List<EncounterCard> m_engagedEncounterCards = new List<EncounterCard>();

    // --------------------------------------------------------------------

    public static Map Instance { get { return m_instance; } }
    
    public MapLayout MapLayout { get { return m_mapLayout; } }
    public UISelectableGroup SelectableGroup { get { return m_selectableGroup; } }
    public PlayerCounter PlayerCounter { get { return m_playerCounter; } }
    public List<EncounterCard> DebugEncounterSequence { get { return m_debugEncounterCardSequence; } }
    public bool Complete { get { return m_complete; } set { m_complete = value; } }

    public MapLayoutSlot MapLayoutSlotPrefab { get { return m_mapLayoutSlotPrefab; } }
    public MapLayoutSlot PreviousSlot { get { return m_previousSlot; } set { m_previousSlot = value; } }
    public MapLayoutSlot MovingToSlot { get { return m_movingToSlot; } }
    public List<Card> TamperCardPrefabs { get { return m_tamperCardPrefabs; } }

    // --------------------------------------------------------------------

    private void Awake()
    {
        m_instance = this;
        m_selectableGroup = GetComponent<UISelectableGroup>();
        m_selectableGroup.OnFocus += OnFocus;
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    // --------------------------------------------------------------------

    private PlayerCounter GetCounterForGender(PlayerGender a_gender)
    {
        // Returns the first entry matching the gender; the default prefab covers a gender with no
        // entry and an empty array.
        for (int i = 0; i < m_playerCounterPrefabs.Length; ++i)
        {
            if (m_playerCounterPrefabs[i].Gender == a_gender)
                return m_playerCounterPrefabs[i].Counter;
        }
        return m_playerCounterPrefab;
    }

    /// <summary>
    /// Instantiates the prefab for the player's gender at the start marker, parented under the map,
    /// and subscribes OnPlayerCounterMoved so every finished move refreshes the slots. Reset calls
    /// this only when no counter exists yet.
    /// </summary>
    public void CreatePlayerCounter()
    {
        PlayerCounter counterPrefab = GetCounterForGender(Player.Instance.Customisation.Gender);
        PlayerCounter counter = Instantiate(counterPrefab);
        counter.transform.parent = transform;
        counter.transform.position = m_playerCounterStartPos.position;
        counter.transform.rotation = m_playerCounterStartPos.rotation;
        counter.OnMoveComplete += OnPlayerCounterMoved;

        m_playerCounter = counter;
    }

    /// <summary>
    /// Swaps the counter only when the player's gender no longer matches the current one. The new
    /// instance is handed to the old counter's Clone, then the old counter is unsubscribed from
    /// OnMoveComplete before being destroyed, so it can no longer call OnPlayerCounterMoved.
    /// </summary>
    public void RefreshPlayerCounter()
    {
        if (PlayerCounter.Gender != Player.Instance.Customisation.Gender)
        {
            // Replace the existing player counter prefab with the new one.
            PlayerCounter counterPrefab = GetCounterForGender(Player.Instance.Customisation.Gender);
            PlayerCounter counter = Instantiate(counterPrefab);
            PlayerCounter.Clone(ref counter);
            PlayerCounter.OnMoveComplete -= OnPlayerCounterMoved;
            Destroy(PlayerCounter.gameObject);
            m_playerCounter = counter;
        }
    }

    /// <summary>
    /// Prepares for a fresh run: clears the active encounter slot, resets the selection and lets
    /// the anecdote play again. Assigning LastSelectedSlot rebuilds selectables; with no layout
    /// that rebuild only clears the group, because the getter then returns null. An existing
    /// counter is refreshed for gender and told of the reset; otherwise one is created.
    /// </summary>
    public void Reset()
    {
        m_activeEncounterSlot = null;
        LastSelectedSlot = null;
        AnecdotePlayed = false;

        if (PlayerCounter != null)
        {
            RefreshPlayerCounter();
            PlayerCounter.OnDungeonReset();
        }
        else
        {
            CreatePlayerCounter();
        }
    }

    // --------------------------------------------------------------------

    public IEnumerator CreateNextMapLayout(Dungeon a_dungeon, bool a_quick, Action a_callback = null)
    {
        // Builds the layout without instantiating cards, so every slot keeps its data as
        // PrefillData for FillPrefillSlots to deal. On the first level (LevelIndex 0) the counter
        // is not moved here. Later levels move it onto the entry before filling. Each child
        // coroutine is driven through QuickCoroutine.Process with a_quick, and the callback runs
        // last, after the level encounter history has been cleared.
        Complete = false;
        CreateLayout(null, a_dungeon.CurrentLevel.MapLayoutData, false);

        bool firstLevel = a_dungeon.LevelIndex == 0;
        if (firstLevel == false)
        {
            // Enter our player onto the layout before anything else... we don't want Card visual conflicts.
            IEnumerator enterPlayer = EnterPlayer(a_quick);
            while (QuickCoroutine.Process(enterPlayer, a_quick))
                yield return enterPlayer.Current;
        }

        IEnumerator fillLayout = FillLayout(a_dungeon, m_mapLayout, a_quick);
        while (QuickCoroutine.Process(fillLayout, a_quick))
            yield return fillLayout.Current;

        // Ensure the encounter history is flushed / trigger our voice about a new map.
        Voice voice = Voice.Instance;
        voice.OnNewLevel();
        if (a_quick == false)
        {
            voice.PostTrigger(Voice.Trigger.NewMap);
        }

        Encounter.LevelEncounterHistory.Clear();

        if (a_callback != null)
            a_callback();
    }

    /// <summary>
    /// Same counter entry as the later-level branch of CreateNextMapLayout, exposed so callers can
    /// move the counter onto the current entry on its own.
    /// </summary>
    public IEnumerator MovePlayerToStart( bool a_quick )
    {
        IEnumerator enterPlayer = EnterPlayer(a_quick);
        while (QuickCoroutine.Process(enterPlayer, a_quick))
            yield return enterPlayer.Current;
    }
    // --------------------------------------------------------------------

    public void CreateLayout(MapData a_mapData, MapLayoutData a_data, bool a_instantiateCards)
    {
        // Create our layout.
        GameObject go = new GameObject("MapLayout");
        // Creates a fresh MapLayout GameObject on every call and replaces m_mapLayout with it. The
        // previous layout object is not removed here; DiscardMapLayout_Destroy is what destroys
        // one. With a_instantiateCards the slot data's cards are created at the end of this
        // method; without it the data is kept on each slot for FillLayout to deal later.
        MapLayout mapLayout = go.AddComponent<MapLayout>();

        // Initialise the layout settings
        mapLayout.OrderMethod = a_data.OrderMethod;
        mapLayout.GridWidth = a_data.GridWidth;
        mapLayout.GridHeight = a_data.GridHeight;
        
        mapLayout.transform.parent = transform;
        mapLayout.transform.localScale = Vector3.one;
        mapLayout.transform.position = m_layoutLocation.position;
        mapLayout.transform.rotation = m_layoutLocation.rotation;

        m_mapLayout = mapLayout;

        // Create our slots.
        List<KeyValuePair<MapLayoutSlot, MapSlotData>> slotPrefillData =
            new List<KeyValuePair<MapLayoutSlot, MapSlotData>>();

        for (int i = 0; i < a_data.SlotData.Length; ++i)
        {
            MapSlotData slotData = a_data.SlotData[i];

            // Slots whose data allows no categories are skipped entirely, but i still counts them,
            // so CreateSlot receives the slot's index in SlotData, not its position among created
            // slots. Example: if entry 0 allows nothing, the first created slot gets index 1.
            if (slotData.AllowedCategories == 0)
                continue;

            MapLayoutSlot slot = mapLayout.CreateSlot(slotData, i);

            // Prefill cards!
            if (a_instantiateCards)
            {
                // Queued to fill later.
                slotPrefillData.Add( new KeyValuePair<MapLayoutSlot, MapSlotData>( slot, slotData ) );
            }
            else
            {
                // Stored in-case the level resets.
                slot.PrefillData = slotData;
            }

            // Depending on the generation method, our cards likely need repositioning now.
            slot.RepositionCards(0.0f);

            // ..and Spices
            foreach (SpiceData spiceData in slotData.SpiceData)
            {
                // Spice ids the asset manager cannot resolve are skipped without creating
                // anything.
                Spice spice = AssetManager.Instance.Spices.GetById(spiceData.Id);
                if (spice != null)
                    Spice.Create(spice, slot, spiceData);
            }
        }

        // Now determine the entry slot for this layout.
        if ((mapLayout.Entry == null) && (a_mapData != null))
        {
            // Taken from saved data only when the layout has no entry yet and a_mapData is given;
            // CreateNextMapLayout passes null, so it relies on whatever entry the layout already
            // has.
            mapLayout.Entry = MapLayout.GetSlot(mapLayout, a_mapData.CurrentSlotIndex);
        }

        // Cards are created only after every slot exists and the entry is known. Entries with an
        // empty Id leave that position unfilled. Each created card gets a new GUID instance id and
        // is darkened when already complete.
        for (int i = 0; i < slotPrefillData.Count; ++i)
        {
            KeyValuePair<MapLayoutSlot, MapSlotData> slotData = slotPrefillData[i];
            foreach (CardData cardData in slotData.Value.CardData)
            {
                if (string.IsNullOrEmpty(cardData.Id))
                    continue;

                EncounterCard card = Card.Create(cardData, slotData.Key) as EncounterCard;
                card.CardData.InstanceId = Guid.NewGuid().ToString();
                card.Darken(card.Complete);
            }
        }

        // The setter rebuilds selectables, and RefreshPathfinderNodes rebuilds them once more
        // after rescanning nodes on the new layout.
        LastSelectedSlot = null;
        RefreshPathfinderNodes();
    }

    // --------------------------------------------------------------------

    public IEnumerator FillLayout(Dungeon a_dungeon, MapLayout a_mapLayout, bool a_quick)
    {
        // Starts from the slots that hold no cards. Each filling step removes the slots it uses,
        // so later steps only see what is left. The entry slot is removed up front and handled
        // separately.
        List<MapLayoutSlot> remainingSlots = new List<MapLayoutSlot>();
        foreach (MapLayoutSlot slot in a_mapLayout.Slots)
        {
            if (slot.Cards.Count == 0)
                remainingSlots.Add(slot);
        }

        // Exclude these slots from set to be used for the entry and exit placements.
        MapLayoutSlot entrySlot = a_mapLayout.Entry;
        remainingSlots.RemoveRef(entrySlot);

        // Determine the exit card position...
        if ((entrySlot.AllowedCategories & MapLayoutSlot.Category.Transition) != 0)
        {
            // An entry slot that allows Transition doubles as the exit; the exit fill below is
            // then skipped because ExitSlot equals entrySlot.
            a_mapLayout.ExitSlot = entrySlot;
        }
        // Else select a random slot
        else if (a_dungeon.CurrentLevel.ExitCardPrefab != null)
        {
            // Otherwise one Transition-allowed remaining slot is chosen uniformly. Random.Range
            // with ints excludes the maximum, so with 3 candidates it returns 0, 1 or 2. The
            // chosen slot leaves the remaining list so encounters do not overwrite it.
            IEnumerable<MapLayoutSlot> candidateSlots = remainingSlots.Where(s => (s.AllowedCategories & MapLayoutSlot.Category.Transition) != 0);
            if (candidateSlots.Any())
            {
                int random = UnityEngine.Random.Range(0, candidateSlots.Count());
                a_mapLayout.ExitSlot = candidateSlots.ElementAt(random);
                remainingSlots.RemoveRef(a_mapLayout.ExitSlot);
            }
        }

        if (a_quick == false)
            CardTable.Instance.Prop.TriggerEffect("fill_map_start");

        // Order matters: prefill cards claim their slots first and level-deck cards second, then
        // tamper cards are placed. Only afterward do the entry and exit get their fixed cards, and
        // FillEncounters covers every slot still in the list. These loops yield null rather than
        // the child's Current.
        IEnumerator fillPrefillSlots = FillPrefillSlots(remainingSlots, a_dungeon.MarkPrefillMapCards, a_quick);
        while (QuickCoroutine.Process(fillPrefillSlots, a_quick))
            yield return null;

        IEnumerator fillDungeonLevelCards = FillDungeonLevelCards(a_dungeon, remainingSlots, a_quick);
        while (QuickCoroutine.Process(fillDungeonLevelCards, a_quick))
            yield return null;

        IEnumerator fillMapTamper = FillMapTamper(remainingSlots, a_quick);
        while (QuickCoroutine.Process(fillMapTamper, a_quick))
            yield return null;

        // Only the first level deals the dungeon's entrance card, and only into an empty entry
        // slot.
        if ((a_dungeon.LevelIndex == 0) && (entrySlot.Cards.Count == 0))
        {
            FillEntrySlot(a_dungeon.EntranceCardPrefab, entrySlot, a_quick);
            if (a_quick == false)
                yield return null;
        }

        if ((a_mapLayout.ExitSlot != null) && (a_mapLayout.ExitSlot != entrySlot) && (a_dungeon.CurrentLevel.ExitCardPrefab != null))
        {
            FillExitSlot(a_dungeon.CurrentLevel.ExitCardPrefab, a_mapLayout, a_quick);
            if (a_quick == false)
                yield return null;
        }

        IEnumerator fillEncounters = FillEncounters(remainingSlots, a_quick);
        while (QuickCoroutine.Process(fillEncounters, a_quick))
            yield return fillEncounters.Current;

        // Wait for the relocation of all cards to complete before continuing.
        if (a_quick == false)
        {
            // Waits on each slot's top card animation one after another, so the wait ends only
            // when every dealt card has stopped moving.
            foreach (MapLayoutSlot slot in a_mapLayout.Slots)
            {
                if (slot.TopCard != null)
                    yield return StartCoroutine(slot.TopCard.MotionController.WaitForAnimation());
            }

            CardTable.Instance.Prop.TriggerEffect("fill_map_stop");
        }

        // On later levels the entry slot counts as the active encounter slot once filling ends; on
        // the first level it stays as Reset left it.
        if (a_dungeon.LevelIndex > 0)
            m_activeEncounterSlot = MapLayout.Entry;

        UpdateSlots();
    }

    private IEnumerator FillPrefillSlots(List<MapLayoutSlot> a_remainingSlots, bool a_markCards, bool a_quick)
    {
        // Walks backward so RemoveAt(i) only shifts entries already visited. A slot leaves the
        // list only when at least one of its prefill entries had a non-empty Id; slots whose
        // entries are all empty stay for later steps.
        for (int i = a_remainingSlots.Count - 1; i >= 0; --i)
        {
            MapLayoutSlot slot = a_remainingSlots[i];
            if (slot.PrefillData == null)
                continue;

            bool anyCardsPlaced = false;
            foreach (CardData cardData in slot.PrefillData.CardData)
            {
                if (string.IsNullOrEmpty(cardData.Id) == false)
                {
                    anyCardsPlaced = true;
                    // Created in the encounter deck and then dealt to the slot; with a_markCards,
                    // taken from the dungeon's MarkPrefillMapCards, the card also gets the dealer
                    // mark.
                    EncounterCard prefillCard = Card.Create(cardData, DeckManager.Instance.EncounterDeck) as EncounterCard;
                    prefillCard.CardData.InstanceId = System.Guid.NewGuid().ToString();
                    prefillCard.Darken(prefillCard.Complete);

                    if (a_markCards == true)
                        prefillCard.SetMark(CardManager.Instance.DealerCardMark);

                    Card.DealData data = new Card.DealData();
                    data.Card = prefillCard;
                    data.ToContainer = slot;
                    // Index equals the slot's current card count, placing each card after those
                    // already there; a Duration of 0 in quick mode makes the deal instant.
                    data.Index = slot.Cards.Count;
                    data.Duration = a_quick ? 0.0f : 0.5f;
                    Card.Deal(data);

                    if (a_quick == false)
                        yield return null;
                }
            }

            if (anyCardsPlaced == true)
                a_remainingSlots.RemoveAt(i);
        }
    }

    /// <summary>
    /// Deals the entrance prefab through FillLayoutSlot, which instantiates it into the encounter
    /// deck when it is not among the deck's cards. The returned instance, not the prefab, is marked
    /// as discovered.
    /// </summary>
    private void FillEntrySlot(EncounterCard a_entryCardPrefab, MapLayoutSlot a_slot, bool a_skipAnimation = false)
    {
        EncounterCard entryCard = FillLayoutSlot(a_slot, a_entryCardPrefab, a_skipAnimation);

        // Mark the card as already discovered
        entryCard.SetMark(CardManager.Instance.DealerCardMark);
    }

    private void FillExitSlot(EncounterCard a_exitCardPrefab, MapLayout a_mapLayout, bool a_skipAnimation = false)
    {
        // Search the deck for a card of the same id.
        EncounterCard exitCard = DeckManager.Instance.EncounterDeck.Cards.FirstOrDefault(c => c.CardData.Id == a_exitCardPrefab.CardData.Id) as EncounterCard;
        // Or use the prefab.
        if (exitCard == null)
            exitCard = a_exitCardPrefab;

        // Reusing a deck card with the same Id keeps a single copy of the exit in the deck, since
        // FillLayoutSlot instantiates only when the card is not already there. IsAdvancementCard
        // is set on the dealt instance.
        EncounterCard exitCardInst = FillLayoutSlot(a_mapLayout.ExitSlot, exitCard, a_skipAnimation);
        exitCardInst.IsAdvancementCard = true;

        // Mark the card as already discovered
        exitCardInst.SetMark(CardManager.Instance.DealerCardMark);
    }

    private IEnumerator FillMapTamper(List<MapLayoutSlot> a_remainingSlots, bool a_quick)
    {
        // Creates at most one card per qualifying slot, picking prefabs at random without repeats.
        // Example: 3 queued prefabs and 2 qualifying slots create 2 cards and drop the third; 1
        // prefab and 4 slots create 1 card. The cards start in the tamperer's DeckChangesDeck.
        DeckTamperer tamperer = CardTableManager.Instance.DeckTamperer;

        List<Card> sourcePrefabs = new List<Card>(m_tamperCardPrefabs);
        List<Card> tamperCards = new List<Card>();

        // Only slots whose top card is an EncounterCard without a MapAppendage component qualify.
        // The list is a copy, so a_remainingSlots itself is not shortened here.
        List<MapLayoutSlot> possibleSlots = a_remainingSlots.Where(CheckTamperSlot).ToList();
        
        while (tamperCards.Count < possibleSlots.Count && sourcePrefabs.Count > 0)
        {
            int random = UnityEngine.Random.Range(0, sourcePrefabs.Count);
            Card sourcePrefab = sourcePrefabs[random];
            Card card = Card.Create(sourcePrefab, tamperer.DeckChangesDeck);

            tamperCards.Add(card);
            sourcePrefabs.RemoveAt(random);
        }

        if (tamperCards.Count > 0)
        {
            DeckTamperer.TamperData tamperData = new DeckTamperer.TamperData()
            {
                Cards = tamperCards,
                GetTargetContainer = (c) => { return GetTamperSlot(possibleSlots); },
            };
            tamperer.EnqueueTamperData(tamperData);

            // Tampering runs animated unless a_quick, and it is awaited before the prefab list is
            // cleared.
            yield return StartCoroutine(tamperer.Tamper(!a_quick, DeckTamperer.TamperType.DungeonDeal, null));
        }
        // Cleared even when no cards were made, so prefabs queued while no slot qualified are
        // discarded.
        m_tamperCardPrefabs.Clear();
    }

    private CardContainer GetTamperSlot(List<MapLayoutSlot> a_possibleSlots)
    {
        // Returns a random slot and removes it from the list captured by the tamper data, so
        // consecutive calls hand out distinct slots.
        int random = UnityEngine.Random.Range(0, a_possibleSlots.Count);
        MapLayoutSlot slot = a_possibleSlots[random];

        a_possibleSlots.RemoveRef(slot);
        return slot;
    }

    /// <summary>
    /// Filter for FillMapTamper: a null slot, an empty slot or a top card that is not an
    /// EncounterCard is rejected, as is any card carrying a MapAppendage.
    /// </summary>
    private bool CheckTamperSlot(MapLayoutSlot a_slot)
    {
        if (a_slot == null)
            return false;

        EncounterCard card = a_slot.TopCard as EncounterCard;
        if (card == null)
            return false;

        if (card.GetComponent<MapAppendage>())
            return false;

        return true;
    }

    private IEnumerator FillDungeonLevelCards(Dungeon a_dungeon, List<MapLayoutSlot> a_remainingSlots, bool a_quick)
    {
        // Only decks whose LevelIndex equals the dungeon's current level are used; several
        // matching decks all apply, in list order, sharing the same remaining slots.
        if (a_dungeon.LevelDecksConfig != null)
        {
            for (int i = 0; i < a_dungeon.LevelDecksConfig.Decks.Count; ++i)
            {
                DungeonLevelDeck deck = a_dungeon.LevelDecksConfig.Decks[i];
                if (deck.LevelIndex != a_dungeon.LevelIndex)
                    continue;

                List<Card> cardPrefabs = deck.GetCards().ToList();
                int index = 0;

                // Deals cards in the deck's order to random remaining slots until either the cards
                // or the slots run out. Example: 2 cards and 5 slots fill 2 random slots and leave
                // 3; 6 cards and 5 slots leave the last card undealt.
                while (a_remainingSlots.Count > 0 && index < cardPrefabs.Count)
                {
                    // Spawn a card in a random location...
                    MapLayoutSlot slot = a_remainingSlots[UnityEngine.Random.Range(0, a_remainingSlots.Count)];

                    Card card = Card.Create(cardPrefabs[index], DeckManager.Instance.EncounterDeck, false);
                    // Each level-deck card gets the dealer mark, like the entry and exit cards.
                    card.SetMark(CardManager.Instance.DealerCardMark);
                    Card.Deal(card, slot);
                    a_remainingSlots.RemoveRef(slot);
                    ++index;

                    if (a_quick == false)
                        yield return null;
                }
            }
        }
    }

    private IEnumerator FillEncounters(List<MapLayoutSlot> a_remainingSlots, bool a_quick)
    {
        // The backward walk lets RemoveAt(i) run inside the loop. Every remaining slot receives
        // one card, so the list is empty when this finishes; it yields once per slot when
        // animated.
        for (int i = a_remainingSlots.Count - 1; i >= 0; --i)
        {
            MapLayoutSlot slot = a_remainingSlots[i];

            EncounterCard card = GetEncounterCardForSlot(slot);
            FillLayoutSlot(slot, card, a_quick);

            a_remainingSlots.RemoveAt(i);

            if (a_quick == false)
                yield return null;
        }
    }

    /// <summary>
    /// Rebuilds the group around the selected slot. Every slot is added and wired for hover and
    /// select, all explicit navigation is cleared, and links are set only for the selected slot and
    /// its four grid neighbours. Example: selected (2,1) gives left (1,1), right (3,1), up (2,0)
    /// and down (2,2). The left neighbour links right to (3,1), up to (2,0) and down to (2,2), and
    /// has no left link. Other slots get no explicit navigation.
    /// </summary>
    public void RefreshSelectables()
    {
        m_selectableGroup.Clear();

        if (LastSelectedSlot != null)
        {
            MapLayoutSlot left = MapLayout.GetSlot(LastSelectedSlot.GridPosition - Vector2.right);
            MapLayoutSlot right = MapLayout.GetSlot(LastSelectedSlot.GridPosition + Vector2.right);
            MapLayoutSlot up = MapLayout.GetSlot(LastSelectedSlot.GridPosition - Vector2.up);
            MapLayoutSlot down = MapLayout.GetSlot(LastSelectedSlot.GridPosition + Vector2.up);

            foreach (MapLayoutSlot slot in MapLayout.Slots)
            {
                m_selectableGroup.Add(slot.Selectable);
                // Removing before adding keeps exactly one hover subscription per slot however
                // often this runs.
                slot.Selectable.OnHoverEvent -= OnSlotHovered;
                slot.Selectable.OnHoverEvent += OnSlotHovered;
                slot.Selectable.SelectAction = OnSlotSelected;

                // Navigation
                slot.Selectable.selectOnLeft = null;
                slot.Selectable.selectOnRight = null;
                slot.Selectable.selectOnUp = null;
                slot.Selectable.selectOnDown = null;

                // Current selection
                if (slot == LastSelectedSlot)
                {
                    if (left != null) slot.Selectable.selectOnLeft = left.Selectable;
                    if (right != null) slot.Selectable.selectOnRight = right.Selectable;
                    if (up != null) slot.Selectable.selectOnUp = up.Selectable;
                    if (down != null) slot.Selectable.selectOnDown = down.Selectable;
                    continue;
                }

                // Other options...
                if (slot == left)
                {
                    if (right != null) slot.Selectable.selectOnRight = right.Selectable;
                    if (up != null) slot.Selectable.selectOnUp = up.Selectable;
                    if (down != null) slot.Selectable.selectOnDown = down.Selectable;
                    continue;
                }

                if (slot == right)
                {
                    if (left != null) slot.Selectable.selectOnLeft = left.Selectable;
                    if (up != null) slot.Selectable.selectOnUp = up.Selectable;
                    if (down != null) slot.Selectable.selectOnDown = down.Selectable;
                    continue;
                }

                if (slot == up)
                {
                    if (left != null) slot.Selectable.selectOnLeft = left.Selectable;
                    if (right != null) slot.Selectable.selectOnRight = right.Selectable;
                    if (down != null) slot.Selectable.selectOnDown = down.Selectable;
                    continue;
                }

                if (slot == down)
                {
                    if (left != null) slot.Selectable.selectOnLeft = left.Selectable;
                    if (right != null) slot.Selectable.selectOnRight = right.Selectable;
                    if (up != null) slot.Selectable.selectOnUp = up.Selectable;
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// MoveTo sends the counter to the entry; in quick mode the coroutine ends without waiting for
    /// the move.
    /// </summary>
    private IEnumerator EnterPlayer(bool a_quick)
    {
        PlayerCounter.MoveTo(MapLayout.Entry);
        if (a_quick == false)
            yield return StartCoroutine(PlayerCounter.WaitForMove());
    }

    /// <summary>
    /// A card outside the encounter deck is treated as a prefab: a copy is created in the deck and
    /// flagged InstantiatedOnDemand. The returned card is the dealt instance, which is why callers
    /// mark that and not their argument.
    /// </summary>
    private EncounterCard FillLayoutSlot(MapLayoutSlot a_slot, EncounterCard a_card, bool a_skipAnimation)
    {
        EncounterCard card = a_card;
        if (DeckManager.Instance.EncounterDeck.Cards.Contains(a_card) == false)
        {
            card = Card.Create(a_card, DeckManager.Instance.EncounterDeck) as EncounterCard;
            card.CardData.InstantiatedOnDemand = true;
        }

        float duration = a_skipAnimation ? 0.0f : 0.5f;
        Card.Deal(card, a_slot, duration);

        return card;
    }

    /// <summary>
    /// Slot whose encounter card is running. ActivateEncounterCard sets it, and it is cleared when
    /// that card completes or by Reset. FillLayout sets it to the entry on later levels.
    /// </summary>
    private MapLayoutSlot m_activeEncounterSlot = null;
    public MapLayoutSlot ActiveEncounterSlot { get { return m_activeEncounterSlot; } }


    /// <summary>
    /// Falls back to the layout's entry while nothing has been selected, and to null without a
    /// layout. Every assignment, null included, rebuilds selectables.
    /// </summary>
    public MapLayoutSlot LastSelectedSlot
    {
        get { return (m_lastSelectedSlot != null) ? m_lastSelectedSlot : (MapLayout != null ? MapLayout.Entry : null); }
        set { m_lastSelectedSlot = value; RefreshSelectables(); }
    }

    /// <summary>
    /// Starts a new engagement: clears the per-engagement cards and spices, then enters the engage
    /// chain with no previously active slot.
    /// </summary>
    public void EngageSlot(MapLayoutSlot a_slot)
    {
        m_engagedEncounterCards.Clear();
        m_engagedSpices.Clear();

        EngageSlot_Action(a_slot, null);
    }
    
    /// <summary>
    /// Spices handled during the current engagement. It is passed to both GetSpices and ApplySpices
    /// and kept across each re-entry of EngageSlot_Action until the next EngageSlot.
    /// </summary>
    List<Spice> m_engagedSpices = new List<Spice>();

    /// <summary>
    /// Re-entered until nothing is left to do. Trace, spices aside: selecting B from A runs this
    /// with (B, null); the counter is away from B, so TravelTo runs and OnEngageComplete(true, B,
    /// null) re-enters. At B, B's top card is activated; completion passes (true, null, B),
    /// OnEngageComplete takes the counter's slot B, and this runs with (B, B). The card is now
    /// engaged, so unless cards are queued, Focus returns control.
    /// </summary>
    private void EngageSlot_Action(MapLayoutSlot a_slot, MapLayoutSlot a_lastActiveEncounterSlot)
    {
        m_movingToSlot = a_slot;
        MapLayoutSlot fromSlot = PlayerCounter.CurrentSlot;

        // When spices apply, their handling replaces the rest of this call. OnApplySpices resumes
        // through OnEngageComplete, while OnFailSpices only updates m_movingToSlot. fromSlot is
        // captured first so both callbacks can tell whether a spice moved the counter.
        List<Spice> spices = a_slot.GetSpices(m_engagedSpices);
        if (spices.Count > 0)
        {
            Action<bool> onSuccess = (c) => { OnApplySpices(fromSlot, c, a_lastActiveEncounterSlot); };
            Action onFail = () => { OnFailSpices(fromSlot); };

            a_slot.ApplySpices(spices, onSuccess, onFail, m_engagedSpices);
            return;
        }

        // PreviousSlot records where the player came from. That is the slot of an encounter that
        // just ran when it differs from this one, otherwise the old selection. Example: re-entry
        // with (B, B) while B is already selected leaves PreviousSlot unchanged.
        if ((a_lastActiveEncounterSlot != null) && (a_lastActiveEncounterSlot != a_slot))
        {
            PreviousSlot = a_lastActiveEncounterSlot;
        }
        else if (LastSelectedSlot != a_slot)
        {
            PreviousSlot = LastSelectedSlot;
        }

        LastSelectedSlot = a_slot;
        // True only for an unfinished slot with a top card not yet activated during this
        // engagement; once that card has run, the same slot yields false, which lets the chain
        // end.
        bool isActivatedEncounter = !a_slot.IsComplete && (a_slot.TopCard != null) && !m_engagedEncounterCards.Contains(a_slot.TopCard as EncounterCard);

        // Move to the slot.
        if (PlayerCounter.transform.position != a_slot.transform.position)
        {
            // Check if we should play a 'SelectEncounter' dialogue.
            if (isActivatedEncounter == true)
                Dealer.Instance.PlayAnimation(Dealer.Animation.SelectEncounter);

            // Arrival re-enters through OnEngageComplete with the same slot, which is then
            // expected to take the activation path below because the counter stands on it.
            PlayerCounter.TravelTo(a_slot, () => OnEngageComplete(true, a_slot, a_lastActiveEncounterSlot));
            return;
        }

        // Else, activate
        if ((isActivatedEncounter == true) && (a_lastActiveEncounterSlot == a_slot))
            Dealer.Instance.PlayAnimation(Dealer.Animation.SelectEncounter);

        // Reached when the counter already stands on the slot. The dialogue above plays only when
        // this slot's encounter just ran and a different, not yet engaged card is now on top.
        EncounterCard encounter = a_slot.TopCard as EncounterCard;
        EngageSlot_TryActivateEncounter(a_slot, encounter, isActivatedEncounter);
    }

    /// <summary>
    /// A spice may have moved the counter; if its slot changed since fromSlot was captured, that
    /// new slot becomes the move target.
    /// </summary>
    private void UpdateMovingToSlot(MapLayoutSlot a_fromSlot)
    {
        if (PlayerCounter.CurrentSlot != a_fromSlot)
            m_movingToSlot = PlayerCounter.CurrentSlot;
    }

    /// <summary>
    /// Continues from the slot the counter ended on, with a_contine deciding between re-entering
    /// the chain and handing control back.
    /// </summary>
    private void OnApplySpices(MapLayoutSlot a_fromSlot, bool a_contine, MapLayoutSlot a_lastActivatedEncounterSlot)
    {
        UpdateMovingToSlot(a_fromSlot);
        OnEngageComplete(a_contine, m_movingToSlot, a_lastActivatedEncounterSlot);
    }

    private void OnFailSpices(MapLayoutSlot a_fromSlot)
    {
        UpdateMovingToSlot(a_fromSlot);
    }

    /// <summary>
    /// Starvation is checked before any activation; if TryEndRun ends the run, the group is
    /// unlocked through the given callback and nothing else happens. Otherwise the slot's own card
    /// runs first, then queued encounter cards one per pass. Only when neither is left does Focus
    /// return control.
    /// </summary>
    private void EngageSlot_TryActivateEncounter(MapLayoutSlot a_slot, EncounterCard a_card, bool a_activate)
    {
        if (Player.Instance.TryEndRun(PlayerDeathType.Starvation, () => UISelection.UnlockGroup(SelectableGroup)))
            return;

        if (a_activate)
        {
            RecordEncounterCardEngage(a_card);
            ActivateEncounterCard(a_slot, a_card, OnEngageComplete);
        }
        // Check for delayed cards.
        else if (Encounter.QueuedEncounterCards.Count > 0)
        {
            // Dequeued cards run against the same slot and report back through OnEngageComplete,
            // so several queued cards drain over successive passes.
            EncounterCard nextEncounter = Encounter.QueuedEncounterCards.Dequeue();
            RecordEncounterCardEngage(nextEncounter);
            ActivateEncounterCard(a_slot, nextEncounter, OnEngageComplete);
        }
        // Else, allow the player to select another location.
        else
        {
            Focus();
        }
    }

    /// <summary>
    /// m_activeEncounterSlot is read when the completion callback fires, not when it is created, so
    /// the callback passes whatever the field holds at that moment. A null slot is accepted, as
    /// OpenCampfire shows.
    /// </summary>
    private void ActivateEncounterCard(MapLayoutSlot a_slot, EncounterCard a_card, Action<bool, MapLayoutSlot, MapLayoutSlot> a_callback)
    {
        a_card.PopHighlight(false);
        m_activeEncounterSlot = a_slot;
        Card.Activate(a_card, CardManager.Instance, (c) => OnActiveEncounterCardComplete(c, m_activeEncounterSlot, a_callback));
    }

    /// <summary>
    /// The slot argument is already captured, so clearing the field does not lose it. A wound death
    /// ends the chain and unfocuses the map. Otherwise two events fire in sequence, each continuing
    /// in the next method through its completion callback.
    /// </summary>
    private void OnActiveEncounterCardComplete(Card a_card, MapLayoutSlot a_lastActivatedEncounterSlot, Action<bool, MapLayoutSlot, MapLayoutSlot> a_callback)
    {
        // Reset / Refresh
        m_activeEncounterSlot = null;

        // Check for healing / instinct card...
        if (Player.Instance.TryEndRun(PlayerDeathType.Wounds, EngageSlot_Death))
            return;

        EventManager.Trigger<CardEventPostEncounterPreMap>(NodeCanvas.Framework.Agent.Make(a_card), (_) => OnActiveEncounterCardComplete_ChallengePostEncounterPreMap(a_card, a_lastActivatedEncounterSlot, a_callback));
    }

    private void OnActiveEncounterCardComplete_ChallengePostEncounterPreMap(Card a_card, MapLayoutSlot a_lastActivatedEncounterSlot, Action<bool, MapLayoutSlot, MapLayoutSlot> a_callback)
    {
        // Refresh
        EventManager.Trigger<SimpleEventChallengePostEncounterPreMap>(NodeCanvas.Framework.Agent.Make(a_card), (_) => OnActiveEncounterCardComplete_End(a_lastActivatedEncounterSlot, a_callback));

    }

    /// <summary>
    /// Refreshes slots before the callback; passing null as the slot makes OnEngageComplete
    /// continue from the counter's current slot.
    /// </summary>
    private void OnActiveEncounterCardComplete_End(MapLayoutSlot a_lastActivatedEncounterSlot, Action<bool, MapLayoutSlot, MapLayoutSlot> a_callback)
    {
        UpdateSlots();

        a_callback(true, null, a_lastActivatedEncounterSlot);
    }

    /// <summary>
    /// On continue, a null slot means the counter's current slot. On stop, the anecdote voice line
    /// may play before focus returns.
    /// </summary>
    private void OnEngageComplete(bool a_continue, MapLayoutSlot a_slot, MapLayoutSlot a_lastActivatedEncounterSlot)
    {
        if (a_continue == true)
        {
            MapLayoutSlot slot = a_slot ?? PlayerCounter.CurrentSlot;
            EngageSlot_Action(slot, a_lastActivatedEncounterSlot);
        }
        else
        {
            TryPostAnecdoteVoiceTrigger();
            Focus();
        }
    }

    /// <summary>
    /// Called when a wound death ends the run; selection is unlocked and then blocked, so the map
    /// takes no further input.
    /// </summary>
    private void EngageSlot_Death()
    {
        Unfocus();
    }

    /// <summary>
    /// Public so other code can mark a card as engaged, which makes a later pass of the chain skip
    /// it.
    /// </summary>
    public void RecordEncounterCardEngage( EncounterCard a_encounterCard )
    {
        if (m_engagedEncounterCards.Contains(a_encounterCard) == false)
            m_engagedEncounterCards.Add(a_encounterCard);
    }


    bool anecdotePlayed = false;
    public bool AnecdotePlayed { get { return anecdotePlayed; } set { anecdotePlayed = value; } }

    /// <summary>
    /// Plays at most once until AnecdotePlayed is reset. Example: if the dungeon size reports level
    /// 1 and 3 moves, it fires at the end of an engagement on level index 1 or later once the
    /// counter's level move count is at least 3.
    /// </summary>
    private void TryPostAnecdoteVoiceTrigger()
    {
        if (anecdotePlayed == true)
            return;

        Dungeon dungeon = Challenge.Instance.Dungeon;
        int anecdoteLevel;
        int anecdoteSlotMove;
        dungeon.Size.GetAnecdoteLocation(dungeon, out anecdoteLevel, out anecdoteSlotMove);

        if (dungeon.LevelIndex >= anecdoteLevel && m_playerCounter.LevelMoveCounter >= anecdoteSlotMove)
        {
            anecdotePlayed = true;
            Voice.Instance.PostTrigger(Voice.Trigger.Anecdote);
        }
    }

    /// <summary>
    /// Refreshes slots and the default selection, saves progress and checks cards, then blocks
    /// selection until the map-focus event completes. FocusComplete then unlocks, sets and locks
    /// the group.
    /// </summary>
    public void Focus()
    {
        UpdateSlots();

        ProfileManager.Instance.SaveProgress();
        Card.AssertCards();

        UISelection.BlockSelection(SelectableGroup);
        Fentera.EventManager.Trigger<Fentera.SimpleEventOnMapFocus>((_) => FocusComplete());
    }

    private void FocusComplete()
    {
        UISelection.UnlockGroup(SelectableGroup);
        UISelection.TrySetGroup(SelectableGroup, false);
        UISelection.LockGroup(SelectableGroup);
    }

    /// <summary>
    /// Used before an engagement and on death, so slots take no input while the chain runs.
    /// </summary>
    private void Unfocus()
    {
        UISelection.UnlockGroup(SelectableGroup);
        UISelection.BlockSelection(SelectableGroup);
    }

    /// <summary>
    /// Does nothing without a layout, for example after DiscardMapLayout_Destroy.
    /// </summary>
    private void UpdateSlots()
    {
        if (m_mapLayout != null)
        {
            foreach (MapLayoutSlot slot in m_mapLayout.Slots)
            {
                slot.UpdateSlot();
            }

            UpdateInitialSelection();
        }
    }

    /// <summary>
    /// Picks the movable slot whose direction from the counter gives the smallest QuickAngle
    /// against Facing times Vector3.right. The comparison is strict, so ties keep the earlier slot.
    /// With no movable slot the default falls back to LastSelectedSlot.
    /// </summary>
    private void UpdateInitialSelection()
    {
        List<MapLayoutSlot> moveableSlots = new List<MapLayoutSlot>();
        foreach (MapLayoutSlot slot in m_mapLayout.Slots)
        {
            if (slot.CanMoveTo)
                moveableSlots.Add(slot);
        }

        MapLayoutSlot bestSlot = null;
        float angle = float.MaxValue;
        for (int i = 0; i < moveableSlots.Count; ++i)
        {
            MapLayoutSlot moveableSlot = moveableSlots[i];
            Transform fromTransform = PlayerCounter.transform;
            Vector3 toDirection = (moveableSlot.transform.position - fromTransform.position).normalized;
            float compare = MathUtils.QuickAngle(PlayerCounter.Facing * Vector3.right, toDirection);

            if (bestSlot == null || compare < angle)
            {
                bestSlot = moveableSlot;
                angle = compare;
            }
        }

        if (bestSlot != null)
        {
            m_selectableGroup.DefaultSelectable = bestSlot.Selectable;
        }
        else
        {
            m_selectableGroup.DefaultSelectable = LastSelectedSlot.Selectable;
        }
    }

    // --------------------------------------------------------------------

    public EncounterCard GetEncounterCardForSlot(MapLayoutSlot a_slot)
    {
        // A slot with its own encounter prefab always gets a fresh instance of it; otherwise a
        // card that passes IsCardValid is taken from the encounter deck. Either way the card is
        // dealt back to the encounter deck if it sits elsewhere and is reset before being
        // returned.
        EncounterCard card = null;

        if (a_slot.EncounterCardPrefab != null)
        {
            card = Card.Create(a_slot.EncounterCardPrefab, DeckManager.Instance.EncounterDeck) as EncounterCard;
        }
        else
        {
            card = CardContainer.GetCard(DeckManager.Instance.EncounterDeck, c => IsCardValid(c, a_slot), true, true, false).Card as EncounterCard;
        }

        if (card.Container != DeckManager.Instance.EncounterDeck)
            Card.Deal(card, DeckManager.Instance.EncounterDeck);

        card.ResetState();
        return card;
    }

    /// <summary>
    /// Matches GetEncounterCardForSlot for slots with a fixed prefab. Otherwise it instantiates a
    /// random entry of a_cards, flags it InstantiatedOnDemand and skips ResetState.
    /// </summary>
    public EncounterCard GetFillCardForSlot(List<EncounterCard> a_cards, MapLayoutSlot a_slot)
    {
        EncounterCard card = null;

        if (a_slot.EncounterCardPrefab != null)
        {
            card = Card.Create(a_slot.EncounterCardPrefab, DeckManager.Instance.EncounterDeck) as EncounterCard;
            if (card.Container != DeckManager.Instance.EncounterDeck)
                Card.Deal(card, DeckManager.Instance.EncounterDeck);

            card.ResetState();
            return card;
        }

        card = Card.Create(a_cards[UnityEngine.Random.Range(0, a_cards.Count)], DeckManager.Instance.EncounterDeck) as EncounterCard;
        card.CardData.InstantiatedOnDemand = true;
        return card;
    }

    /// <summary>
    /// Only EncounterCards pass, and a slot allowing Unmarked also rejects any card with a mark.
    /// Example: a dealer-marked card is rejected for a slot with the Unmarked flag and accepted for
    /// one without it.
    /// </summary>
    private bool IsCardValid(Card a_card, MapLayoutSlot a_slot)
    {
        EncounterCard encounterCard = a_card as EncounterCard;
        if (encounterCard != null)
        {
            if ((a_slot.AllowedCategories & MapLayoutSlot.Category.Unmarked) != 0 && encounterCard.Mark != null)
                return false;

            return true;
        }

        return false;
    }

    // --------------------------------------------------------------------------------

    private void OnSlotHovered(UISelectable a_selectable, bool a_hovered)
    {
        // Any hover change refreshes every slot, not only the hovered one.
        foreach (MapLayoutSlot slot in m_mapLayout.Slots)
        {
            slot.UpdateSlot();
        }
    }

    /// <summary>
    /// Re-selecting the current slot does nothing. Otherwise input is blocked before the engage
    /// chain starts, and Focus restores it at the end.
    /// </summary>
    private void OnSlotSelected(UISelectable a_selectable)
    {
        MapLayoutSlot slot = a_selectable.GetComponent<MapLayoutSlot>();
        if (slot == LastSelectedSlot)
            return;

        Unfocus();
        EngageSlot(slot);
    }

    // --------------------------------------------------------------------------------

    public void DiscardMapLayout(MapDiscard.DiscardData a_discardData, Action a_callback)
    {
        // Hands MapDiscard a shuffled copy of the slots, so the discard order is random while
        // MapLayout.Slots keeps its order; the layout is destroyed only from the completion
        // callback.
        CardTable.Instance.Prop.TriggerEffect("discard_map_start");

        List<MapLayoutSlot> sortedSlots = new List<MapLayoutSlot>(MapLayout.Slots);
        sortedSlots.Shuffle();

        m_mapDiscard.Execute(sortedSlots, a_discardData, () => DiscardMapLayout_Destroy(a_callback));
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, but m_mapLayout is nulled at once, so
    /// MapLayout and UpdateSlots treat the map as gone immediately.
    /// </summary>
    private void DiscardMapLayout_Destroy(Action a_callback)
    {
        CardTable.Instance.Prop.TriggerEffect("discard_map_stop");

        Destroy(m_mapLayout.gameObject);
        m_mapLayout = null;

        if (a_callback != null)
            a_callback();
    }

    // --------------------------------------------------------------------------------

    private void OnPlayerCounterMoved()
    {
        // Runs on every finished counter move through OnMoveComplete.
        UpdateSlots();
    }

    public void AddTamperCardPrefab(Card a_card)
    {
        m_tamperCardPrefabs.Add(a_card);
    }

    // --------------------------------------------------------------------

    private void OnFocus(UISelectableGroup a_group, bool a_focus)
    {
        // On focus, F3 opens the map view. When the challenge has a campfire card, F2 opens it,
        // using the challenge's label and string library if that label has a key and the map's
        // default text otherwise. Top cards of selectable slots get a Ghost highlight. On losing
        // focus every top card pops a highlight and both buttons are cleared.
        if (a_focus)
        {
            NavBarButton.Data buttonData = new NavBarButton.Data();

            buttonData.Action = (s) => { View(); };
            buttonData.Text = m_mapButtonText;
            UI2D.Instance.PrimaryNavBar.SetF3Button(buttonData);

            IStringLibraryReader campfireStr = m_campfireText;
            StringLibrary campfireStrLib = UIManager.StringLibrary;
            Challenge challenge = Challenge.Instance;
            if (challenge != null && challenge.CampfireCard != null)
            {
                if (challenge.CampfireLabel != null && challenge.CampfireLabel.HasKey)
                {
                    campfireStr = challenge.CampfireLabel;
                    campfireStrLib = challenge.StringLibrary;
                }

                buttonData = new NavBarButton.Data();
                buttonData.Action = (s) => { OpenCampfire(); };
                buttonData.Text = campfireStr;
                buttonData.StringLibrary = campfireStrLib;
                buttonData.Element = NavBarControl.NavElementTag.navbar_campfire;
                UI2D.Instance.PrimaryNavBar.SetF2Button(buttonData);
            }


            for (int i = 0; i < MapLayout.Slots.Count; ++i)
            {
                MapLayoutSlot slot = MapLayout.Slots[i];
                Card card = slot.TopCard as Card;
                if (card != null && slot.Selectable.IsSelectable)
                {
                    slot.TopCard.PushHighlight(Card.HighlightType.Ghost);
                }
            }
        }
        else
        {
            for (int i = 0; i < MapLayout.Slots.Count; ++i)
            {
                Card card = MapLayout.Slots[i].TopCard;
                if (card != null)
                    card.PopHighlight(false);
            }

            UI2D.Instance.PrimaryNavBar.ClearF2Button();
            UI2D.Instance.PrimaryNavBar.ClearF3Button();
        }
    }

    /// <summary>
    /// Blocks map selection, pushes the map view menu, switches F3 to the back action and adds the
    /// reveal camera; ReturnFromView undoes these and refocuses.
    /// </summary>
    public void View()
    {
        UISelection.BlockSelection(SelectableGroup);
        MenuManager.Instance.Push(MenuManager.Instance.MapViewMenu);

        NavBarButton.Data data = new NavBarButton.Data();
        data.Action = (s) => { ReturnFromView(); };
        data.Text = m_mapButtonBackText;
        UI2D.Instance.PrimaryNavBar.SetF3Button(data);

        CardCamera.Instance.Add(CardCamera.Instance.RevealCamera);
    }

    public void ReturnFromView()
    {
        MenuManager.Instance.Pop(MenuManager.Instance.MapViewMenu.Priority);
        CardCamera.Instance.Remove(CardCamera.Instance.RevealCamera, 0.0f);
        Focus();
    }

    /// <summary>
    /// The campfire card runs through the same activation path with no slot; its callback ignores
    /// the engage arguments and just refocuses.
    /// </summary>
    private void OpenCampfire()
    {
        UISelection.BlockSelection(SelectableGroup);
        ActivateEncounterCard(null, Challenge.Instance.CampfireCard, (c, s, s2) => { Focus(); });
    }

    /// <summary>
    /// Faces the counter along the start marker's right axis and moves it back to the start
    /// position, passing a_callback on to MoveTo.
    /// </summary>
    public void ReturnPlayerCounter(Action a_callback)
    {
        PlayerCounter.Face(m_playerCounterStartPos.right);
        PlayerCounter.MoveTo(m_playerCounterStartPos.position, a_callback);
    }

    /// <summary>
    /// Reads MapLayout.transform, so it needs a current layout; CreateLayout calls it once the
    /// slots exist.
    /// </summary>
    public void RefreshPathfinderNodes()
    {
        m_pathfinder.FindNodes(MapLayout.transform);
        RefreshSelectables();
    }

    /// <summary>
    /// A path to a slot that is not among the layout's actionable slots is marked unsuccessful even
    /// when the pathfinder found a route, so Successful covers both reachability and whether the
    /// target may be used.
    /// </summary>
    public SimplePath FindPath(SimplePathNode a_origin, SimplePathNode a_target)
    {
        // Get the path if possible...
        SimplePath path = m_pathfinder.FindPath(a_origin, a_target);

        // Is this a valid target?
        MapLayoutSlot mapLayoutSlot = a_target.GetComponent<MapLayoutSlot>();
        if (MapLayout.ActionableSlots.Contains(mapLayoutSlot) == false)
            path.Successful = false;

        return path;
    }
}
