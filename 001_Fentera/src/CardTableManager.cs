/*
 * Runs the start of a dungeon run on the card table. It builds the starting deck from dungeon,
 * challenge and dealer cards, distributes the cards into per-type decks, and sets up the loadout,
 * equipment, companion and stat hands. It then shows the challenge card, moves the player to the
 * start and begins the level. StartNewDungeon plays the animated deal through the particle card
 * controller and the deck tamperer; StartNewDungeonQuick deals without animation and then runs
 * CompleteQuickDungeon; SilentDungeonSetup deals without animation with the decks hidden and
 * leaves CompleteSilentDungeon to finish later. All three share StartNewDungeonCommon, and their
 * steps are coroutines that often wait frame by frame on voice clips, batch deals or menu changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fentera.Data;
using Fentera.Particles.Forces;
using UnityEngine;

public class CardTableManager : MonoBehaviour
{
    #region Delegates
    public delegate void CardTableDelegate();
    #endregion

    #region Editor exposed properties
    [SerializeField]
    private Map m_map;

    [SerializeField]
    private EncounterPanel m_encounterPanel;

    [SerializeField]
    private SoundSet m_firstRunMapMusic;

    [SerializeField]
    private SoundSet m_mapMusic;

    [SerializeField]
    private SoundSet m_deckChangesSoundSet;

    [SerializeField]
    private SoundSet m_dealSoundSet;

    [SerializeField]
    private CustomisationHelper m_customisationHelper;

    [SerializeField]
    private FlightPath m_encounterInterruptFlightPath;

    [SerializeField]
    private DealSequenceCardContainerController m_cardController;

    /// <summary>
    /// Each entry tweens one property of the card controller's orbit force from its start value to
    /// its end value over its duration. All of them start together when the animated deal begins.
    /// </summary>
    [SerializeField]
    private CardParticleOrbitForce.OrbitPropertyTween[] m_orbitProperties;
    #endregion

    #region Instance data
    private static CardTableManager m_instance;

    /// <summary>
    /// Taken from this GameObject in Awake; the animated deal later calls Tamper on it after dealer
    /// cards have been queued.
    /// </summary>
    private DeckTamperer m_deckTamperer;
    #endregion

    #region Properties
    public static CardTableManager Instance
    {
        get { return m_instance; }
    }

    public EncounterPanel EncounterPanel
    {
        get { return m_encounterPanel; }
    }

    public CardTableDelegate OnReturnToMap { get; set; }

    public SoundSet MapMusic
    {
        get { return m_mapMusic; }
    }

    public DeckTamperer DeckTamperer
    {
        get { return m_deckTamperer; }
    }

    public FlightPath EncounterInterruptFlightPath
    {
        get { return m_encounterInterruptFlightPath; }
    }
    #endregion

    #region Unity Methods
    void Awake()
    {
        m_instance = this;
        m_deckTamperer = GetComponent<DeckTamperer>();
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
    #endregion

    #region Public methods
    /// <summary>
    /// With a handler assigned, only the handler runs. Otherwise the map is focused, but only when
    /// it has a layout, so with neither the call does nothing.
    /// </summary>
    public void ReturnToMap()
    {
        if (OnReturnToMap != null)
        {
            OnReturnToMap();
        }
        else if (m_map.MapLayout != null)
        {
            m_map.Focus();
        }
    }

    /// <summary>
    /// Leaves the dungeon built and dealt but with decks and spreads hidden and the level not
    /// started. CompleteSilentDungeon must run afterwards to reset the map, show the decks, and run
    /// the challenge display and level start.
    /// </summary>
    public IEnumerator SilentDungeonSetup(ITransition a_transition)
    {
        yield return StartCoroutine(StartNewDungeonCommon(a_transition, false));
        yield return StartCoroutine(SilentDealDungeon(a_transition));
        DeckManager.Instance.HideDecksAndSpreads(true);
    }

    //Uses queries to insert cards without animation
    private IEnumerator SilentDealDungeon(ITransition a_transition)
    {
        // Same steps as QuickDealDungeon, except that the music is left unchanged and the player
        // hand is not shown.
        var challenge = Challenge.Instance;
        var dungeon = challenge.Dungeon;
        var deckManager = DeckManager.Instance;

        //Do the deck change steps without animation
        DistributeStartingDeckQuick(a_transition);
        // Started without waiting, so the map layout keeps building alongside the rest of this
        // coroutine and may not be finished when it ends.
        StartCoroutine(Map.Instance.CreateNextMapLayout(dungeon, true));
        var loadoutData = challenge.PlayerDeckData.LoadoutCardData;
        for (var i = 0; i < loadoutData.Count; i++)
        {
            Card.Create(loadoutData[i], deckManager.StartingDeck, true);
        }
        yield return StartCoroutine(challenge.InitDefaultEquipment(GameState_Map.FirstChallengeRun));
        // Walks the starting deck from the end, so every card is still visited if LoadoutActivate
        // takes a card out of the deck.
        for (var i = deckManager.StartingDeck.Cards.Count - 1; i >= 0; --i)
        {
            var card = deckManager.StartingDeck.Cards[i];
            card.LoadoutActivate();
        }

        // Passing true equips any missing default gear with a deal duration of zero.
        CheckAndCreateDefaultEquipment(Player.Instance.InventoryData, Equipment.EquipmentType.Weapon, true);
        CheckAndCreateDefaultEquipment(Player.Instance.InventoryData, Equipment.EquipmentType.Shield, true);
        CheckAndCreateDefaultEquipment(Player.Instance.InventoryData, Equipment.EquipmentType.Armour, true);
        CheckAndCreateDefaultEquipment(Player.Instance.InventoryData, Equipment.EquipmentType.Helm, true);

        deckManager.StatHand.Init();
        deckManager.PlayerCompanionHand.Init();
    }

    public void CompleteSilentDungeon()
    {
        Map.Instance.Reset();
        DeckManager.Instance.HideDecksAndSpreads(false);
        var challenge = Challenge.Instance;
        var dungeon = challenge.Dungeon;
        // The completion coroutine is started here, not returned, so the caller cannot wait for
        // the level to begin.
        StartCoroutine(CompleteQuickDungeon(challenge, dungeon));
    }

    public void StartNewDungeonQuick(ITransition a_transition)
    {
        StartCoroutine(DoStartNewDungeonQuick(a_transition));
    }

    //Uses queries to insert cards without animation
    private IEnumerator DoStartNewDungeonQuick(ITransition a_transition)
    {
        // After the shared setup, QuickDealDungeon and CompleteQuickDungeon are both started
        // without waiting on each other. Each runs until its first yield, in that order, and from
        // then on they advance side by side each frame.
        var challenge = Challenge.Instance;
        var dungeon = challenge.Dungeon;

        yield return StartCoroutine(StartNewDungeonCommon(a_transition, false));

        //Do the deck change steps without animation
        StartCoroutine(QuickDealDungeon(a_transition));

        StartCoroutine(CompleteQuickDungeon(challenge, dungeon));
    }

    /// <summary>
    /// On the first challenge run only, plays the intro. It waits for voice clips to end, posts the
    /// intro trigger, runs the gender choice and rebuilds the menu stack with the map menu. It then
    /// switches to the first-run music, posts the second intro, pauses one second and posts the
    /// deal line. Every run then shows and deals the challenge card, clears the first-run flag,
    /// moves the player to the start, sets up scoring and begins the level.
    /// </summary>
    private IEnumerator CompleteQuickDungeon(Challenge a_challenge, Dungeon a_dungeon)
    {
        if (GameState_Map.FirstChallengeRun)
        {
            //Wait for player's loadout assessment
            while (Voice.Instance.CurrentClip != null)
            {
                // Each voice wait polls once per frame until no clip is playing.
                yield return null;
            }

            var skipIntro = false;
            if (!skipIntro)
            {
                //Player intro?
                Voice.Instance.PostTrigger(Voice.Trigger.Intro);
            }
            yield return StartCoroutine(m_customisationHelper.InitialGenderChoice());

            while (!MenuManager.Instance.PopAll())
            {
                // PopAll and Push are each retried every frame until they report success.
                yield return null;
            }
            while (!MenuManager.Instance.Push(MenuManager.Instance.MapMenu))
            {
                yield return null;
            }

            //Wait for player's first map focus
            while (Voice.Instance.CurrentClip != null)
            {
                yield return null;
            }

            MusicManager.Instance.Replace(m_firstRunMapMusic);
            if (!skipIntro)
            {
                //Second part of player's intro
                Voice.Instance.PostTrigger(Voice.Trigger.Intro);
            }

            //Wait for player's intro
            while (Voice.Instance.CurrentClip != null)
            {
                yield return null;
            }

            yield return new WaitForSeconds(1f);

            Voice.Instance.PostTrigger(Voice.Trigger.ChallengeDeal);
        }

        // The named effect is passed only on the first run; the empty string used on later runs
        // makes ShowChallengeCard trigger no effect.
        yield return StartCoroutine(ShowChallengeCard(a_challenge, true, !GameState_Map.FirstChallengeRun ? string.Empty : "deal_display_challenge_fool"));
        Card.Deal(a_challenge.Card, DeckManager.Instance.PlayerChallengeHand);

        if (GameState_Map.FirstChallengeRun)
        {
            DeckManager.Instance.ShowPlayerHand(false, false);
        }

        // Cleared only after the challenge card is shown, so ShowChallengeCard still takes its
        // first-run branches: it waits on the voice and skips the dealer's token animation.
        GameState_Map.FirstChallengeRun = false;

        yield return StartCoroutine(Map.Instance.MovePlayerToStart(false));
        InitScores();

        //Start the challenge
        a_dungeon.BeginLevel();
    }

    // Shuffle the last deck into the Dealer's deck signaling a new challenge starts.
    public IEnumerator StartNewDungeon(ITransition a_transition)
    {
        // Animated path: every step is awaited in order, so the level begins only after the deal,
        // the challenge card display and the move to start have all finished.
        var challenge = Challenge.Instance;
        var dungeon = challenge.Dungeon;
        yield return StartCoroutine(StartNewDungeonCommon(a_transition, true));
        yield return StartCoroutine(AnimatedDealDungeon(a_transition));
        yield return StartCoroutine(Map.Instance.MovePlayerToStart(false));
        InitScores();

        //Start the challenge
        dungeon.BeginLevel();
    }

    private void InitScores()
    {
        // Scores are set up only for scored challenges, using the challenge card and the player's
        // companion card.
        if (Challenge.Instance.IsScored)
        {
            Player.Instance.InitScore(Challenge.Instance.ChallengeCard, Player.Instance.CompanionCard);
        }
    }

    // Common Dungeon setup
    // Shuffle deck, reset data, etc.
    private IEnumerator StartNewDungeonCommon(ITransition a_transition, bool a_animatedDeal)
    {
        // a_animatedDeal decides where new cards go. When false, dungeon, campfire and
        // challenge-deck cards all go into the starting deck to be distributed later. When true,
        // no dungeon cards are created here: the campfire card goes to the campfire deck,
        // challenge-deck cards go straight to their type deck, and dealer cards are queued for the
        // tamperer. Both modes then add the first level, reset encounters and the intro flag, and
        // reset the map.
        var challenge = Challenge.Instance;
        var dungeon = challenge.Dungeon;
        var deckManager = DeckManager.Instance;

        // Yields one frame after every tenth card created. The count runs across both loops, so 7
        // dungeon cards and 5 challenge cards give a single yield, after the third challenge card.
        var cardsPerFrame = 10;
        var totalCards = 0;

        // The starting deck is cleared before any card is created, so cards from an earlier run
        // are not carried into this one.
        deckManager.StartingDeck.Clear();

        // Create the special campfire card.
        if (challenge.CampfireCardPrefab != null)
        {
            challenge.CreateCampfireCard(!a_animatedDeal ? deckManager.StartingDeck : deckManager.CampfireDeck);
        }

        if (!a_animatedDeal)
        {
            // move cards from dealer's deck to players hand
            var dungeonCards = dungeon.CreateStartingDeckData(Player.Instance.DeckCardSet);
            foreach (var cardData in dungeonCards)
            {
                Card.Create(cardData, deckManager.StartingDeck, true);
                ++totalCards;
                if (totalCards % cardsPerFrame == 0)
                {
                    yield return null;
                }
            }
        }

        // Create cards from the challenge card and its attached decks.
        foreach (var deck in challenge.Decks)
        {
            foreach (var card in deck.Cards)
            {
                // Each challenge-deck card is copied through Save and given a new GUID instance
                // id, so the created card does not share an instance id with its source.
                var challengeCardData = card.Save();
                var targetContainer = !a_animatedDeal ? deckManager.StartingDeck : GetTargetDeck(card);
                challengeCardData.InstanceId = System.Guid.NewGuid().ToString();
                var newCard = Card.Create(challengeCardData, targetContainer, true);

                // Applies the card set's sort config and, if the challenge gives the source card
                // the dealer's mark, marks the copy too.
                ModifyChallengeDeckCard(newCard, deck, challenge.HasDealersMark(card));

                ++totalCards;
                if (totalCards % cardsPerFrame == 0)
                {
                    yield return null;
                }
            }
        }

        // Create the challenge's dealer cards in the deck changes deck.
        if (a_animatedDeal)
        {
            var dealerCards = new List<Card>();
            foreach (var card in challenge.DealerCards)
            {
                // Dealer cards are created in the deck changes deck and given the dealer mark
                // before they are queued.
                var dealerCard = Card.Create(card, DeckTamperer.DeckChangesDeck, true);
                dealerCard.SetMark(CardManager.Instance.DealerCardMark);
                dealerCards.Add(dealerCard);
            }

            if (dealerCards.Count > 0)
            {
                // The batch is only queued here; AnimatedDealDungeon later calls Tamper on the
                // same tamperer, with every dealer card targeting the deal sequence container.
                var tamper = new DeckTamperer.TamperData()
                {
                    Cards = dealerCards,
                    GetTargetContainer = c => DeckManager.Instance.DealSequenceController.Container,
                    Transition = a_transition,
                    Temporary = !a_animatedDeal,
                };

                if (a_animatedDeal)
                {
                    // Animated deals skip arranging and use a display acceleration of 0.75.
                    tamper.Arrange = false;
                    tamper.TamperDisplayAcceleration = 0.75f;
                }

                DeckTamperer.EnqueueTamperData(tamper);
            }
        }

        // Add the first level.
        var mapLayoutBuildData = dungeon.GetNextMapLayout();
        // The first level's layout data is added before the map is reset at the end of setup.
        dungeon.AddNewDungeonLevel(mapLayoutBuildData);

        GlobalBlackboardManager.Instance.ResetEncounters();

        // Reset the player's intro voice over
        var keyData = ProfileManager.Instance.Profile.KeyData;
        // Set back to 0 for every new dungeon.
        keyData.SetInt("COMPANION_INTRO_PLAYED", 0);

        Map.Instance.Reset();
    }

    //Does the deal, with extra bells and whistles and things
    private IEnumerator AnimatedDealDungeon(ITransition a_transition)
    {
        // Full sequence: rule-change voice and music, the particle card controller with its orbit
        // tweens, and a batch deal of the challenge card and all deck-builder cards into the
        // controller. Then come dealer-card tampering, landing the cards in their decks, sorting,
        // showing and dealing the challenge card, building the map and equipping default gear. It
        // ends by showing the player hand and restoring the starting deck's transform.
        Dealer.Instance.PlayAnimation(Dealer.Animation.DealStart);

        var challenge = Challenge.Instance;
        var dungeon = challenge.Dungeon;
        var deckManager = DeckManager.Instance;

        //Store transform of deck, we'll be animating it's parent, so need to restore it on cleanup
        var startingDeckTransform = deckManager.StartingDeck.transform;
        // Parent, local position, rotation and scale are all saved, so the four assignments at the
        // end can put the deck back exactly.
        var startingDeckParent = startingDeckTransform.parent;
        var startingDeckPosition = startingDeckTransform.localPosition;
        var startingDeckRotation = startingDeckTransform.localRotation;
        var startingDeckScale = startingDeckTransform.localScale;

        Voice.Instance.PostTrigger(Voice.Trigger.RuleChanges);
        MusicManager.Instance.Replace(m_deckChangesSoundSet);

        deckManager.StatHand.Init();

        m_cardController.CardParticleWorld.RespawnAllParticles();
        m_cardController.gameObject.SetActive(true);

        for (var i = 0; i < m_orbitProperties.Length; ++i)
        {
            var tween = m_orbitProperties[i];
            CardParticleOrbitForce.TweenProperty(m_cardController.OrbitForce, tween.Property, tween.StartValue, tween.EndValue, tween.Duration, tween.Ease);
        }

        // The orbit tweens are started first, so they run while the controller animates to its end
        // state.
        m_cardController.AnimateToEnd();

        var modes = DeckBuilder.Instance.AllModes;

        // Total across every mode deck; for example, modes holding 20 and 15 cards give 35. The
        // deal list below holds one more card: the challenge card, added first.
        m_cardController.TotalCards = modes.Sum(c => c.Deck.Container.Cards.Count);

        var cardsToDeal = new List<Card>();

        //Add player's challenge card!
        cardsToDeal.Add(challenge.Card);

        m_cardController.Container.TriggerEffect("deal_torus_start");
        m_cardController.Container.TriggerEffect("torus_start");

        foreach (var mode in modes)
        {
            var cards = mode.Deck.Container.Cards;
            for (var i = 0; i < cards.Count; ++i)
            {
                var card = cards[i];
                cardsToDeal.Add(card);
            }

            // For stockpile modes, each pool source card whose id is absent from the mode's source
            // list is created in the stockpile deck for its card type. Matching is a linear id
            // search for each card.
            if (mode.UseStockpile)
            {
                foreach (var card in mode.CardPoolSourceCards)
                {
                    if (
                        !mode.Source.Any(
                            c =>
                            {
                                return c.Id == card.CardData.Id;
                            }))
                    {
                        Card.Create(card, DeckManager.Instance.GetStockpileDeck(card.CardType));
                    }
                }
            }
        }

        // Deals cards from/through sequence container
        var batchDealData = new CardBatchDeal.Data()
        {
            Cards = cardsToDeal,
            ToContainer = m_cardController.Container,
            MaxTotalDuration = 1f,
            Arrange = false
        };

        // Deals the challenge card and every mode card into the sequence container within one
        // second at most, without arranging them.
        var batchDeal = Card.Deal(batchDealData);

        //Remove cards from decks we want to deal into the deck sequence
        foreach (var mode in modes)
        {
            mode.ClearCardsExcluding(cardsToDeal);
        }

        // Polls each frame until the batch deal reports done.
        while (!batchDeal.Done)
        {
            yield return null;
        }

        // From here the effects follow a fixed timeline. Loops are added and the deck builder is
        // hidden, then after two seconds the dealer cards are displayed and tampered. After one
        // more second, the cards land in their decks.
        m_cardController.AddLoops();
        DeckBuilder.Instance.gameObject.SetActive(false);

        m_cardController.Container.TriggerEffect("deal_torus_stop");

        yield return new WaitForSeconds(2f);

        m_cardController.Container.TriggerEffect("deal_dealer_cards_display");
        yield return m_deckTamperer.Tamper(true, DeckTamperer.TamperType.FirstDealSequence);
        m_cardController.Container.TriggerEffect("deal_dealer_cards_enter");

        yield return new WaitForSeconds(1f);

        m_cardController.Container.TriggerEffect("torus_stop");
        m_cardController.Container.TriggerEffect("deal_land_cards_start");

        yield return StartCoroutine(CardParticlesToDecks());

        m_cardController.Container.TriggerEffect("deal_land_cards_stop");

        // Sorted once every particle card has landed.
        SortDecks();

        m_cardController.Container.TriggerEffect("deal_display_challenge");

        yield return StartCoroutine(ShowChallengeCard(challenge, false, string.Empty));
        // Moves the challenge card to the challenge hand over one second, and the challenge map is
        // cleaned up in the callback.
        Card.Deal(challenge.Card, DeckManager.Instance.PlayerChallengeHand, 1.0f, (c, cc) => ChallengeMap.Instance.Cleanup());

        MusicManager.Instance.Replace(m_mapMusic);

        // Dungeon map will be either built with existing layout or start building so we can continue building/adding the model
        yield return StartCoroutine(Map.Instance.CreateNextMapLayout(dungeon, false));

        // Add the challenge's default starting gear.
        yield return StartCoroutine(challenge.InitDefaultEquipment(GameState_Map.FirstChallengeRun));

        //Equip gear that player might not have set in dungeon creator
        CheckAndCreateDefaultEquipment(Player.Instance.InventoryData, Equipment.EquipmentType.Weapon);
        CheckAndCreateDefaultEquipment(Player.Instance.InventoryData, Equipment.EquipmentType.Shield);
        CheckAndCreateDefaultEquipment(Player.Instance.InventoryData, Equipment.EquipmentType.Armour);
        CheckAndCreateDefaultEquipment(Player.Instance.InventoryData, Equipment.EquipmentType.Helm);
        // The transition's Skip flag is passed straight to ShowPlayerHand.
        deckManager.ShowPlayerHand(a_transition.Skip);

        // Restores the transform saved at the start, after every await above has finished.
        startingDeckTransform.parent = startingDeckParent;
        startingDeckTransform.localPosition = startingDeckPosition;
        startingDeckTransform.localRotation = startingDeckRotation;
        startingDeckTransform.localScale = startingDeckScale;
    }

    //Puts particle cards into their decks
    private IEnumerator CardParticlesToDecks()
    {
        // Splits each controller card into one of three groups. A companion card initialises the
        // companion hand and leaves the controller. A card whose id matches any loadout entry is
        // activated, one per frame, and removed from the controller. The rest are dealt back to
        // front to their type decks within 2.5 seconds, each leaving the controller as it is
        // dealt.
        var challenge = Challenge.Instance;
        var cards = new List<Card>(m_cardController.Container.Cards);//Copy list so we can remove cards from the container as we distribute them
        var cardsToDeal = new List<Card>();
        var cardsToActivate = new List<Card>();
        var hasCompanionCard = false;
        foreach (var card in cards)
        {
            if (card is CompanionCard)
            {
                DeckManager.Instance.PlayerCompanionHand.Init(card as CompanionCard);
                m_cardController.RemoveCard(card);
                hasCompanionCard = true;
            }
            else if (challenge.PlayerDeckData.LoadoutCardData.FirstOrDefault(c => c.Id == card.CardData.Id) != null)
            {
                cardsToActivate.Add(card);
            }
            else
            {
                cardsToDeal.Add(card);
            }
        }

        // If we didn't get a companion card from special deal cards
        // then initialise with the default (null)
        if (!hasCompanionCard)
        {
            // Called with no argument when no companion card came through the deal.
            DeckManager.Instance.PlayerCompanionHand.Init();
        }

        for (var i = 0; i < cardsToActivate.Count; i++)
        {
            cardsToActivate[i].LoadoutActivate();
            m_cardController.RemoveCard(cardsToActivate[i]);
            yield return null;
        }

        var outDealData = new CardBatchDeal.Data()
        {
            Cards = cardsToDeal,
            GetContainer = GetTargetDeck,
            Direction = CardBatchDeal.Direction.BackToFront,
            MaxTotalDuration = 2.5f,
            AccelerationRate = 0.98f,
            OnDealAction = c => m_cardController.RemoveCard(c)
        };

        var outDeal = Card.Deal(outDealData);
        // If Card.Deal returns null, there is nothing to wait for and the loop is skipped.
        while (outDeal != null && !outDeal.Done)
        {
            yield return null;
        }

        var dealerCards = new List<Card>(challenge.DealerCards);
        if (dealerCards.Count > 0)
        {
            // Remove loadouts already added to player's dungeon deck
            for (var i = 0; i < cards.Count; ++i)
            {
                var card = cards[i];
                var dealerCard = dealerCards.FirstOrDefault(c => c.CardData.Id == card.CardData.Id);
                if (dealerCard != null)
                {
                    card.Container.RemoveCard(card, 0.0f);
                    Destroy(card.gameObject);
                    dealerCards.RemoveRef(dealerCard);
                }
            }
        }

        // The controller's card list is cleared and its object disabled.
        m_cardController.Cards.Clear();
        m_cardController.gameObject.SetActive(false);
    }

    private IEnumerator ShowChallengeCard(Challenge a_challenge, bool a_isQuick, string a_audioTrigger)
    {
        // Show the challenge card so the player sees the challenge to be defeated.
        var container = TokenManager.Instance.GetContainerForCard(a_challenge.Card);
        // Always deals the challenge card to its token container first, and always ends with a
        // one-second wait whichever branch runs.
        var challengeDeal = new Card.DealData()
        {
            Card = a_challenge.Card,
            ToContainer = container
        };

        Card.Deal(challengeDeal);

        if (!string.IsNullOrEmpty(a_audioTrigger))
        {
            a_challenge.Card.TriggerEffect(a_audioTrigger);
        }

        if (GameState_Map.FirstChallengeRun)
        {
            //Let the audio for the fool play
            while (Voice.Instance.CurrentClip != null)
            {
                yield return null;
            }
        }

        // Tokens are bet when the card can give tokens or the challenge has never been completed;
        // otherwise the dealer plays its end animation instead.
        if (a_challenge.Card.CanGiveTokens || a_challenge.Data.TimesCompleted == 0)
        {
            if (!GameState_Map.FirstChallengeRun)
            {
                Dealer.Instance.PlayAnimation(Dealer.Animation.DealDisplayToken);
            }

            yield return StartCoroutine(TokenManager.Instance.BetChallengeTokens(a_challenge));
        }
        else
        {
            Dealer.Instance.PlayAnimation(Dealer.Animation.DealEnd);
        }

        yield return new WaitForSeconds(1f);
    }

    //Performs the same cleanup the deal sequence does quickly without animations, used by designer
    private IEnumerator QuickDealDungeon(ITransition a_transition)
    {
        // Unlike SilentDealDungeon, this switches to the map music and shows the player hand at
        // the end.
        var challenge = Challenge.Instance;
        var dungeon = challenge.Dungeon;
        var deckManager = DeckManager.Instance;

        DistributeStartingDeckQuick(a_transition);

        MusicManager.Instance.Replace(m_mapMusic);
        StartCoroutine(Map.Instance.CreateNextMapLayout(dungeon, true));
        var loadoutData = challenge.PlayerDeckData.LoadoutCardData;
        for (var i = 0; i < loadoutData.Count; i++)
        {
            Card.Create(loadoutData[i], deckManager.StartingDeck, true);
        }
        yield return StartCoroutine(challenge.InitDefaultEquipment(GameState_Map.FirstChallengeRun));
        for (var i = deckManager.StartingDeck.Cards.Count - 1; i >= 0; --i)
        {
            var card = deckManager.StartingDeck.Cards[i];
            card.LoadoutActivate();
        }

        CheckAndCreateDefaultEquipment(Player.Instance.InventoryData, Equipment.EquipmentType.Weapon, true);
        CheckAndCreateDefaultEquipment(Player.Instance.InventoryData, Equipment.EquipmentType.Shield, true);
        CheckAndCreateDefaultEquipment(Player.Instance.InventoryData, Equipment.EquipmentType.Armour, true);
        CheckAndCreateDefaultEquipment(Player.Instance.InventoryData, Equipment.EquipmentType.Helm, true);

        deckManager.StatHand.Init();
        deckManager.PlayerCompanionHand.Init();

        deckManager.ShowPlayerHand(true, false);
    }

    //Ensure challenge decks and cards have correct sorting/order and marks
    private void ModifyChallengeDeckCard(Card a_card, CardSet a_cardSet, bool a_dealersMark)
    {
        // The sort config is optional and is read from the card set's own GameObject.
        var sortConfig = a_cardSet.GetComponent<CardSortConfig>();
        if (sortConfig != null)
        {
            sortConfig.ApplyConfig(a_card);
        }

        if (a_dealersMark)
        {
            a_card.SetMark(CardManager.Instance.DealerCardMark);
        }
    }
    #endregion

    #region Private methods
    private void DistributeStartingDeckQuick(ITransition a_transition)
    {
        //Buidl starting deck and place cards into the adjoining decks
        var startingDeck = DeckManager.Instance.StartingDeck;
        // Copied because dealing the cards out changes the starting deck's list.
        var cardsFromStartingDeck = new List<Card>(startingDeck.Cards);

        // All timing values are zero, and the decks are sorted right after the deal call.
        var dealData = new CardBatchDeal.Data()
        {
            Cards = cardsFromStartingDeck,
            GetContainer = GetTargetDeck,
            MaxTotalDuration = 0,
            Direction = CardBatchDeal.Direction.BackToFront,
            Transition = a_transition,
            Duration = 0,
            Interval = 0
        };

        Card.Deal(dealData);
        SortDecks();
    }

    private CardContainer GetTargetDeck(Card a_card)
    {
        var deckManager = DeckManager.Instance;

        switch (a_card.CardType)
        {
            case CardType.Encounter:
                // The campfire card is an encounter card but goes to its own deck. The check
                // compares references and also works when there is no active challenge.
                if (Challenge.Instance != null && Challenge.Instance.CampfireCard == a_card)
                {
                    return deckManager.CampfireDeck;
                }
                return deckManager.EncounterDeck;
            case CardType.Monster:
                return deckManager.MonsterDeck;
            case CardType.Companion:
                return deckManager.CompanionDeck;
            case CardType.Equipment:
                return deckManager.EquipmentDeck;
            case CardType.Gain:
                return deckManager.GainDeck;
            case CardType.Blessing:
                return deckManager.BlessingDeck;
            case CardType.Curse:
                return deckManager.CurseDeck;
            case CardType.Pain:
                return deckManager.PainDeck;
            case CardType.Challenge:
                // Challenge cards go to their token container, not to a deck.
                return TokenManager.Instance.GetContainerForCard(a_card);
            case CardType.Trial:
            case CardType.Adventure:
                return deckManager.TrialDeck;
            default:
                // Any card type without a case throws, so a new card type needs a case here.
                throw new System.ArgumentOutOfRangeException();
        }
    }

    private void SortDecks()
    {
        // Sorts seven decks; the companion, campfire and trial decks are left in their current
        // order.
        var deckManager = DeckManager.Instance;

        deckManager.EncounterDeck.Sort(true);
        deckManager.MonsterDeck.Sort(true);
        deckManager.EquipmentDeck.Sort(true);
        deckManager.GainDeck.Sort(true);
        deckManager.BlessingDeck.Sort(true);
        deckManager.CurseDeck.Sort(true);
        deckManager.PainDeck.Sort(true);
    }

    private void OnDealerWipeAnimEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        // Only the "attach" parameter is handled: the starting deck is parented to the dealer's
        // Prop1 node at its origin with a fixed 0, 90, 90 rotation. Any other value does nothing.
        string functionName = a_animationEvent.stringParameter;
        switch (functionName)
        {
            case "attach":
                Transform playerDeckTrans = DeckManager.Instance.StartingDeck.transform;
                playerDeckTrans.parent = Dealer.Instance.Model.FindAttachNode("Prop1");
                playerDeckTrans.localPosition = Vector3.zero;
                playerDeckTrans.localRotation = Quaternion.Euler(0.0f, 90.0f, 90.0f);
                break;
        }
    }

    //Just in case the player hasn't equipped this gear themselves, check the focused gear is actually equipped
    private void CheckAndCreateDefaultEquipment(Inventory.Data a_inventoryData, Equipment.EquipmentType a_equipmentType, bool a_quick = false)
    {
        // Runs only for an empty slot. Candidates are non-null reserve cards flagged Default in
        // the requested category. One is picked uniformly, since Random.Range with ints excludes
        // its upper bound: three candidates give index 0, 1 or 2. If that card cannot be equipped,
        // no other candidate is tried.
        if (Inventory.GetEquippedCard(a_inventoryData, a_equipmentType) == null)
        {
            var reserve = new List<EquipmentCard>();
            for (var i = 0; i < a_inventoryData.Reserve.Count; ++i)
            {
                var equipmentCard = a_inventoryData.Reserve[i];
                if (equipmentCard != null && equipmentCard.CardData.Default && equipmentCard.EquipmentCategory == a_equipmentType)
                {
                    reserve.Add(equipmentCard);
                }
            }

            // Randomly choose a card to equip.
            if (reserve.Count > 0)
            {
                var cardToEquip = reserve[UnityEngine.Random.Range(0, reserve.Count)];
                if (cardToEquip.CanEquip)
                {
                    PlayerEquipment.Unreserve(cardToEquip);
                    // Quick setups equip with no deal time; otherwise the card is dealt over half
                    // a second.
                    var dealDuration = !a_quick ? 0.5f : 0;
                    PlayerEquipment.Equip(cardToEquip, null, dealDuration);
                }
            }
        }
    }
    #endregion
}
