/*
 * Moves the game from the card table into a combat level and then hands over to
 * GameState_Level_Play. It picks at most one showcase intro: a boss, a companion or monster
 * spawner, or an equipped weapon or shield. It flies the table's cards into a wormhole, loads the
 * target scene and player controller, then stages spawners, intro camera, light rig, title menu
 * and music. Control runs OnEnter, Startup, DetermineShowcase, LoadLevel, the InitLevel hook,
 * OnInitLevelComplete, LevelTransition and CompleteStartup. The showcase choice is held in fields
 * set by DetermineShowcase and read by the card, spawner, camera and title code. Dev runs skip the
 * cards, showcase and InitLevel path and build the encounter directly.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Fentera;
using Fentera.Cameras;
using Fentera.Data;
using Fentera.EnvironmentalStates;
using Fentera.Graphics;
using Fentera.PostProcess;
using InControl;
using Tacticsoft;
using UnityStandardAssets.ImageEffects;
using Action = System.Action;

/// <summary>
/// Game state component that is also passed to the intro camera's Play as its transition object, so
/// the Skip, WaitForSeconds and CanProceed members below pace the intro camera.
/// </summary>
public class GameState_Level_In : GameState, ITransition, IUISelectionObject, ISpawnDelay
{
    /// <summary>
    /// Receives a callback that must be invoked when level setup is done; Startup passes
    /// DoInitLevelComplete, and the path to LevelTransition and CompleteStartup only continues
    /// through that call.
    /// </summary>
    public delegate void LevelInDelegate(Action a_callback);
    public delegate EnvironmentStateType EnvironmentStateDelegate();
    public delegate bool EnvironmentStateDefaultRandomDelegate();
    public delegate EnvironmentStateFaction EnvironmentFactionDelegate();
    public delegate LevelProp QuestPrefabDelegate();
    public delegate void StartupDelegate();
    public delegate Card OnCardTransitionHandler(Card a_card);

    public enum IntroShowCase
    {
        PlayerSword,
        PlayerShield,
        PlayerTwoHanded,
        PlayerDualWield,
        PlayerHelm,
        PlayerArmor,
        SpawnerFallback
    }

    /// <summary>
    /// The kind of intro DetermineShowcase chose; LevelTransition switches on it to pick camera,
    /// light rig and darkening intensity, and None keeps the normal wormhole camera.
    /// </summary>
    public enum ShowcaseType
    {
        None,
        Boss,
        Spawner,
        Equipment
    }

    /// <summary>
    /// Camera and light rig prefabs per showcase kind. The equipment SetIntroVariables picks from
    /// these by category and handedness, and spawnerFallback and defaultLightRig fill in when an AI
    /// showcase definition leaves camera or rig null.
    /// </summary>
    [Serializable]
    public class IntroCamData
    {
        public AnimatedCamera wormholeNormal;

        public AnimatedCamera playerSword;
        public AnimatedCamera playerShield;
        public AnimatedCamera playerTwoHanded;
        public AnimatedCamera playerDualWield;
        public AnimatedCamera playerHelm;
        public AnimatedCamera playerArmor;
        public AnimatedCamera spawnerFallback;

        public ShowCaseLightRig defaultLightRig;

        public Transform playerSwordTitle;
        public Transform playerShieldTitle;
        public Transform playerTwoHandedTitle;
        public Transform playerDualWieldTitle;
        public Transform playerHelmTitle;
        public Transform playerArmorTitle;
        public Transform spawnerFallbackTitle;

        public ShowCaseLightRig playerSwordLightRig;
        public ShowCaseLightRig playerShieldLightRig;
        public ShowCaseLightRig playerTwoHandedLightRig;
        public ShowCaseLightRig playerDualWieldLightRig;
        public ShowCaseLightRig playerHelmLightRig;
        public ShowCaseLightRig playerArmorLightRig;
    }

    /// <summary>
    /// Durations in seconds for the card-to-wormhole animation. Each card group flies for its own
    /// time, CardSplitTime staggers launches within a group, and WormholeDelay plus a fixed extra
    /// second precede the inward wormhole transition.
    /// </summary>
    [Serializable]
    public struct TransitionInTimes
    {
        public float EncounterFlightTime;
        public float EncounterPauseTime;
        public float LeftTime;
        public float RightTime;
        public float FeatureTime;
        public float CardSplitTime;
        public float WormholeDelay;
    }

    /// <summary>
    /// Values assigned to WorldDarken.FadeIntensity on non-trap levels: friendly by default, enemy
    /// when the showcased spawner card is on the enemy team.
    /// </summary>
    [Serializable]
    public class WorldDarkenFadeIntensity
    {
        public float enemy;
        public float friendly;
    }

	/// <summary>
	/// Real seconds from the scene preload request (from LoadLevel's start in dev runs) to after
	/// additive levels load; waiting for the player controller asset is not included.
	/// </summary>
	public static float s_lastLevelLoadTime;
    public static string s_lastLevelLoadedName = string.Empty;
    
	[SerializeField]
	private Menu m_levelInMenu;
	[SerializeField]
	private Menu m_playMenu;
	/// <summary>
	/// Selectable whose SelectAction is cleared once LevelTransition takes and locks this state's
	/// selectable group.
	/// </summary>
	[SerializeField]
	private Transform m_skipObject;
	/// <summary>
	/// Only checked for null; when assigned, LoadLevel switches from the card table 3D UI camera to
	/// the combat one.
	/// </summary>
	[SerializeField]
	private AudioListener m_cardTableAudioListener;
	[SerializeField]
	private Camera m_cardTable3DUICamera;
	[SerializeField]
	private Camera m_combat3DUICamera;
	[SerializeField]
	private AnimatedCamera m_levelWormholeIntroCamera;
    [SerializeField]
    private IntroCamData m_introCameras;
    [SerializeField]
    private FlightPath m_encounterFlightPath;
    [SerializeField]
    private FlightPath m_equipmentFlightPath;
    [SerializeField]
	private FlightPath m_leftShowcaseFlightPath;
    [SerializeField]
    private FlightPath m_rightShowcaseFlightPath;
    [SerializeField]
	private FlightPath m_leftFlightPath;
    [SerializeField]
	private FlightPath m_rightFlightPath;
	/// <summary>
	/// With these defaults a group of three left cards launches at 0, 0.4 and 0.8 s and its
	/// coroutine ends at 1.2 s, while each card is still on its 1.5 s flight.
	/// </summary>
	[SerializeField]
	private TransitionInTimes m_transitionTimes = new TransitionInTimes()
	{
		EncounterFlightTime = 1f,
		EncounterPauseTime = 0.5f,
		LeftTime = 1.5f,
		RightTime = 1.5f,
		FeatureTime = 1f,
		CardSplitTime = 0.4f,
		WormholeDelay = 1.5f
	};
	[SerializeField]
	private Menu m_showcaseMenu;
	[SerializeField]
	private UIShowcase m_uiShowcase;
    [SerializeField]
    private WorldDarkenFadeIntensity m_worldDarkenFadeIntensity;

	/// <summary>
	/// Set by SkipTransition and reset at the start of LoadLevel; Skip and WaitForSeconds read it.
	/// </summary>
	private bool m_skip;
	/// <summary>
	/// Becomes true near the end of LevelTransition (at once in dev runs) and is exposed through
	/// StartSpawn.
	/// </summary>
	private bool m_startSpawn;
	/// <summary>
	/// Becomes true once the intro camera's UnitAnimationStartTime has passed, or after the intro
	/// ends at the latest.
	/// </summary>
	private bool m_startShowCaseSpawn;
	/// <summary>
	/// ActionSpawn animation name filled in for an equipment showcase; when non-empty, the player's
	/// spawn animation is stopped after the intro camera blend.
	/// </summary>
	private string m_playerShowCaseAnim;

	/// <summary>
	/// Profile key of the intro being shown, formed as a prefix plus a showcase id; written to
	/// KeyData as played after the intro, then cleared.
	/// </summary>
	private string m_playingIntroId;
	private ShowCaseLightRig m_introLightRigInstance;
	/// <summary>
	/// Makes OnShowCaseTitle run only once per transition and tells LevelTransition that the
	/// showcase menu must be popped.
	/// </summary>
	private bool m_showcaseMenuTriggered;
	/// <summary>
	/// CanProceed returns its inverse, so the intro camera is held while a showcase title waits for
	/// input.
	/// </summary>
	private bool m_waitForShowCase;
	/// <summary>
	/// Cleared by OnShowcaseInput; LevelTransition keeps waiting while it is true, even after the
	/// camera clip ends.
	/// </summary>
	private bool m_waitingForIntroInput;

	/// <summary>
	/// AI definition of the showcased spawner. It chooses the music, fills the UI showcase, and
	/// decides which spawner template is swapped into slot 0.
	/// </summary>
	private AIRef m_introAIRef;
	private SpawnerCard m_introSpawnerCard;
	private EquipmentCard m_introEquipment;
	private string m_showcaseTitleTrigger;
	/// <summary>
	/// Anchor for the intro camera, light rig and title effect; when null, the level's PlayerSpawn
	/// is used in its place.
	/// </summary>
	private Transform m_introTransform;
    private ShowcaseType m_showcaseType;

    /// <summary>
    /// Equipped cards flown into the wormhole with the other cards, excluding the showcased
    /// equipment.
    /// </summary>
    private List<Card> m_equipmentCards;
    /// <summary>
    /// Cards detached from a container during the animation; ResetCards deals them back into their
    /// last container and empties this list.
    /// </summary>
    private List<Card> m_equipmentCardsToReset;

	/// <summary>
	/// Prefixes keep companion, equipment and monster showcase ids apart in the shared KeyData
	/// namespace.
	/// </summary>
	private readonly string INTRO_COMPANION_PREFIX = "INTRO_CO_";
	private readonly string INTRO_EQUIPMENTCARD_PREFIX = "INTRO_EQ_";
	private readonly string INTRO_MONSTER_PREFIX = "INTRO_MO_";

	/// <summary>
	/// Hooks set from outside and cleared in OnDestroy. Each is null-checked before use, so an
	/// unset hook falls back to a default: first environment state, faction None, or no quest prop.
	/// </summary>
	public static LevelInDelegate InitLevel { get; set; }
	public static EnvironmentStateDelegate GetEnvironmentState { get; set; }
	public static EnvironmentStateDefaultRandomDelegate GetEnvironmentStateRandom { get; set; }
	public static EnvironmentFactionDelegate GetEnvironmentFaction { get; set; }
	public static QuestPrefabDelegate GetQuestPrefab { get; set; }
	public static StartupDelegate OnStartupComplete { get; set; }
    /// <summary>
    /// Scene requested from LevelManager.PreLoadLevelAsync in LoadLevel.
    /// </summary>
    public static Scene TargetScene { get; set; }



    public bool StartSpawn { get { return m_startSpawn; } }
	public bool StartShowCaseSpawn { get { return m_startShowCaseSpawn; } }
	public string PlayerShowCaseAnim { get { return m_playerShowCaseAnim; } }

	/// <summary>
	/// Clears the static hooks so a later instance of this state does not call handlers registered
	/// while this one existed.
	/// </summary>
	private void OnDestroy()
	{
		InitLevel = null;
		GetEnvironmentState = null;
		GetEnvironmentStateRandom = null;
		GetEnvironmentFaction = null;
		GetQuestPrefab = null;
		OnStartupComplete = null;
	}

	/// <summary>
	/// Hides the cursor for the whole transition (OnExit restores it) and starts Startup, which
	/// ends by switching to GameState_Level_Play.
	/// </summary>
	protected override void OnEnter()
	{
		Debug.Log("GameState_Level_In.OnEnter");
		UIInputManager.DisableCursor = true;
		StartCoroutine(Startup());
	}

	protected override void OnExit()
	{
		Debug.Log("GameState_Level_In.OnExit");
		UIInputManager.DisableCursor = false;
	}

	/// <summary>
	/// Makes Skip return true and WaitForSeconds end early, and clears any hover owned by this
	/// object.
	/// </summary>
	private void SkipTransition()
	{
		m_skip = true;
		UISelection.TryClearHover(this);
	}

	/// <summary>
	/// Outside dev runs it pushes the level-in menu, picks the showcase, loads the level and calls
	/// InitLevel, whose callback carries on into LevelTransition. In dev runs it builds equipment,
	/// modifiers, pool, spawners and any boss battle directly, waits 3 s and completes.
	/// </summary>
	private IEnumerator Startup()
	{
		if (!Game.IsDevRun)
		{
			// Push can refuse and return false, so it is retried every frame until accepted.
			while (!MenuManager.Instance.Push(m_levelInMenu))
			{
				yield return null;
			}
			UI2D.Instance.HighlightNavBarElement(NavBarControl.NavElementTag.navbar_inventory, false);
		}

		// Clears flags left over from an earlier entry into this state.
		m_showcaseMenuTriggered = false;
		m_startSpawn = false;
		m_startShowCaseSpawn = false;
		m_playerShowCaseAnim = null;
        
		// Must come before LoadLevel, because AnimateCards reads the chosen intro equipment or
		// spawner card.
		if (!Game.IsDevRun)
		{
			DetermineShowcase();
		}

		yield return StartCoroutine(LoadLevel());

		if (!Game.IsDevRun)
		{
			// Camera changes cut instantly during setup; LevelTransition turns this off again
			// after the intro has finished.
			PlayerCamera.Instance.InstantBlend = true;

			// The only route to OnInitLevelComplete is the callback handed over here.
			if (InitLevel != null)
			{
				InitLevel(DoInitLevelComplete);
			}
		}
		else
		{
			// No intro plays in dev runs, so both spawn flags are raised at once.
			m_startSpawn = true;
			m_startShowCaseSpawn = true;

			CombatEncounter combatEncounter = CombatEncounterDescriptor.Instance.InstantiateCombatEncounter(null);
			CombatEncounter.Instance.AllowInput = true;

			PlayerController.Instance.Inventory.CreateArmour();
			PlayerController.Instance.Inventory.CreateHelm();
			PlayerController.Instance.Inventory.CreateShield();
			PlayerController.Instance.Inventory.CreateWeapon();
			PlayerController.Instance.Inventory.CreateNonVisibleEquipment();
			PlayerController.Instance.Modifiers.CreateBlessings();
			PlayerController.Instance.Modifiers.CreateCurses();

			// A dev scene may have no pool; one is created on a new GameObject before
			// CacheAndBuild runs.
			if (LevelPool.Instance == null)
			{
				GameObject levelPoolObj = new GameObject("Level Pool");
				levelPoolObj.AddComponent<LevelPool>();
			}
			yield return StartCoroutine(LevelPool.Instance.CacheAndBuild());

			// One spawner per descriptor entry, indexed by list position; no cards are attached on
			// this path.
			List<AISpawner> enemySpawners = CombatEncounterDescriptor.Instance.CombatEncounterData.EnemySpawners;
			for (int i = 0; i < enemySpawners.Count; i++)
			{
				SpawnerInfo spawnerInfo = new SpawnerInfo() { Team = TeamType.Enemy, Index = i };
				combatEncounter.CreateSpawner(spawnerInfo);
			}

			List<AISpawner> friendlySpawners = CombatEncounterDescriptor.Instance.CombatEncounterData.FriendlySpawners;
			for (int i = 0; i < friendlySpawners.Count; i++)
			{
				SpawnerInfo spawnerInfo = new SpawnerInfo() { Team = TeamType.Player, Index = i };
				combatEncounter.CreateSpawner(spawnerInfo);
			}

			PlayerController.Instance.Utilities.CreateUtilityModifiers();

			BossBattleManager bossBattle = BossBattleManager.Instance;
			if (bossBattle != null)
			{
				yield return StartCoroutine(bossBattle.Init());
			}

			yield return new WaitForSeconds(3f);
			CompleteStartup();
		}
	}

	/// <summary>
	/// Starts the dealer's combat intro animation and the enter-combat card camera. TriggerWormhole
	/// runs alongside AnimateCards, and this coroutine returns only after both have finished. With
	/// the InfiniteCombatIntro cheat it resets the table, waits, and calls itself again, so the
	/// sequence repeats.
	/// </summary>
	private IEnumerator AnimateCardsIntoWormhole()
	{
		Dealer.Instance.PlayAnimation(Dealer.Animation.CombatIntro);

		CardCamera cardCamera = CardCamera.Instance;
		EnterCombatCamera cardCamera_EnterCombatCamera = cardCamera.EnterCombatCamera;
		cardCamera.Add(cardCamera_EnterCombatCamera);
        cardCamera_EnterCombatCamera.Interpolator.Play(DeckManager.Instance.CombatIntroContainer.transform);
        // Flipped by TriggerWormhole's callback; needed because the wormhole runs concurrently
        // with the card arrangement awaited next.
        bool waitingForWormhole = true;
		StartCoroutine(TriggerWormhole(() => { waitingForWormhole = false; }));
		yield return StartCoroutine(AnimateCards());

		while (waitingForWormhole)
		{
			yield return null;
		}

		// Cheat path: fades the wormhole mesh in, holds 5 s, fades it out, restores cards and
		// camera, waits 4 s, then runs the whole intro again.
		if (DebugMenu_Cheats.InfiniteCombatIntro)
		{
			yield return StartCoroutine(UI3D.Instance.FadeMeshWormholeIn());

			foreach (Card card in DeckManager.Instance.EncounterContainer.Cards)
			{
				card.TriggerEffect("combat_portal_stop");
			}

			yield return new WaitForSeconds(5f);

			yield return StartCoroutine(UI3D.Instance.FadeMeshWormholeOut(UI3D.Instance.UICameraFade, false));
			ResetCards();
			cardCamera.Remove(cardCamera_EnterCombatCamera, 0f);

			yield return new WaitForSeconds(4f);

			yield return StartCoroutine(AnimateCardsIntoWormhole());
		}
	}

	/// <summary>
	/// Sorts cards into groups: encounter; left (display, friendly and the health card); right
	/// (enemies); equipment; and at most one feature card. It sets up the wormhole with all of
	/// them, then flies the groups. Encounter goes first, then a pause. The feature card is
	/// launched without waiting, followed by left, right and equipment, each awaited through its
	/// staggered launches.
	/// </summary>
	private IEnumerator AnimateCards()
	{
		DeckManager deckManager = DeckManager.Instance;
		List<Card> cards = new List<Card>();

		List<Card> encounterCards = new List<Card>();
		encounterCards.AddRange(deckManager.EncounterContainer.Cards);
		cards.AddRange(encounterCards);

		List<Card> leftCards = new List<Card>();
		leftCards.AddRange(deckManager.DisplayContainer.Cards);
		leftCards.AddRange(deckManager.FriendlyContainer.Cards);
        // The health card is taken out of the stat hand so it flies with the left group;
        // ResetCards later puts it into the hidden stat-hand container.
        deckManager.StatHand.Container.RemoveCard(deckManager.StatHand.HealthCard, 0);
        leftCards.Add(deckManager.StatHand.HealthCard);
		cards.Add(deckManager.StatHand.HealthCard);
		deckManager.StatHand.HideHand(false);

		List<Card> rightCards = new List<Card>();
		rightCards.AddRange(deckManager.EnemyContainer.Cards);
        // A brimstone enemy card, or a brimstone encounter card, switches the wormhole to its
        // brimstone style.
        bool hasBrimstone = false;
        foreach (Card card in deckManager.EnemyContainer.Cards)
        {
            if (card.Rarity == CardRarity.Brimstone)
            {
                hasBrimstone = true;
                break;
            }
        }

		cards.AddRange(rightCards);
        
		// Both lists are rebuilt on every run, so ResetCards only restores cards detached this
		// time.
		m_equipmentCardsToReset = new List<Card>();
		m_equipmentCards = new List<Card>();
		AddEquipment(Equipment.EquipmentType.Weapon, ref m_equipmentCards);
		AddEquipment(Equipment.EquipmentType.Shield, ref m_equipmentCards);
		AddEquipment(Equipment.EquipmentType.Armour, ref m_equipmentCards);
		AddEquipment(Equipment.EquipmentType.Helm, ref m_equipmentCards);
        AddEquipment(Equipment.EquipmentType.Artifact, ref m_equipmentCards);
        // Cards still held by a container are detached and remembered, so ResetCards can deal them
        // back afterwards.
        for (int i = 0; i < m_equipmentCards.Count; i++)
        {
            Card equipmentCard = m_equipmentCards[i];
            if (equipmentCard.Container != null)
            {
                m_equipmentCardsToReset.Add(equipmentCard);
                equipmentCard.Container.RemoveCard(equipmentCard);
            }
        }

		cards.AddRange(m_equipmentCards);

		List<Card> featureCards = new List<Card>();
		FlightPath introFlightPath = null;
		// Showcased equipment flies alone on the equipment path. A showcased spawner card is
		// pulled out of whichever side group holds it, so it is not launched twice, and takes that
		// side's showcase path. If neither group holds it, the path stays null.
		if (m_introEquipment != null)
		{
			featureCards.Add(m_introEquipment);

			if (m_introEquipment.Container != null)
			{
				m_equipmentCardsToReset.Add(m_introEquipment);
				m_introEquipment.Container.RemoveCard(m_introEquipment);
			}

			introFlightPath = m_equipmentFlightPath;
		}
		else if (m_introSpawnerCard != null)
		{
			featureCards.Add(m_introSpawnerCard);

            if (leftCards.Remove(m_introSpawnerCard))
            {
                introFlightPath = m_leftShowcaseFlightPath;
            }
            else if (rightCards.Remove(m_introSpawnerCard))
			{
				introFlightPath = m_rightShowcaseFlightPath;
			}
		}
		cards.AddRange(featureCards);

        MeshWormhole.WormholeStyle wormholeStyle = MeshWormhole.WormholeStyle.Default;
        if (Encounter.Instance.Card.Rarity == CardRarity.Brimstone ||
            hasBrimstone)
        {
            wormholeStyle = MeshWormhole.WormholeStyle.Brimstone;
        }

        // A new list is passed, so later changes to cards do not reach the wormhole. The first
        // feature card, if any, is handed over separately.
        UI3D.Instance.Wormhole.Setup(new List<Card>(cards), featureCards.Count > 0 ? featureCards[0] : null, MeshWormhole.WormholeDestination.Combat, wormholeStyle);

        yield return StartCoroutine(ArrangeCard(encounterCards, cards, deckManager.CombatIntroContainer.transform, deckManager.CombatIntroContainer.Layout, m_transitionTimes.EncounterFlightTime, m_encounterFlightPath, "wormhole_start_fast"));
		yield return new WaitForSeconds(m_transitionTimes.EncounterPauseTime);
        
        List<Card> showcaseFetureCards = featureCards;
        Transform introContainerTransform = deckManager.CombatIntroContainer.transform;
        CardContainerLayout introContainerLayout = deckManager.CombatIntroContainer.Layout;
        FlightPath introContainerFlightPath = introFlightPath;
        // Not awaited: the feature card is in flight while the left group starts launching.
        StartCoroutine(ArrangeCard(showcaseFetureCards, cards, introContainerTransform, introContainerLayout, m_transitionTimes.FeatureTime, introContainerFlightPath, "wormhole_start_showcase"));

        List<Card> leftArrangeCards = leftCards;
        List<Card> allArrangeCards = cards;
        Transform leftArrangeParent = deckManager.CombatIntroContainer.transform;
        CardContainerLayout leftArrangeLayout = deckManager.CombatIntroContainer.Layout;
        FlightPath leftArrangeFlightPath = m_leftFlightPath;
        yield return StartCoroutine(ArrangeCard(leftArrangeCards, allArrangeCards, leftArrangeParent, leftArrangeLayout, m_transitionTimes.LeftTime, leftArrangeFlightPath, "wormhole_start_fast"));

        List<Card> rightArrangeCards = rightCards;
        List<Card> allArrangeCards2 = cards;
        Transform rightArrangeParent = deckManager.CombatIntroContainer.transform;
        CardContainerLayout rightArrangeLayout = deckManager.CombatIntroContainer.Layout;
        FlightPath rightArrangeFlightPath = m_rightFlightPath;
        yield return StartCoroutine(ArrangeCard(rightArrangeCards, allArrangeCards2, rightArrangeParent, rightArrangeLayout, m_transitionTimes.RightTime, rightArrangeFlightPath, "wormhole_start_fast"));

        List<Card> equipmentArrangeCards = m_equipmentCards;
        List<Card> allArrangeCards3 = cards;
        Transform equipmentArrangeParent = deckManager.CombatIntroContainer.transform;
        CardContainerLayout equipmentArrangeLayout = deckManager.CombatIntroContainer.Layout;
        FlightPath equipmentArrangeFlightPath = m_equipmentFlightPath;
        // Equipment reuses RightTime as its flight duration.
        yield return StartCoroutine(ArrangeCard(equipmentArrangeCards, allArrangeCards3, equipmentArrangeParent, equipmentArrangeLayout, m_transitionTimes.RightTime, equipmentArrangeFlightPath, "wormhole_start_fast"));
    }

    /// <summary>
    /// Adds the equipped card of the given type, unless there is none or it is the showcased
    /// equipment, which flies separately as the feature card.
    /// </summary>
    private void AddEquipment(Equipment.EquipmentType a_type, ref List<Card> a_equipmentList)
    {
        EquipmentCard card = Inventory.GetEquippedCard(Player.Instance.InventoryData, a_type);
        if (card !=  null && card != m_introEquipment)
        {
            a_equipmentList.Add(card);
        }
    }

    /// <summary>
    /// Turns caravan lighting off and starts portal effects on encounter cards. It waits
    /// WormholeDelay plus one second (2.5 s with the defaults), runs the inward wormhole
    /// transition, then invokes the callback.
    /// </summary>
    private IEnumerator TriggerWormhole(Action a_callback)
	{
		LightingManager.Instance.Preset_CaravanOff.TriggerOn();

		foreach (Card card in DeckManager.Instance.EncounterContainer.Cards)
		{
			card.TriggerEffect("combat_portal_start");
		}

		yield return new WaitForSeconds(m_transitionTimes.WormholeDelay);
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine(UI3D.Instance.BeginWormholeTransition(MeshWormhole.Direction.In, UI3D.Instance.UICameraFade));

		if (a_callback != null)
			a_callback();
	}

    /// <summary>
    /// Launches the cards in order toward a_parent, with layout computed against a_allCards. The
    /// start effect plays at launch and wormhole_arrive plays from the arrange callback, with
    /// CardSplitTime between launches. Four cards at 0.4 s end the coroutine at 1.6 s; the last
    /// card, launched at 1.2 s on a 1.5 s flight, lands at 2.7 s.
    /// </summary>
    private IEnumerator ArrangeCard(List<Card> a_cards, List<Card> a_allCards, Transform a_parent, CardContainerLayout a_layout, float a_duration, FlightPath a_flightPath, string a_wormholeStartEffect)
    {
        for (int i = 0; i < a_cards.Count; i++)
        {
            Card card = a_cards[i];

            CardContainer.ArrangeData arrangeData = new CardContainer.ArrangeData()
            {
                Card = card,
                Cards = a_allCards,
                Parent = a_parent,
                Layout = a_layout,
                Duration = a_duration,
                FlightPath = a_flightPath,
                Callback = (c, cc, t) =>
                {
                    card.TriggerEffect("wormhole_arrive");
                }
            };

            if (!string.IsNullOrEmpty(a_wormholeStartEffect))
            {
                card.TriggerEffect(a_wormholeStartEffect);
            }

            CardContainer.ArrangeCard(arrangeData);

            yield return new WaitForSeconds(m_transitionTimes.CardSplitTime);
        }
    }

	/// <summary>
	/// Restores the card table after the wormhole animation. It repositions each container and
	/// refreshes encounter cards, then returns the health card to index 0 of the hidden stat-hand
	/// container. Detached equipment is dealt to the end of each card's last container with zero
	/// duration. Dev runs only restore lighting and hide the decks.
	/// </summary>
	private void ResetCards()
	{
		LightingManager.Instance.Preset_CaravanOff.TriggerOff();

		DeckManager deckManager = DeckManager.Instance;

		if (!Game.IsDevRun)
		{
			deckManager.EncounterContainer.RepositionCards(null);
			for (int i = 0; i < deckManager.EncounterContainer.Cards.Count; i++)
			{
				EncounterCard encounterCard = deckManager.EncounterContainer.Cards[i] as EncounterCard;
				if (encounterCard != null)
				{
					encounterCard.UpdateRevealedAppearance();
					encounterCard.TriggerEffect("combat_portal_stop");
				}
			}

			deckManager.FriendlyContainer.RepositionCards(null);
			deckManager.EnemyContainer.RepositionCards(null);
			deckManager.DisplayContainer.RepositionCards(null);
			deckManager.StatHand.Container.RepositionCards(null);

			Card.DealData dealData = new Card.DealData() { Card = deckManager.StatHand.HealthCard, Index = 0, Duration = 0f };
			deckManager.StatHand.HiddenContainer.AddCard(dealData);
			deckManager.StatHand.HiddenContainer.RepositionCards(null);
			// The cheat loop replays AnimateCards, which hides the stat hand, so it is shown again
			// here.
			if (DebugMenu_Cheats.InfiniteCombatIntro)
			{
				deckManager.StatHand.ShowHand();
			}

			if (m_equipmentCardsToReset != null)
			{
				// Distinct containers are collected so each is repositioned once, after all of its
				// cards are back.
				List<CardContainer> containers = new List<CardContainer>();
				for (int i = 0; i < m_equipmentCardsToReset.Count; i++)
				{
					Card card = m_equipmentCardsToReset[i];
					CardContainer container = card.LastContainer.Container;
					if (!containers.Contains(container))
						containers.Add(container);

					// Index equal to the current count appends the card at the end of the
					// container.
					dealData = new Card.DealData() { Card = card, Index = container.Cards.Count, Duration = 0f };
					container.AddCard(dealData);
				}

				for (int i = 0; i < containers.Count; i++)
				{
					containers[i].RepositionCards(null);
				}
				// Emptied so a second call does not deal the same cards again.
				m_equipmentCardsToReset.Clear();
			}
		}

		DeckManager.Instance.HideDecksAndSpreads(true);
	}

	/// <summary>
	/// Plain Action given to InitLevel; it starts the coroutine, since the callback itself cannot
	/// yield.
	/// </summary>
	private void DoInitLevelComplete()
	{
		StartCoroutine(OnInitLevelComplete());
	}

	/// <summary>
	/// Posts a spawn stimulus to the player actor, plays the level transition, then completes
	/// startup. LevelTransition_Player later waits until the actor is running an ActionSpawn.
	/// </summary>
	private IEnumerator OnInitLevelComplete()
	{
		Actor playerActor = PlayerController.Instance.GetComponent<Actor>();
		playerActor.PostStimulus(new StimulusSpawn(null));

		yield return StartCoroutine(LevelTransition());

		CompleteStartup();
	}

	/// <summary>
	/// The hook runs while this state is still active, then play state takes over.
	/// </summary>
	private void CompleteStartup()
	{
		if (OnStartupComplete != null)
		{
			OnStartupComplete();
		}

		Game.Instance.SetActiveGameState<GameState_Level_Play>();
	}
		
	/// <summary>
	/// Outside dev runs it animates cards into the wormhole and waits for TargetScene to load. It
	/// starts the player controller asset load, unloads the card table, activates the loaded scene,
	/// fades the wormhole in and swaps lights and UI cameras. Both paths then build the player
	/// camera, quest prop, level singletons and additive levels, and record load time. The player
	/// controller is created once its asset and the customisation cache are ready.
	/// </summary>
	private IEnumerator LoadLevel()
	{
		VsyncManager.SyncToRefreshOverrride = true;
		CombatEffect.CanProcess = true;
		m_skip = false;
		float startTime = Time.realtimeSinceStartup;
		float endTime = Time.realtimeSinceStartup;

        AssetBundleLoadAssetOperation playerControllerLoadOp = null;

		if (!Game.IsDevRun)
		{
			yield return StartCoroutine(AnimateCardsIntoWormhole());

            // Preload is requested only after the cards have reached the wormhole.
            AssetBundleLoadLevelOperation loadOperation = LevelManager.Instance.PreLoadLevelAsync(TargetScene, true, false);
            var uiModels = UIModels.Instance;
            if (uiModels)
            {
                uiModels.Hide();
            }
			startTime = Time.realtimeSinceStartup;
			if (CaravanEnvironmentStateManager.Instance != null)
				CaravanEnvironmentStateManager.Instance.gameObject.SetActive(false);

			// Activation is allowed at once; yielding a null operation just resumes on the next
			// frame.
			if (loadOperation != null)
				loadOperation.AllowSceneActivation = true;

			yield return loadOperation;

			// Started here and awaited only near the end, so the asset loads while the card table
			// unloads and the level is set up.
			playerControllerLoadOp = Player.Instance.LoadPlayerControllerAsync();

			yield return CardTableLoader.Instance.UnLoad();

			// Of the open scenes, the one named LastLoadedSceneName is made active; Unity places
			// newly created objects into the active scene.
			for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
			{
				UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);

				if (scene.name == LevelManager.Instance.LastLoadedSceneName)
				{
					UnityEngine.SceneManagement.SceneManager.SetActiveScene(scene);
					break;
				}
			}

            yield return StartCoroutine(UI3D.Instance.FadeMeshWormholeIn());

			UISelection.TryClearHover(this);

			LightGroup defaultLightGroup = UI3D.Instance.DefaultLights;
			LightGroup actionLightGroup = UI3D.Instance.ActionLights;

			actionLightGroup.gameObject.SetActive(true);
			if (defaultLightGroup != null)
				defaultLightGroup.gameObject.SetActive(false);

			if (m_cardTableAudioListener != null)
			{
				m_cardTable3DUICamera.gameObject.SetActive(false);
				m_combat3DUICamera.gameObject.SetActive(true);
			}

            if (CardCamera.Instance)
			{
				CardCamera.Instance.Remove(CardCamera.Instance.EnterCombatCamera, 0);
			}

		}
		else
		{
			playerControllerLoadOp = Player.Instance.LoadPlayerControllerAsync();
		}

        Player.Instance.InstantiatePlayerCamera();
        // Only outside dev runs does the card camera switch to using the player camera.
        if (!Game.IsDevRun && CardCamera.Instance)
        {
            CardCamera.Instance.UsePlayerCamera = true;
        }
		
		// Single-frame yields spread the setup steps over several frames.
		yield return null;
		SetupQuestPrefab();

        // Dev runs set the environment state here; the normal path sets it in LevelTransition
        // after the wormhole fades out.
        if (Game.IsDevRun)
        {
            SetUpLevelEnvironmentState();
        }

        yield return null;
		LevelSettings settings = LevelManager.Instance.CurrentLevel.LevelSettings;
		settings.InstantiateSingletons();
		settings.InstantiateGlobalSingletons();

		yield return null;

		settings.LoadAdditiveLevels();
		yield return null;

		endTime = Time.realtimeSinceStartup;
		s_lastLevelLoadTime = endTime - startTime;
		s_lastLevelLoadedName = LevelManager.Instance.LastLoadedSceneName;
        
        // Yielding the operation waits for the player controller asset; the asset is read only
        // after that.
        yield return playerControllerLoadOp;
		PlayerController playerControllerPrefab = playerControllerLoadOp.GetAsset<GameObject>().GetComponent<PlayerController>();

		// The player controller is created only after the customisation cache is ready.
		yield return StartCoroutine(Player.Instance.Customisation.WaitForCache());

		Player.Instance.InstantiatePlayerController(playerControllerPrefab);
		VsyncManager.SyncToRefreshOverrride = false;
	}

	/// <summary>
	/// Picks the environment state from the hooks. The random flag wins whenever it is true.
	/// Otherwise state None, or no state hook at all, selects the first state, and any other state
	/// is applied directly. Faction falls back to None when its hook is unset.
	/// </summary>
	private void SetUpLevelEnvironmentState()
	{
		if (EnvironmentStateManager.Instance != null)
		{
			EnvironmentStateType? environmentState = null;
			EnvironmentStateFaction? environmentFaction = null;
			bool stateRandom = false;

			if (GetEnvironmentState != null)
			{
				environmentState = GetEnvironmentState();
			}

			if (GetEnvironmentStateRandom != null)
			{
				stateRandom = GetEnvironmentStateRandom();
			}

			if (GetEnvironmentFaction != null)
			{
				environmentFaction = GetEnvironmentFaction();
			}

            // Example: a state hook returning None with the random flag false gives SetFirstState;
            // the same hook with the random flag true gives SetRandomState.
            if (environmentState != null)
            {
                if (stateRandom)
                {
                    EnvironmentStateManager.Instance.SetRandomState();
                }
                else if (environmentState == EnvironmentStateType.None)
                {
                    EnvironmentStateManager.Instance.SetFirstState();
                }
                else
                {
                    EnvironmentStateManager.Instance.ChangeState(environmentState.Value);
                }
            }
            else if (stateRandom)
            {
                EnvironmentStateManager.Instance.SetRandomState();
            }
            else
            {
                EnvironmentStateManager.Instance.SetFirstState();
            }

            if (environmentFaction != null)
                EnvironmentStateManager.Instance.ChangeFaction(environmentFaction.Value);
            else
                EnvironmentStateManager.Instance.ChangeFaction(EnvironmentStateFaction.None);
        }
		else
		{
			Debug.LogWarning("Could not set envrionment state, as no EnvironmentStateManager could be found.");
		}
	}

	/// <summary>
	/// Places the quest prop from GetQuestPrefab as the level's unique encounter object; nothing
	/// happens when the hook is unset or returns null.
	/// </summary>
	private void SetupQuestPrefab()
	{
		if (GetQuestPrefab != null)
		{
			LevelProp prefab = GetQuestPrefab();
			if (prefab != null)
			{
				Level.Instance.SetupUniqueEncounterObject(prefab);
			}
		}
	}

	/// <summary>
	/// Stages the intro once the level has loaded. It sets up darkening, UI lock, camera and light
	/// rig, creates spawners in intro order, and fades the wormhole out. It then plays the intro
	/// camera with title and light rig timers, spawns the player, and waits for the clip and any
	/// showcase input. Last it swaps menus, fades around showcase intros, records the intro, shows
	/// any controller tutorial, and enables combat input.
	/// </summary>
	private IEnumerator LevelTransition()
	{
		m_waitForShowCase = false;
		m_waitingForIntroInput = false;
		bool isTrapLevel = LevelManager.Instance.CurrentLevel.IsTrapLevel;

        MenuManager menuManager = MenuManager.Instance;
        // Fetched up front and shown near the end only when its controller dialogue reports
        // ShouldShow.
        Dialogue controllerDialoguePrefab = menuManager.GetControlTutorialPrefab(
            InControl.InputManager.ActiveDevice, Fentera.InputManager.ActiveDeviceClass == InputDeviceClass.Controller);

        if (!isTrapLevel)
		    PlayerCamera.Instance.gameObject.GetComponent<WorldDarken>().enabled = true;

		WorldDarkenLight playerSpawnLight = null;
        if (!isTrapLevel)
        {
            // Darkening light parented to the player spawn; it is faded near the end of the
            // transition.
            GameObject playerSpawnLightObj = new GameObject("Player Spawn Darkening Light");
            playerSpawnLightObj.transform.parent = LevelManager.Instance.CurrentLevel.PlayerSpawn;
            playerSpawnLightObj.transform.localPosition = Vector3.zero;
            playerSpawnLight = playerSpawnLightObj.AddComponent<WorldDarkenLight>();
        }

		UISelectableGroup selectableGroup = GetComponent<UISelectableGroup>();
		if (UISelection.TrySetGroup(selectableGroup, force: false))
		{
			// By locking the group, the level-in skip object is unable to be selected.
			UISelection.LockGroup(selectableGroup);
			m_skipObject.GetComponent<UISelectable>().SelectAction = null;
		}

		SunShafts sunShafts = PlayerCamera.Instance.GetComponent<SunShafts>();
		// The original sun shaft state is stored so it can be restored once the camera blend
		// completes.
		bool sunShaftOriginalState = false;
		if (sunShafts != null)
		{
			sunShaftOriginalState = sunShafts.enabled;
			sunShafts.enabled = false;
		}

		yield return null;

		m_introTransform = null;

		AnimatedCamera wormHoleCamera = m_introCameras.wormholeNormal;
		AnimatedCamera unitCamera = null;
		ShowCaseLightRig lightRig = null;

		// Init spawner creation
        Dictionary<TeamType, List<SpawnerCard>> spawnerCardsByTeam = new Dictionary<TeamType, List<SpawnerCard>>();
		// Groups combat spawner cards by team while keeping encounter order within each team; the
		// position in the team list becomes the spawner Index.
		foreach (SpawnerCard card in Encounter.CombatSpawnerCards)
		{
            if (!spawnerCardsByTeam.ContainsKey(card.Team))
            {
                spawnerCardsByTeam.Add(card.Team, new List<SpawnerCard>());
            }
            spawnerCardsByTeam[card.Team].Add(card);
		}

		// Trap levels drop any chosen showcase, use the level's own intro camera when it has one,
		// and load trap music.
		if (isTrapLevel)
		{
			m_playingIntroId = null;
			m_introEquipment = null;
			m_introSpawnerCard = null;
			m_introAIRef = null;

			AnimatedCamera animatedCamera = LevelManager.Instance.CurrentLevel.IntroCamera;
			if (animatedCamera != null)
			{
				wormHoleCamera = animatedCamera;
			}

			// init music for trap
			EncounterMusicManager.Instance.LoadMusic(EncounterMusicManager.Instance.TrapDefault, true);
		}
		else
		{
            // Friendly intensity is the default; only an enemy showcased spawner switches to the
            // enemy value.
            WorldDarken.Instance.FadeIntensity = m_worldDarkenFadeIntensity.friendly;

            // Determine intro showcase moment to use
            switch (m_showcaseType)
			{
                case ShowcaseType.Spawner:
                case ShowcaseType.Boss:
                    if (m_introSpawnerCard != null)
                    {

                        if (m_introSpawnerCard.Team == TeamType.Enemy)
                            WorldDarken.Instance.FadeIntensity = m_worldDarkenFadeIntensity.enemy;

                        // The AI's showcase camera, or spawnerFallback when it has none, becomes
                        // the intro camera; the light rig falls back to defaultLightRig.
                        SetIntroVariables(m_introAIRef, ref unitCamera, ref lightRig);

                        if (unitCamera == null) unitCamera = m_introCameras.spawnerFallback;
                        wormHoleCamera = unitCamera;
                        unitCamera = null;

                        if (lightRig == null) lightRig = m_introCameras.defaultLightRig;
                    }
                    break;

                case ShowcaseType.Equipment:

                    if (m_introEquipment != null)
                    {
                        // Category and handedness defaults are set first; the equipment's own
                        // showcase definition then overrides camera and light rig where they are
                        // set.
                        SetIntroVariables(m_introEquipment, ref unitCamera, ref m_playerShowCaseAnim, ref lightRig);
                        wormHoleCamera = unitCamera;
                        unitCamera = null;

                        ShowCaseDefinition definition = m_introEquipment.Equipment.ResolveIntro();
                        if (definition != null)
                        {
                            if (definition.Camera != null)
                            {
                                wormHoleCamera = definition.Camera;
                            }
                            if (definition.LightRig != null)
                            {
                                lightRig = definition.LightRig;
                            }
                        }

                        // The player's running spawn action is told to use the showcase spawn
                        // animations.
                        Actor playerActor = PlayerController.Instance.GetComponent<Actor>();
                        ActionSpawn playerSpawnAction = playerActor.GetRunningAction<ActionSpawn>();
                        playerSpawnAction.SetSpawnAnims();
                    }

                    break;
            }

			// Music is the showcased AI's own track when it has a non-empty one, otherwise the
			// default combat track.
			string combatMusic = EncounterMusicManager.Instance.CombatDefault;
			if (m_introAIRef != null && !string.IsNullOrEmpty(m_introAIRef.Music))
			{
				combatMusic = m_introAIRef.Music;
			}
			EncounterMusicManager.Instance.LoadMusic(combatMusic, true);
		}

		List<SpawnerInfo> spawnerInfos = new List<SpawnerInfo>();

        // Within each team the showcased card moves to the front and LocationIndex is renumbered,
        // while Index keeps the original position. Enemies A, B, C with B showcased become B, A, C
        // with LocationIndex 0, 1, 2 and Index 1, 0, 2.
        foreach (var kvp in spawnerCardsByTeam)
        {
            List<SpawnerInfo> teamSpawnerInfos = new List<SpawnerInfo>();
            List<SpawnerCard> spawnerCards = kvp.Value;
            for (int i = 0; i < spawnerCards.Count; i++)
            {
                SpawnerCard card = spawnerCards[i];
                teamSpawnerInfos.Add(new SpawnerInfo { Card = card, Team = kvp.Key, Index = i });
            }

            if (m_introSpawnerCard != null && spawnerCards.Contains(m_introSpawnerCard))
            {
                for (int i = 0; i < teamSpawnerInfos.Count; i++)
                {
                    SpawnerInfo info = teamSpawnerInfos[i];
                    if (info.Card == m_introSpawnerCard)
                    {
                        teamSpawnerInfos.Remove(info);
                        teamSpawnerInfos.Insert(0, info);
                        break;
                    }
                }
            }
            for (int i = 0; i < teamSpawnerInfos.Count; i++)
            {
                // Override the Location Indexes.
                teamSpawnerInfos[i].LocationIndex = i;
            }

            spawnerInfos.AddRange(teamSpawnerInfos);
        }
        // The returned anchor is the showcased spawner or its template source; null when there is
        // no spawner showcase.
        m_introTransform = CreateSpawners(spawnerInfos, m_introSpawnerCard);

        if (m_playingIntroId != null)
        {
            Debug.Log("Playing intro showcase moment id '" + m_playingIntroId + "'");
        }
        else
        {
            Debug.Log("No intro showcase - playing default combat intro");
        }

		m_introLightRigInstance = null;

		// The rig is placed at the intro anchor, or PlayerSpawn, clamped to the nav mesh height.
		// Without an equipment showcase it starts hidden until OnShowCaseTitle or
		// OnShowCaseLightRig shows it.
		if (lightRig != null)
		{
			Transform transform = (m_introTransform != null) ? m_introTransform : LevelManager.Instance.CurrentLevel.PlayerSpawn;
			PhysicsUtils.ClampTransformYToNavMesh(transform);
			m_introLightRigInstance = ObjectUtils.Instantiate(lightRig, transform);
            if (m_introEquipment == null)
			{
				m_introLightRigInstance.gameObject.SetActive(false);
				m_introLightRigInstance.Hide();
			}
		}

		// The wormhole fades out first; only then are the environment state and the card table
		// reset.
		yield return StartCoroutine(UI3D.Instance.FadeMeshWormholeOut(PlayerCamera.Instance.CameraFadeComponent, false));
        SetUpLevelEnvironmentState();
        ResetCards();

		// True on every non-trap level; on a trap level only when the default wormhole camera is
		// used, i.e. the level has no intro camera of its own.
		bool parentIntroCam = !isTrapLevel || wormHoleCamera == m_introCameras.wormholeNormal;

		AnimatedCamera introCamInstance = Instantiate(wormHoleCamera) as AnimatedCamera;

		if (parentIntroCam)
		{
			introCamInstance.transform.parent = m_introTransform != null ? m_introTransform : LevelManager.Instance.CurrentLevel.PlayerSpawn;
			introCamInstance.transform.localPosition = Vector3.zero;
			introCamInstance.transform.localRotation = Quaternion.identity;
		}

		// This state is passed in, giving Play access to the skippable WaitForSeconds, Skip and
		// CanProceed members below.
		StartCoroutine(introCamInstance.Play(this));

		if (parentIntroCam)
		{
			PhysicsUtils.ClampTransformYToNavMesh(introCamInstance.transform.parent);
		}

		PlayerCamera.Instance.SetBlendFrom(introCamInstance);

		PlayerCamera.Instance.InstantBlend = true;

		// Time.time at which StartShowCaseSpawn is raised during the wait loop below.
		float unitStartTime = Time.time + introCamInstance.UnitAnimationStartTime;

		// Timers are invoked by method name and cancelled near the end, so they cannot fire after
		// the intro.
		if (introCamInstance.ShowTitleTime > 0f)
		{
			Invoke("OnShowCaseTitle", introCamInstance.ShowTitleTime);
		}
		if (introCamInstance.ShowLightRigTime > 0f)
		{
			Invoke("OnShowCaseLightRig", introCamInstance.ShowLightRigTime);
		}

		if (!isTrapLevel)
		{
			// The camera focuses on the anchor when the intro camera is parented, otherwise on the
			// camera itself; this is cleared near the end.
			PlayerCamera.Instance.FocalPointTransformOverride = parentIntroCam ? introCamInstance.transform.parent : introCamInstance.transform;
		}

		if (CombatEncounter.Instance != null && CombatEncounter.OnTransitionIn != null)
		{
			CombatEncounter.OnTransitionIn(CombatEncounter.Instance);
		}

		yield return StartCoroutine(LevelTransition_Player());

		if (introCamInstance != null)
		{
			// A camera with a title time also waits for showcase input. OnShowCaseTitle sets the
			// wait again, and OnShowcaseInput clears it.
			m_waitingForIntroInput = introCamInstance.ShowTitleTime > 0f;
			m_waitForShowCase = m_waitingForIntroInput;

			while (introCamInstance.AnimationClipPlaying || m_waitingForIntroInput)
			{
				if (!m_startShowCaseSpawn && Time.time >= unitStartTime)
				{
					m_startShowCaseSpawn = true;
				}

				yield return null;
			}
		}

		// The showcase menu was pushed by OnShowCaseTitle, so its input prompt is hidden and the
		// menu popped, retrying each frame.
		if (m_showcaseMenuTriggered)
		{
			// Skip input on the level-in sequence
			m_uiShowcase.HideInput();

			while (!MenuManager.Instance.Pop(m_showcaseMenu.Priority))
			{
				yield return null;
			}
		}

		if (!Game.IsDevRun)
		{
			// The level-in menu's primary stack is popped, then the play menu pushed, both retried
			// until accepted.
			while (!MenuManager.Instance.Pop(MenuManager.StackPriority.Primary))
			{
				yield return null;
			}

			while (!MenuManager.Instance.Push(m_playMenu))
			{
				yield return null;
			}
		}

		// A showcase intro is either a recorded intro id or a showcased spawner card, such as a
		// repeating boss; only these fade to black here.
		bool isShowCaseIntro = !string.IsNullOrEmpty(m_playingIntroId) || m_introSpawnerCard != null;
		if (isShowCaseIntro)
		{
			// The value returned by FadeToBlack is added as a duration in seconds, and the loop
			// waits that long.
			float fadeTime = Time.time + UI3D.Instance.FadeToBlack(true);

			while (Time.time < fadeTime)
			{
				yield return null;
			}

			m_waitForShowCase = false;
		}

		// Raised here in case the camera ended before UnitAnimationStartTime was reached.
		m_startShowCaseSpawn = true;

		m_introAIRef = null;
		m_introEquipment = null;

		while (PlayerCamera.Instance.IsActiveCameraBlending)
		{
			yield return null;
		}

		if (sunShafts != null)
		{
			sunShafts.enabled = sunShaftOriginalState;
		}

		// A non-empty showcase animation means the equipment showcase pose is ended with
		// StopSpawn.
		if (!string.IsNullOrEmpty(m_playerShowCaseAnim))
		{
			StopPlayerSpawn();
		}

		yield return null;

		if (m_introLightRigInstance != null)
		{
			ObjectUtils.Destroy(m_introLightRigInstance.gameObject);
			m_introLightRigInstance = null;
		}

        // Only non-trap levels created the spawn light and enabled darkening, so only they fade
        // them.
        if (!isTrapLevel)
        {
            playerSpawnLight.StartCoroutine(playerSpawnLight.FadeTo(1f, 30f));

            if (WorldDarken.Instance)
            {
                WorldDarken.Instance.StartCoroutine(WorldDarken.Instance.FadeOut(3f, true));
            }
        }

		KeyData combatData = ProfileManager.Instance.Profile.KeyData;

		// Storing 1 under the id makes GetIntroId return null for it, so the intro is not chosen
		// again.
		if (!string.IsNullOrEmpty(m_playingIntroId))
		{
			Debug.Log("Recording intro showcase moment id '" + m_playingIntroId + "' as played");
			RecordPlayedIntro(combatData, m_playingIntroId);
		}

		m_playingIntroId = null;

		m_startSpawn = true;

		Fentera.Environment.TransitionOnlyGeometry.SetActive(false);

        // Waits for the fade back in but resumes 0.25 s early: a 1 s fade leaves the loop after
        // 0.75 s.
        if (isShowCaseIntro)
        {
            float fadeTime = Time.time + UI3D.Instance.FadeToBlack(false) - 0.25f;

            while (Time.time < fadeTime)
            {
                yield return null;
            }
        }

        if (CombatEncounter.Instance != null && CombatEncounter.OnTransitionInComplete != null)
        {
            CombatEncounter.OnTransitionInComplete(CombatEncounter.Instance);
        }

		yield return new WaitForSeconds(1f);

        MenuStack dialogueStack = menuManager.GetStack(MenuManager.StackPriority.Dialogue);
        // When the controller tutorial shows, combat input is disabled 0.4 s later; the loop below
        // waits until the dialogue stack is empty before input returns.
        if (controllerDialoguePrefab != null && (controllerDialoguePrefab.UIPrefab as UIControllerDialogue).ShouldShow)
        {
            yield return new WaitForSeconds(0.4f);

            CombatEncounter.Instance.AllowInput = false;

            Dialogue.Show(controllerDialoguePrefab);
        }

        while (dialogueStack.Stack.Count > 0)
        {
            yield return null;
        }

        // Music, combat input and UI selection are enabled only after every wait above has passed.
        EncounterMusicManager.Instance.StartCombatMusic();

        CombatEncounter.Instance.AllowInput = true;
        UISelection.UnlockGroup(selectableGroup);
        UISelection.TryClearHover(selectableGroup);
        UISelection.BlockSelection(this);

		if (Voice.Instance != null)
		{
			Voice.Instance.PostTrigger(Voice.Trigger.CombatStart);
		}

		if (!isTrapLevel)
		{
			PlayerCamera.Instance.FocalPointTransformOverride = null;
		}

		m_introSpawnerCard = null;

        // Stops title or light rig timers that have not fired yet.
        CancelInvoke("OnShowCaseTitle");
		CancelInvoke("OnShowCaseLightRig");

		yield return null;

		// Deferred one frame after the intro teardown, restoring normal camera blending.
		PlayerCamera.Instance.InstantBlend = false;

		if (PerformanceAnalytics.Instance)
		{
			PerformanceAnalytics.Instance.BeginProfiling(LevelManager.Instance.LastLoadedSceneName);
		}
	}

	/// <summary>
	/// Creates one spawner per info in list order. For the intro card it records the spawner as the
	/// anchor and sets its SpecialRef. When the showcased template is not first, its Source is
	/// exchanged with template 0's, and the matching template's source becomes the anchor. Enemy
	/// spawners and the intro spawner also get a darkening light.
	/// </summary>
	private Transform CreateSpawners(List<SpawnerInfo> a_spawnerInfos, SpawnerCard a_introCard)
	{
		Transform introTransform = null;

		for (int i = 0; i < a_spawnerInfos.Count; i++)
		{
			SpawnerInfo spawnerInfo = a_spawnerInfos[i];

			AISpawner aiSpawner = CombatEncounter.Instance.CreateSpawner(spawnerInfo);

			spawnerInfo.Card.ActiveSpawner = aiSpawner;
			spawnerInfo.Card.ActiveSpawner = null;

			// Matched by reference against the showcased card; with no showcase, nothing matches.
			bool isIntroCard = spawnerInfo.Card == a_introCard;
			if (isIntroCard)
			{
				introTransform = aiSpawner.transform;
				aiSpawner.SpecialRef = m_introAIRef;

				for (int j = 0; j < aiSpawner.Templates.Length; j++)
				{
					AISpawner.Template template = aiSpawner.Templates[j];
					if (template.Ref == m_introAIRef)
					{
						// Template index j and index 0 exchange Source transforms, so the
						// showcased template takes slot 0's spawn source.
						if (j > 0)
						{
							Transform originalSource = aiSpawner.Templates[j].Source;

							aiSpawner.Templates[j].Source = aiSpawner.Templates[0].Source;
							aiSpawner.Templates[0].Source = originalSource;
						}

						introTransform = template.Source;
						break;
					}
				}
			}

			if(WorldDarken.Instance)
			{
                TeamType team = spawnerInfo.Team;

				// Light strength is 1 at the intro anchor and 0.2 at the level's spawner point for
				// other enemy spawners; friendly non-intro spawners get no light.
				if (team == TeamType.Enemy || isIntroCard)
				{
					Transform parent = LevelManager.Instance.CurrentLevel.GetSpawner(spawnerInfo.Team, spawnerInfo.Index);
					GameObject darkenAreaPrefab = new GameObject("Enemy Spawn Darkening Light");
					darkenAreaPrefab.transform.parent = (introTransform != null && isIntroCard) ? introTransform : parent;
					darkenAreaPrefab.transform.localPosition = Vector3.zero;
					WorldDarkenLight darkenArea = darkenAreaPrefab.AddComponent<WorldDarkenLight>();
					darkenArea.Strength = isIntroCard ? 1f : 0.2f;
				}
			}
		}

		return introTransform;
	}

	/// <summary>
	/// Polls every frame until the player actor runs an ActionSpawn, then calls SpawnAll on it.
	/// </summary>
	private IEnumerator LevelTransition_Player()
	{
		Actor playerActor = PlayerController.Instance.GetComponent<Actor>();
		while (playerActor.GetRunningAction<ActionSpawn>() == null)
		{
			yield return null;
		}

		ActionSpawn playerSpawnAction = playerActor.GetRunningAction<ActionSpawn>();
		playerSpawnAction.SpawnAll();

		yield return null;
	}

	/// <summary>
	/// Ends the player's showcase spawn pose through its animator; nothing happens when there is no
	/// player controller.
	/// </summary>
	private void StopPlayerSpawn()
	{
		PlayerController controller = PlayerController.Instance;
		if (controller != null)
			controller.Animator.Trigger("StopSpawn");
	}

	/// <summary>
	/// Clears the previous choice and picks one showcase in priority order: a boss, else a
	/// companion or monster spawner, else equipment, and equipment only once the profile's
	/// customisation is set. The title trigger depends on which branch wins.
	/// </summary>
	private void DetermineShowcase()
	{
		m_introAIRef = null;
		m_playingIntroId = null;
		m_introEquipment = null;
		m_introSpawnerCard = null;
        m_showcaseType = ShowcaseType.None;

		Dictionary<TeamType, List<SpawnerCard>> spawnerCardsByTeam = new Dictionary<TeamType, List<SpawnerCard>>();
		foreach (SpawnerCard card in Encounter.CombatSpawnerCards)
		{
			if (!spawnerCardsByTeam.ContainsKey(card.Team))
			{
                spawnerCardsByTeam.Add(card.Team, new List<SpawnerCard>());
			}
            spawnerCardsByTeam[card.Team].Add(card);
		}

		KeyData combatIntroData = ProfileManager.Instance.Profile.KeyData;

		m_introSpawnerCard = GetBossIntro(ref m_playingIntroId, combatIntroData, spawnerCardsByTeam);
		if (m_introSpawnerCard != null)
        {
            m_showcaseType = ShowcaseType.Boss;
            m_showcaseTitleTrigger = "showcase_title_boss";
		}
		else
		{
			m_introSpawnerCard = GetSpawnerIntro(ref m_playingIntroId, combatIntroData, spawnerCardsByTeam);
            if (m_introSpawnerCard != null)
            {
                m_showcaseType = ShowcaseType.Spawner;
                
                // Any team other than Player gets the enemy title.
                m_showcaseTitleTrigger = (m_introSpawnerCard.Team != TeamType.Player) ? "showcase_title_enemy" : "showcase_title_companion";
			}
			else if (ProfileManager.Instance.Profile.CustomisationData.EthnicitySet)
			{
				// Only showcase intros for equipment after the player has customised.
				m_introEquipment = GetEquipmentIntro(ref m_playingIntroId, combatIntroData);
				if (m_introEquipment != null)
				{
                    m_showcaseType = ShowcaseType.Equipment;
					m_showcaseTitleTrigger = "showcase_title_equipment";
				}
			}
		}
	}

    /// <summary>
    /// Scans enemy monster cards from last to first, so later cards win. The first card with a
    /// qualifying boss template sets the intro id and m_introAIRef and is returned.
    /// </summary>
    private SpawnerCard GetBossIntro(ref string a_introId, KeyData a_keyData, Dictionary<TeamType, List<SpawnerCard>> spawnerCardsByTeam)
    {
        foreach (var kvp in spawnerCardsByTeam)
        {
            if (kvp.Key == TeamType.Enemy)
            {
                List<SpawnerCard> spawnerCards = kvp.Value;
                for (int i = spawnerCards.Count - 1; i >= 0; i--)
                {
                    MonsterCard card = spawnerCards[i] as MonsterCard;
                    AIRef aiRef = null;
                    if (card != null && CheckBossIntro(ref aiRef, a_keyData, card))
                    {
                        a_introId = INTRO_MONSTER_PREFIX + aiRef.Id;
                        m_introAIRef = aiRef;
                        return card;
                    }
                }
            }
        }

        return null;
    }

	/// <summary>
	/// Copies camera and light rig from the AI's showcase definition; either may be null, and
	/// LevelTransition then uses spawnerFallback or defaultLightRig.
	/// </summary>
	private void SetIntroVariables(AIRef a_aiRef, ref AnimatedCamera introCamera, ref ShowCaseLightRig lightRig)
	{
		ShowCaseDefinition showCaseDefinition = a_aiRef.ResolveIntro();
		introCamera = showCaseDefinition.Camera;
		lightRig = showCaseDefinition.LightRig;
	}

    /// <summary>
    /// Three passes, each over a list from back to front, and the first unplayed intro wins. Pass
    /// one tries companion cards, pass two enemy monsters of the listed creature types, pass three
    /// any enemy monster. Each attempt overwrites a_introId, so a failed attempt leaves it null.
    /// </summary>
    private SpawnerCard GetSpawnerIntro(ref string a_introId, KeyData a_keyData, Dictionary<TeamType, List<SpawnerCard>> spawnerCardsByTeam)
    {
        foreach (var kvp in spawnerCardsByTeam)
        {
            if (kvp.Key == TeamType.Player)
            {
                List<SpawnerCard> spawnerCards = kvp.Value;
                for (int i = spawnerCards.Count - 1; i >= 0; i--)
                {
                    CompanionCard card = spawnerCards[i] as CompanionCard;
                    if (card != null)
                    {
                        AIRef aiRef = null;
                        a_introId = GetIntroId(ref aiRef, a_keyData, card);
                        if (a_introId != null)
                        {
                            m_introAIRef = aiRef;
                            return spawnerCards[i];
                        }
                    }
                }
            }
        }

        // Prefer Ogres, Mages, Necromancers and Wraiths over other creature types for normal Monster introduction encounters.
        foreach (var kvp in spawnerCardsByTeam)
        {
            List<SpawnerCard> spawnerCards = kvp.Value;
            if (kvp.Key == TeamType.Enemy)
            {
                for (int i = spawnerCards.Count - 1; i >= 0; i--)
                {
                    MonsterCard card = spawnerCards[i] as MonsterCard;
                    if (card != null &&
                        card.ContainsCreatureType(CreatureType.Ogre | CreatureType.Mage | CreatureType.Necromancer | CreatureType.Wraith))
                    {
                        AIRef aiRef = null;
                        a_introId = GetIntroId(ref aiRef, a_keyData, card);
                        if (a_introId != null)
                        {
                            m_introAIRef = aiRef;
                            return spawnerCards[i];
                        }
                    }
                }
            }
        }

        foreach (var kvp in spawnerCardsByTeam)
        {
            List<SpawnerCard> spawnerCards = kvp.Value;
            if (kvp.Key == TeamType.Enemy)
            {
                for (int i = spawnerCards.Count - 1; i >= 0; i--)
                {
                    MonsterCard card = spawnerCards[i] as MonsterCard;
                    if (card != null)
                    {
                        AIRef aiRef = null;
                        a_introId = GetIntroId(ref aiRef, a_keyData, card);
                        if (a_introId != null)
                        {
                            m_introAIRef = aiRef;
                            return spawnerCards[i];
                        }
                    }
                }
            }
        }

        return null;
    }

	/// <summary>
	/// Tries the weapon first, then the shield; other equipment types never become a showcase here.
	/// </summary>
	private EquipmentCard GetEquipmentIntro(ref string a_introId, KeyData a_keyData)
	{
		EquipmentCard card = null;

		// Weapon and Shield Showcases only for now, based on their priority order.

		if (TryGetEquipmentIntro(ref a_introId, a_keyData, Equipment.EquipmentType.Weapon, out card))
			return card;

		if (TryGetEquipmentIntro(ref a_introId, a_keyData, Equipment.EquipmentType.Shield, out card))
			return card;

		return null;
	}

	/// <summary>
	/// a_card is assigned even when the result is false; callers only use it on true.
	/// </summary>
	private bool TryGetEquipmentIntro(ref string a_introId, KeyData a_keyData, Equipment.EquipmentType a_type, out EquipmentCard a_card)
	{
		a_card = Inventory.GetEquippedCard(Player.Instance.InventoryData, a_type);
		if (a_card != null)
		{
			a_introId = GetIntroId(a_keyData, a_card);
			if (a_introId != null)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Chooses camera, light rig and spawn animation by equipment category, and weapons by
	/// handedness. An unrecognised handedness logs an error and uses the sword set. Other
	/// categories, such as Artifact, leave every output unchanged.
	/// </summary>
	private void SetIntroVariables(EquipmentCard a_card, ref AnimatedCamera a_unitCamera, ref string a_animation, ref ShowCaseLightRig a_lightRig)
	{
		switch (a_card.EquipmentCategory)
		{
		case Equipment.EquipmentType.Weapon:

			WeaponRef weaponRef = a_card.Equipment as WeaponRef;
			if (weaponRef != null)
			{
				switch (weaponRef.Handedness)
				{
				case Handedness.OneHanded:
					a_unitCamera = m_introCameras.playerSword;
					a_lightRig = m_introCameras.playerSwordLightRig;
					break;

				case Handedness.TwoHanded:
					a_unitCamera = m_introCameras.playerTwoHanded;
					a_lightRig = m_introCameras.playerTwoHandedLightRig;
					break;

				case Handedness.DualWielding:
					a_unitCamera = m_introCameras.playerDualWield;
					a_lightRig = m_introCameras.playerDualWieldLightRig;
					break;
				}
			}


			if (a_unitCamera == null)
			{
				Debug.LogError(a_card + " handedness is not setup correctly for intro showcase moments.");
				a_unitCamera = m_introCameras.playerSword;
				a_lightRig = m_introCameras.playerSwordLightRig;
			}
			a_animation = ActionSpawn.SPAWN_WEAPON;

			break;

		case Equipment.EquipmentType.Shield:

			a_unitCamera = m_introCameras.playerShield;
			a_lightRig = m_introCameras.playerShieldLightRig;
			a_animation = ActionSpawn.SPAWN_SHIELD;

			break;

		case Equipment.EquipmentType.Helm:

			a_unitCamera = m_introCameras.playerHelm;
			a_lightRig = m_introCameras.playerHelmLightRig;
			a_animation = ActionSpawn.SPAWN_HELM;

			break;

		case Equipment.EquipmentType.Armour:

			a_unitCamera = m_introCameras.playerArmor;
			a_lightRig = m_introCameras.playerArmorLightRig;
			a_animation = ActionSpawn.SPAWN_ARMOR;

			break;
		}
	}

	/// <summary>
	/// The loop leaves a_aiRef set to the last template's Ref, and the companion id is built from
	/// that ref's ShowcaseId.
	/// </summary>
	private string GetIntroId(ref AIRef a_aiRef, KeyData a_keyData, CompanionCard a_card)
	{
		foreach (AISpawner.Template aiRef in a_card.AISpawnerPrefab.Templates)
        {
            a_aiRef = aiRef.Ref;
		}
		return GetIntroId(a_keyData, INTRO_COMPANION_PREFIX + a_aiRef.ShowcaseId);
	}

	/// <summary>
	/// Equipment flagged SkipIntro never yields an id; otherwise the id is returned only when it
	/// has not been played.
	/// </summary>
	private string GetIntroId(KeyData a_keyData, EquipmentCard a_card)
	{
		if (a_card.Equipment.SkipIntro)
		{
			return null;
		}

		return GetIntroId(a_keyData, INTRO_EQUIPMENTCARD_PREFIX + a_card.ShowcaseId);
	}

	/// <summary>
	/// Returns the id of the first template whose AI is not SkipIntro and whose intro has not been
	/// played, and sets a_aiRef to it; null when none qualifies.
	/// </summary>
	private string GetIntroId(ref AIRef a_aiRef, KeyData a_keyData, MonsterCard a_card)
	{
		foreach (AISpawner.Template aiRef in a_card.AISpawnerPrefab.Templates)
        {
            string id = INTRO_MONSTER_PREFIX + aiRef.Ref.ShowcaseId;

            if (!aiRef.Ref.SkipIntro)
            {
                if (GetIntroId(a_keyData, id) != null)
                {
                    a_aiRef = aiRef.Ref;
                    return id;
                }
            }
        }

		return null;
	}

    /// <summary>
    /// A boss template qualifies when ShowBossOnce is false, so it shows every time, or when its
    /// intro has not yet been played. A ShowBossOnce boss with KeyData 1 under its id is passed
    /// over.
    /// </summary>
    private bool CheckBossIntro(ref AIRef a_aiRef, KeyData a_keyData, MonsterCard a_card)
    {
        foreach (AISpawner.Template aiRef in a_card.AISpawnerPrefab.Templates)
        {
            string id = INTRO_MONSTER_PREFIX + aiRef.Ref.ShowcaseId;

            if (aiRef.Ref.Boss)
            {
                if (!aiRef.Ref.ShowBossOnce || GetIntroId(a_keyData, id) != null)
                {
                    a_aiRef = aiRef.Ref;
                    return true;
                }
            }
        }

        return false;
    }

	/// <summary>
	/// Returns null when the stored value is exactly 1 (played) and returns the id for any other
	/// value.
	/// </summary>
	private string GetIntroId(KeyData a_keyData, string a_id)
	{
		return a_keyData.GetInt(a_id) == 1 ? null : a_id;
	}

	/// <summary>
	/// Marks the id as played; GetIntroId returns null for it from then on.
	/// </summary>
	private void RecordPlayedIntro(KeyData a_keyData, string a_id)
	{
		a_keyData.SetInt(a_id, 1);
	}

	/// <summary>
	/// Invoked by name after the camera's ShowTitleTime. On its first call only, it triggers the
	/// title effect at the intro anchor and pushes the showcase menu. It fills that menu with the
	/// AI or equipment, waits for input, and shows a hidden light rig.
	/// </summary>
	public void OnShowCaseTitle()
	{
		if (!m_showcaseMenuTriggered)
		{
			m_showcaseMenuTriggered = true;
			m_waitForShowCase = true;
			m_waitingForIntroInput = true;

			if (!string.IsNullOrEmpty(m_showcaseTitleTrigger))
			{
				Transform transform = m_introTransform ?? LevelManager.Instance.CurrentLevel.PlayerSpawn;
				UIManager.Instance.TriggerEffect(m_showcaseTitleTrigger, new EffectContext()
				{
					Position = transform.position,
					Rotation = transform.rotation,
					Transform = transform
				});
			}

			MenuManager.Instance.Push(m_showcaseMenu);

			if (m_introAIRef != null)
			{
				m_uiShowcase.Set(m_introAIRef);
			}
			else if (m_introEquipment != null)
			{
				m_uiShowcase.Set(m_introEquipment);
			}

			m_uiShowcase.ShowInput(OnShowcaseInput);

			if (m_introLightRigInstance != null && !m_introLightRigInstance.gameObject.activeSelf)
			{
				m_introLightRigInstance.gameObject.SetActive(true);
				m_introLightRigInstance.Show();
			}
		}
	}

	/// <summary>
	/// Invoked by name after the camera's ShowLightRigTime; shows the rig only if it exists and is
	/// still inactive, so a rig already shown by the title is left alone.
	/// </summary>
	public void OnShowCaseLightRig()
	{
		if (m_introLightRigInstance != null && !m_introLightRigInstance.gameObject.activeSelf)
		{
			m_introLightRigInstance.gameObject.SetActive(true);
			m_introLightRigInstance.Show();
		}
	}

	/// <summary>
	/// Called from the showcase UI input; ends LevelTransition's wait for showcase input.
	/// </summary>
	private void OnShowcaseInput()
	{
		m_waitingForIntroInput = false;
	}

	#region ITransition

	public bool Skip
	{
		get { return m_skip; }
	}

	/// <summary>
	/// Waits in game time but ends early once m_skip is set: with a_time 2, a skip at 0.5 s ends
	/// the wait on that frame.
	/// </summary>
	public IEnumerator WaitForSeconds(float a_time)
	{
		float time = Time.time;
		while (!m_skip && Time.time - time < a_time) yield return null;
	}

	/// <summary>
	/// False while a showcase title is waiting, holding the intro camera until OnShowcaseInput
	/// clears the wait or LevelTransition clears it after the fade.
	/// </summary>
	public bool CanProceed
	{
		get { return !m_waitForShowCase; }
	}

    #endregion ITransition

    #region IUISelectionObject

    /// <summary>
    /// Always reports Main; assigned values are ignored.
    /// </summary>
    public SelectionCategory SelectionCategory
    {
        get { return SelectionCategory.Main;  }
        set { }
    }

    #endregion IUISelectionObject
}
