using System;
using System.Collections.Generic;
using System.Linq;
using Fentera;
using Fentera.Data;
using NodeCanvas.Framework;
using UnityEngine;
using System.Collections;
using ParadoxNotion.Serialization;
using UnityEngine.Serialization;

public class Challenge : MonoBehaviour, ISerializationCallbackReceiver, ITaskHolderProxy, ICardHolder, ICardHolderProxy, ICardSetHolder, IStringLibraryOwner, IEncounterSource {
	#region Public fields

	/// Denotes the challenge dungeon type, typically used when loading/saving a challenge, and prefab initiation.
	public enum DungeonType {
		Default = 0,
		Tutorial = 1,
	}

	/// Denotes the success or fail status of this challenge.
	public enum StatusType {
		InProgress = 0,
		Success,
		Fail,
		SuccessToken,
	}
	#endregion

	#region Private fields

	/// SerializeField serialized private fields

	[SerializeField] private int m_version;
	[SerializeField] private ChallengeData m_data;
	[SerializeField] private string m_spriteName;
	[SerializeField, DungeonPrefab("")] private Dungeon m_dungeonPrefab;
	[SerializeField, DungeonPrefab("Tutorial")] private Dungeon m_tutorialDungeonPrefab;
	[SerializeField, AssetLinkType(typeof(EncounterCard))] private CardLink m_campfireCardLink;
	[SerializeField] private StringLink m_campfireLabel;
	[SerializeField] private bool m_hasSandInHourglass;
	[SerializeField, Range(0f, 1f)] private float m_sandTimeProgress;
	[SerializeField] private bool m_pingCampfireButton = true;
	[SerializeField] private float m_pingCampfireHealthThreshold = 30f;
	[SerializeField] private int m_pingCampfireFood = 1;
	[SerializeField] private float m_startingHealth = 100f;
	[SerializeField] private float m_startingMaxHealth = 100f;
	[SerializeField] private BBParameter<int> m_eatRate = 1;
	[SerializeField] private BBParameter<int> m_eatAmount = 1;
	[SerializeField] private BBParameter<float> m_healthFromEating = 5f;
	[SerializeField] private BBParameter<float> m_healthFromStarving = -10f;
	[SerializeField] private int m_startingFood = 20;
	[SerializeField] private int m_startingGold;
	[SerializeField] private int m_startingFame;
	[SerializeField] private string m_leaderboardSuffix;
	[SerializeField] private LeaderboardType m_leaderboardType;
	[SerializeField] private int m_playerStartingDice = 3;
	[SerializeField] private CardSetLink m_defaultEquipmentLink;
	[SerializeField] private Blackboard m_blackboard;
	[SerializeField] private LocalStringLibrary m_stringLibrary;
	[SerializeField] private List<EventListener> m_objectiveEventListeners = new List<EventListener>();
	[SerializeField, HideInInspector] private string m_eatRateString;
	[SerializeField, HideInInspector] private string m_eatAmountString;
	[SerializeField, HideInInspector] private string m_healthFromEatingString;
	[SerializeField, HideInInspector] private string m_healthFromStarvingString;
	[SerializeField] private List<CardLink> m_dealerCards = new List<CardLink>();
	[SerializeField, FormerlySerializedAs("m_decks")] private List<CardSet> m_localDecks = new List<CardSet>();
	[SerializeField] private List<CardSetLink> m_sharedDecks = new List<CardSetLink>();
	[SerializeField, FormerlySerializedAs("m_fallbackCardSets")] private List<CardSet> m_localFallbackCardSets = new List<CardSet>();
	[SerializeField] private List<CardSetLink> m_sharedFallbackCardSets = new List<CardSetLink>();

	[SerializeField] private DeckRecommendationConfig m_recommendedDeckConfig = new DeckRecommendationConfig();
	[SerializeField] private DeckRecommendationConfig m_recommendedLoadoutConfig = new DeckRecommendationConfig();


 	[SerializeField] private BBParameter m_analyticVariable;
 	[SerializeField, HideInInspector] private string m_analyticVariableString;

	[SerializeField, IncludeParseVariables] private List<ObjectiveChannel> m_objectiveChannels = new List<ObjectiveChannel>();


	/// Kallas boss battle Flag
	[SerializeField] private bool m_kallasBossBattle = false;

	#endregion

	#region Private properties

	/// Core object
	private static Challenge m_instance;
	private Card m_card;
	private Dungeon m_dungeon;
	private StatusType m_statusType = StatusType.InProgress;
	private bool m_winGoldToken = false;

	/// Timer
	private float m_timer;

	/// Encounters
	private EncounterCard m_campfireCard;

	/// Failure titles & subtitles
	private IStringLibraryReader m_failureTitle;
	private IStringLibraryReader m_failureSubtitle;

	#endregion

	#region Private static properties

	/// Challenge requirements
	private static TierChallengeRequirement m_tierRequirement = new TierChallengeRequirement();
	private static ChallengeStoryRequirement m_challengeStoryRequirement = new ChallengeStoryRequirement();
	public static readonly int MaxObjectiveChannels = 10;

	#endregion

	#region UnityEvents & Delegates

	/// EventHandler object definition for event system
	public delegate void ChallengeDelegate(Challenge a_challenge);

	/// Called when a challenge is initiated.
	public static ChallengeDelegate OnChallengeInit;

	/// This attribute ensures that the user assigns a dungeon prefab matching the name.
	public class DungeonPrefabAttribute : Attribute {
		public string Name;
		public DungeonPrefabAttribute(string a_name) {
			Name = a_name;
		}
	}

	#endregion

	#region Public classes

	[Serializable]
	public class DeckRecommendationConfig {

		[SerializeField] private List<CardLink> m_recommendedCardLinks = new List<CardLink>();
		[SerializeField] private List<CardLink> m_deprecatedCardLinks = new List<CardLink>();
		[SerializeField] private int m_newCardQuota = 2;
		[SerializeField] private int m_tokenCardQuota = 2;

		public IEnumerable<Card> RecommendedCards { get { return m_recommendedCardLinks.Resolve(); } }
		public IEnumerable<Card> DeprecatedCards { get { return m_deprecatedCardLinks.Resolve(); } }
		public int NewCardQuota { get { return m_newCardQuota; } }
		public int TokenCardQuota { get { return m_tokenCardQuota; } }
	}

	#endregion

	#region Properties

	public static Challenge Instance { get { return m_instance; } }
	public int Version { get { return m_version; } }
	public ChallengeData Data { get { return m_data; } }
	public string Id { get { return Data.Id; } }
	public Dungeon DungeonPrefab { get { return m_dungeonPrefab; } }
	public Dungeon TutorialDungeonPrefab { get { return m_tutorialDungeonPrefab; } }
	public Dungeon Dungeon { get { return m_dungeon; } }
	public float StartingHealth { get { return m_startingHealth; } }
	public float StartingMaxHealth { get { return m_startingMaxHealth; } }
	public int EatRate { get { return m_eatRate.value; } }
	public int EatAmount { get { return m_eatAmount.value; } }
	public float HealthFromEating { get { return m_healthFromEating.value; } }
	public float HealthFromStarving { get { return m_healthFromStarving.value; } }
	public int StartingFood { get { return m_startingFood; } }
	public int StartingGold { get { return m_startingGold; } }
	public int StartingFame { get { return m_startingFame; } }
	public string LeaderboardSuffix { get { return m_leaderboardSuffix; } }
	public LeaderboardType LeaderboardType { get { return m_leaderboardType; } }
	public int PlayerStartingDice { get { return m_playerStartingDice; } }
	public bool KallasBossBattle { get { return m_kallasBossBattle; } }
	public Card Card { get { return m_card; } }
	public ChallengeCard ChallengeCard { get { return m_card as ChallengeCard; } }
	public string SpriteName { get { return m_spriteName; } }
	public PlayerDeckData PlayerDeckData { get { return Data.PlayerDeckData; } }
	public Blackboard Blackboard { get { return m_blackboard; } }
	public StringLibrary StringLibrary { get { return m_stringLibrary; } }
	public StatusType Status { get { return m_statusType; } }
	public DeckRecommendationConfig RecommendedDeckConfig { get { return m_recommendedDeckConfig; } }
	public DeckRecommendationConfig RecommendedLoadoutConfig { get { return m_recommendedLoadoutConfig; } }
	public BBParameter AnalyticVariable { get { return m_analyticVariable; } set { m_analyticVariable = value; } }
	public float Timer { get { return m_timer; } }
	public EncounterCard CampfireCard { get { return m_campfireCard; } }
	public StringLink CampfireLabel { get { return m_campfireLabel; } }
	public bool PingCampfire { get { return m_pingCampfireButton; } }
	public float PingCampfireHealth { get { return m_pingCampfireHealthThreshold; } }
	public int PingCampfireFood { get { return m_pingCampfireFood; } }
	public bool WinGoldToken { get { return m_winGoldToken; } set { m_winGoldToken = value; } }
	public List<ObjectiveChannel> ObjectiveChannels { get { return m_objectiveChannels; } }
	public IStringLibraryReader FailureTitle { get { return m_failureTitle; } }
	public IStringLibraryReader FailureSubtitle { get { return m_failureSubtitle; } }
	public bool HasSand { get { return m_hasSandInHourglass; } }
	public float SandTimeProgress { get { return m_sandTimeProgress; } }
	public bool IsScored { get { return ChallengeCard != null && ChallengeCard.IsScored; } }

	#endregion

	#region Public static methods

	/// Gets the number of challenges that have been completed.
	public static int GetCompletedCount(List<ChallengeData> a_challengeData) {
		// Counts challenges completed at least once; an empty list gives 0.
		int output = 0;

		for (int i = 0, l = a_challengeData.Count; i < l; i++) {
			ChallengeData data = a_challengeData[i];
			if (data.TimesCompleted > 0) {
				output++;
			}
		}

		return output;
	}

	/// Save to profile.
	public static void SaveToProfile(Challenge a_challenge) {
		SaveToProfile(a_challenge.Save());
	}
	public static void SaveToProfile(ChallengeData a_challengeData) {
		// add the challenge data to the profile data
		ProfileData profileData = ProfileManager.Instance.Profile;
		// Replaces the entry whose Id matches, or appends when none does, so the profile holds at
		// most one entry per challenge id as long as it started with none duplicated.
		for (int i = 0; i < profileData.ChallengeData.Count; i++) {
			if (profileData.ChallengeData[i].Id == a_challengeData.Id) {
				profileData.ChallengeData[i] = a_challengeData;
				return;
			}
		}
		profileData.ChallengeData.Add(a_challengeData);
	}

	/// Create a challenge from a supplied prefab and view model.
	public static Challenge Create(Challenge a_prefab, ChallengeCard a_card, ChallengeData a_data) {
		// destroy the previous challenge
		if (Instance != null) {
			Destroy(Instance.gameObject);
		}
		// instantiate and load the challenge
		Challenge challenge = Instantiate(a_prefab);
		// Load runs before the managers are reset, so the dungeon exists and OnChallengeInit has
		// fired by the time Player, ChallengeStats and the blackboards are reset.
		challenge.Load(a_card, a_data);

		// init the challenge
		if (Game.IsDevRun == false) {
			InitDecks(challenge.Data);
		}

		// notify managers
		if (Player.Instance != null) {
			Player.Instance.Reset();
		}
		if (ChallengeStats.Instance != null) {
			ChallengeStats.Instance.Init();
		}
		if (GlobalBlackboardManager.Instance != null) {
			GlobalBlackboardManager.Instance.ResetChallenges();
		}
		
		// destroy the card pool
		UIBossLoadoutState_Category.ClearCardPool();

		// notify controllers
		Fentera.Environment.HourglassController.HasSand = challenge.HasSand;
		Fentera.Environment.HourglassController.Progress = challenge.SandTimeProgress;
		SnekBookController.NextPage();

		return challenge;
	}

	/// Initialise decks from the challenge data.
	public static void InitDecks(ChallengeData a_data) {
		// init encounter cards
		DeckGenerator<EncounterCard>.Data dataE = new DeckGenerator<EncounterCard>.Data() {
			Title = "Challenge Init Encounter",
			SourceCards = Player.Instance.DeckCardSet.Cards,
			DeckData = a_data.PlayerDeckData.EncounterCardData,
		};
		// Encounter and equipment decks both draw from the player's deck card set, while loadouts
		// draw from the loadout card set; each writes into its own part of the player deck data.
		ChallengeInitDeckGenerator<EncounterCard> encounters = new ChallengeInitDeckGenerator<EncounterCard>(dataE);
		encounters.Generate();

		// init equipment cards
		DeckGenerator<EquipmentCard>.Data dataQ = new DeckGenerator<EquipmentCard>.Data() {
			Title = "Challenge Init Equipment",
			SourceCards = Player.Instance.DeckCardSet.Cards,
			DeckData = a_data.PlayerDeckData.EquipmentCardData,
		};
		ChallengeInitDeckGenerator<EquipmentCard> equipment = new ChallengeInitDeckGenerator<EquipmentCard>(dataQ);
		equipment.Generate();

		// init loadout cards
		DeckGenerator<Card>.Data dataL = new DeckGenerator<Card>.Data() {
			Title = "Challenge Init Loadout",
			SourceCards = Player.Instance.LoadoutCardSet.Cards,
			DeckData = a_data.PlayerDeckData.LoadoutCardData,
		};
		ChallengeInitDeckGenerator<Card> loadouts = new ChallengeInitDeckGenerator<Card>(dataL);
		loadouts.Generate();
	}

	/// FTUE content has been moved into the first available challenge.
	public static DungeonType GetDungeonPrefabType(Challenge a_challenge, ChallengeData a_data) {
		// The tutorial dungeon is chosen only for a challenge never completed before and only when
		// a tutorial prefab is assigned; otherwise the default dungeon is used, even on a first
		// run.
		if (a_data.TimesCompleted == 0 && a_challenge.m_tutorialDungeonPrefab != null) {
			return DungeonType.Tutorial;
		}
		return DungeonType.Default;
	}

	/// Check that all challenge data meets the challenge requirements.
	public static IChallengeRequirement CheckRequirements(Challenge a_challenge, List<ChallengeData> a_challengeData) {
		// Order matters: the story requirement is checked first, then the tier, then any
		// requirement components on the challenge object, and the first one that fails is
		// returned. Null means every check passed.
		if (!m_challengeStoryRequirement.Check(a_challenge, a_challengeData)) {
			return m_challengeStoryRequirement;
		}
		if (!m_tierRequirement.Check(a_challenge, a_challengeData)) {
			return m_tierRequirement;
		}
		IChallengeRequirement[] requirements = a_challenge.GetComponents<IChallengeRequirement>();
		for (int i = 0; i < requirements.Length; i++) {
			IChallengeRequirement req = requirements[i];
			if (!req.Check(a_challenge, a_challengeData)) {
				return req;
			}
		}
		return null;
	}

	#endregion

	#region Unity methods

	private void Awake() {
		// The most recently awakened challenge becomes the static instance.
		m_instance = this;

		// inject our string library into the objective channels
		for (int i = 0; i < ObjectiveChannels.Count; i++) {
			// Each channel reads strings from this challenge's library, so this must happen before
			// any channel is used or loaded.
			ObjectiveChannel channel = ObjectiveChannels[i];
			channel.StringLibrary = this.StringLibrary;
		}

		// copy our blackboard into our private members
		UpdateBBFields();
	}

	/// Initialise event listeners, etc.
	private void Start() {
		// subscribe card event listeners
		SubscribeCard();

		// subscribe objectives
		SubscribeObjectives();
	}

	/// <summary>
	/// Shut it down!
	/// </summary>
	private void OnDestroy() {
		// Clears the static instance only if it still points here, so destroying an older
		// challenge after a newer one awoke keeps the newer reference.
		if (this == m_instance) {
			m_instance = null;
		}
		UnsubscribeObjectives();
		UnsubscribeCard();
	}

	private void Update() {
		// Play time advances only while input is recent: once the time since the last button press
		// reaches the manager's idle time, the timer stops. It also stops if either manager is
		// missing.
		if ((InputManager.Instance) && (ChallengeManager.Instance) && InputManager.Instance.TimeSinceAnyButtonDown < ChallengeManager.Instance.IdleTime)
			m_timer += Time.deltaTime;
	}

	#endregion

	#region Save & load methods

	/// Save challenge to ChallengeData.
	public ChallengeData Save() {
		// Returns a new ChallengeData built from the stored one rather than the stored object
		// itself.
		return new ChallengeData(m_data);
	}

	/// Save progress to a challenge save data object.
	public ChallengeSaveData SaveProgress() {
		ChallengeSaveData output = new ChallengeSaveData();

		// current version
		output.Version = m_version;

		// save objective listeners
		for (int i = 0; i < ObjectiveChannels.Count; i++) {
			output.ObjectiveChannelData.Add(ObjectiveChannels[i].Save());
		}

		// save other members
		output.DungeonData = this.Dungeon.Save();
		output.Timer = m_timer;
		// The campfire card is optional, so save data carries its data only when one exists.
		if (CampfireCard != null) {
			output.CampfireCardData = CampfireCard.Save();
		}

		// save challenge set
		output.ChallengeSet = ChallengeManager.Instance.ChallengeSet.AssetId;

		return output;
	}

	/// Load challenge from ChallengeData and ChallengeSaveData.
	public void Load(ChallengeCard a_challengeCard, ChallengeData a_challengeData) {
		m_card = a_challengeCard;
		// Keeps its own copy of the supplied data, so later changes to the caller's object do not
		// reach this challenge.
		m_data = new ChallengeData(a_challengeData);

		// instantiate and initialise the appropriate dungeon prefab
		DungeonType dungeonType = GetDungeonPrefabType(this, Data);
		Dungeon prefab = GetDungeonPrefab(dungeonType);
		// The dungeon is instantiated as a child of this challenge, so it is destroyed along with
		// the challenge.
		Dungeon dungeon = ObjectUtils.Instantiate(prefab, transform, true);
		dungeon.Init(dungeonType);
		m_dungeon = dungeon;


		// invoke event delegate
		if (OnChallengeInit != null) {
			OnChallengeInit.Invoke(this);
		}
	}

	/// Load challenge from ChallengeSaveData.
	public void LoadProgress(ChallengeSaveData a_saveData) {
		// connect to the challenge set that was saved
		ChallengeManager.Instance.SetChallengeSet(a_saveData.ChallengeSet);

		// load challenge objectives
		for (int i = 0; i < a_saveData.ObjectiveChannelData.Count; i++) {
			ObjectiveChannels[i].Load(a_saveData.ObjectiveChannelData[i]);
		}

		// load remaining members
		m_dungeon.Load(a_saveData.DungeonData);
		m_timer = a_saveData.Timer;
		if (a_saveData.CampfireCardData != null) {
			// The campfire card is recreated only when the save held one; otherwise the current
			// campfire card is kept.
			m_campfireCard = Card.Create(a_saveData.CampfireCardData, DeckManager.Instance.CampfireDeck) as EncounterCard;
		}
	}

	#endregion

	#region Public methods

	/// Get a specific type of dungeon prefab.
	public Dungeon GetDungeonPrefab(DungeonType a_dungeonType) {
		switch (a_dungeonType) {
			case DungeonType.Default:
				return m_dungeonPrefab;
			case DungeonType.Tutorial:
				return m_tutorialDungeonPrefab;
			default:
				// Only Default and Tutorial have prefabs; any other value throws.
				throw new ArgumentOutOfRangeException();
		}
	}

	#endregion

	#region Private methods

	/// Subscribe card event listeners.
	private void SubscribeCard() {
		// aggregate event subscription from challenge cards
		if (m_card) {
			m_card.SubscribeEventListeners();
		}
	}

	/// Unsubscribe card event listeners.
	private void UnsubscribeCard() {
		// aggregate event unsubscription from challenge cards
		if (m_card) {
			m_card.UnsubscribeEventListeners();
		}
	}

	/// Subscribe objective event listeners.
	private void SubscribeObjectives() {
		// subscribe event listeners
		EventManager eventManager = EventManager.Instance;
		// With no event manager, no objective listener is set up or subscribed at all.
		if (eventManager != null) {
			foreach (EventListener listener in m_objectiveEventListeners) {
				// subscribe listener to event manager
				listener.Init();
				EventManager.Instance.Subscribe(listener);

				// subscribe the delegate back into the listener
				listener.OnHandleTrigger += HandleObjectiveListener;
			}
		}
	}

	/// Unsubscribe objective event listeners.
	private void UnsubscribeObjectives() {
		// Every listener is unsubscribed here even if subscribing never happened because the event
		// manager was missing.
		foreach (EventListener listener in m_objectiveEventListeners) {
			UnsubscribeObjective(listener);
		}
	}

	/// Unsubscribe an objective even listener.
	public void UnsubscribeObjective(EventListener a_listener) {
		// unsubscribe the listener from the event manager
		EventManager.Unsubscribe(a_listener);

		// unsubscribe delegate from the listener
		a_listener.OnHandleTrigger -= HandleObjectiveListener;
	}

	/// Subscribe to the OnHandleTrigger instead of using a task action, because we don't want to have an action defined in the asset.
	private void HandleObjectiveListener(EventListener a_listener, Agent a_agent, Action<bool> a_callback) {
		if (a_callback != null) {
			// Always reports the trigger as handled successfully.
			a_callback.Invoke(true);
		}
	}

	/// Sets the challenge status, denoting success or failure. Also sets a title and subtitle in the event the challenge fails.
	public void SetStatus(StatusType a_statusType, IStringLibraryReader a_failureTitle = null, IStringLibraryReader a_failureSubtitle = null) {
		m_statusType = a_statusType;
		// Both success kinds post the completion voice trigger; only a failure stores the title
		// and subtitle, so they keep their earlier values after a success.
		if (m_statusType == StatusType.Success || m_statusType == StatusType.SuccessToken) {
			Voice.Instance.PostTrigger(Voice.Trigger.ChallengeComplete);
		} else if (m_statusType == StatusType.Fail) {
			m_failureTitle = a_failureTitle;
			m_failureSubtitle = a_failureSubtitle;
		}
	}

	/// Returns the default dealer's mark from the specific card type.
	public bool HasDealersMark(Card a_card) {
		// Only encounter cards carry the dealer's mark.
		return (a_card is EncounterCard);
	}

	/// Use the blackboard's write function, from now on the blackboard will be the source of truth, not the instantiated instance from id.
	public void UpdateBBFields() {
	 	// After this call the blackboard holds the values for the BBParameter fields.
	 	BBParameter.SetBBFields(this, m_blackboard);
 	}

	#endregion

	#region Public coroutines

	/// Initialise the default player equipment.
	public IEnumerator InitDefaultEquipment(bool a_isFirstChallenge) {
		foreach (Card card in this.DefaultEquipment.Cards) {
			// asset cards driven by the equipment card
			if (a_isFirstChallenge) {
				EquipmentCard equipmentCard = card as EquipmentCard;
				if (equipmentCard != null && equipmentCard.EquipmentCategory == Equipment.EquipmentType.Armour) {
					continue;
				}
			}

			// add equipment
			CardData cardData = card.Save();
			AddEquipment(cardData);
			// Adds one card per frame.
			yield return null;
		}

		// Until the player has set an ethnicity, hood and armour disguises are added after the
		// default equipment.
		if (ProfileManager.Instance.Profile.CustomisationData.EthnicitySet == false) {

			// usually need to wait a frame before mutating the card colliders on the reserve deck or we get an assertion.
			yield return null;

			AddEquipment(CustomisationHelper.Instance.HoodDisguise.CardData);
			AddEquipment(CustomisationHelper.Instance.ArmorDisguise.CardData);
		}
	}

	/// Add the equipment cardas a fake ID, and tell the Player object who was deployed (used for persisting cards over challenges).
	private void AddEquipment(CardData a_data) {
		// Each added card gets a new unique instance id, so the same card data can be added more
		// than once without clashing.
		a_data.InstanceId = System.Guid.NewGuid().ToString();
		a_data.Default = true;
		EquipmentCard card = Card.Create(a_data, DeckManager.Instance.PlayerOutOfActionContainer, false) as EquipmentCard;
		PlayerEquipment.Reserve(card, DeckManager.Instance.ReserveDeck);

		// auto set the last shield
		Inventory.Data inventory = Player.Instance.InventoryData;
		// Only the first shield added becomes the last shield; one that is already set is kept.
		if (inventory.LastShield == null && card.EquipmentCategory == Equipment.EquipmentType.Shield) {
			Inventory.SetLastShield(inventory, card.Equipment as ShieldRef, card);
		}
		// ensure that the default equipment isn't "hidden" for being previously seen
		Player.Instance.SeeCard(card);
	}

	#endregion

	#region Campfire

	/// Create the campfire card.
	public void CreateCampfireCard(CardContainer a_container) {
		EncounterCard prefab = this.CampfireCardPrefab;
		// With no campfire card link resolved, no campfire card is created and any existing one is
		// kept.
		if (prefab != null) {
			m_campfireCard = Card.Create(prefab, a_container) as EncounterCard;
		}
	}

	/// Resolve the campfire card prefab from its GUID link.
	public EncounterCard CampfireCardPrefab {
		get {
			return m_campfireCardLink.Resolve() as EncounterCard;
		}
	}

	#endregion

	#region Cards
	
	/// Resolve the default equipment from its GUID link.
	public CardSet DefaultEquipment {
		get {
			return m_defaultEquipmentLink.Resolve();
		}
	}

	/// Resolve the dealer cards from their GUID links.
	public IEnumerable<Card> DealerCards {
		get {
			return m_dealerCards.Resolve();
		}
	}

	/// Resolve each card set from its GUID link, or return the local card sets.
	public IEnumerable<CardSet> Decks {
		get {
			// Local decks come first, then the shared ones in list order; a shared link that fails
			// to resolve yields whatever Resolve returns.
			for (int i = 0; i < m_localDecks.Count; i++) {
				yield return m_localDecks[i];
			}
			for (int i = 0; i < m_sharedDecks.Count; i++) {
				yield return m_sharedDecks[i].Resolve();
			}
		}
	}

	public int DecksCardCount {
		get {
			int count = 0;
			foreach (CardSet cardSet in Decks) {
				// Counts only encounter cards across all decks.
				count += cardSet.Cards.Count(c => c is EncounterCard);
			}
			return count;
		}
	}

	/// Resolve each fallback card set from its GUID link, or return the local fallback card sets.
	public IEnumerable<CardSet> FallbackCardSets {
		get {
			// Local fallback sets come first, then the shared ones.
			for (int i = 0; i < m_localFallbackCardSets.Count; i++) {
				yield return m_localFallbackCardSets[i];
			}
			for (int i = 0; i < m_sharedFallbackCardSets.Count; i++) {
				yield return m_sharedFallbackCardSets[i].Resolve();
			}
		}
	}

	#endregion

	#region ISerializationCallbackReceiver interface

	/// ISerializationCallbackReceiver interface.
	public void OnBeforeSerialize() {
		// do nothing
	}

	/// ISerializationCallbackReceiver interface.
	public void OnAfterDeserialize() {
		// for game builds, we just assume fields are assigned normally since the string fields are always serialized
		if (JSONSerializer.RuntimeOptimisations && GetInstanceID() > 0) {
			return;
		}

		// parse hidden string fields if they are not empty (when present, they indicate priority to user edits and take precedence over regular BBParameters)
		if (!string.IsNullOrEmpty(m_eatRateString)) {
			m_eatRate = JSONSerializer.Deserialize<BBParameter<int>>(m_eatRateString);
		}
		if (!string.IsNullOrEmpty(m_eatAmountString)) {
			m_eatAmount = JSONSerializer.Deserialize<BBParameter<int>>(m_eatAmountString);
		}
		if (!string.IsNullOrEmpty(m_healthFromEatingString)) {
			m_healthFromEating = JSONSerializer.Deserialize<BBParameter<float>>(m_healthFromEatingString);
		}
		if (!string.IsNullOrEmpty(m_healthFromStarvingString)) {
			m_healthFromStarving = JSONSerializer.Deserialize<BBParameter<float>>(m_healthFromStarvingString);
		}
	
		if (!string.IsNullOrEmpty(m_analyticVariableString)) {
			m_analyticVariable = JSONSerializer.Deserialize<BBParameter>(m_analyticVariableString);
		}

		// Resets the shared serializer context once after all fields are parsed, so state from
		// these deserializations does not leak into the next one.
		JSONSerializer.ResetContext();
	}

	#endregion
	

	#region Interface methods

	// ITaskHolderProxy
	public IEnumerable<ITaskHolder> GetTaskHolders() {
		for (int i = 0; i < m_objectiveEventListeners.Count; i++) {
			EventListener eventListener = m_objectiveEventListeners[i];
			// Null entries in the listener list are skipped.
			if (eventListener != null) {
				yield return eventListener;
			}
		}
	}

	// ICardHolder
	public IEnumerable<Card> GetCards() {
		// Yields the campfire card first, then the dealer cards, skipping any link that does not
		// resolve.
		if (m_campfireCardLink != null) {
			Card card = m_campfireCardLink.Resolve();
			if (card != null) {
				yield return card;
			}
		}
		for (int i = 0; i < m_dealerCards.Count; i++) {
			Card card = m_dealerCards[i].Resolve();
			if (card != null) {
				yield return card;
			}
		}
	}

	/// ICardHolderProxy interface.
	public IEnumerable<ICardHolder> GetCardHolders() {
		// blackboard is a card holder
		if (m_blackboard != null) {
			yield return m_blackboard;
		}

		// dungeon is a card holder
		if (m_dungeonPrefab != null) {
			// Both dungeon prefabs are reported, not just the one a run would use, so card lookups
			// cover tutorial content too.
			foreach (ICardHolder cardHolder in GetDungeonCardHolders(m_dungeonPrefab)) {
				yield return cardHolder;
			}
		}

		// tutorial dungeon is a card holder
		if (m_tutorialDungeonPrefab != null) {
			foreach (ICardHolder cardHolder in GetDungeonCardHolders(m_tutorialDungeonPrefab)) {
				yield return cardHolder;
			}
		}
	}

	/// Get card holders from a dungeon.
	private IEnumerable<ICardHolder> GetDungeonCardHolders(Dungeon a_dungeonPrefab) {
		if (a_dungeonPrefab != null) {
			// dungeon is a card holder
			yield return a_dungeonPrefab;

			// encounter is a card holder
			IEnumerable<ICardHolder> encounterCardHolders = a_dungeonPrefab.GetCardHolders();
			foreach (ICardHolder cardHolder in encounterCardHolders) {
				if (cardHolder != null) {
					yield return cardHolder;
				}
			}
		}
	}

	/// ICardSetHolder implementation
	/// Just a more elegant way of recursing card sets, rather than accumulating objects in an ugly object snaking across multiple function calls via a ref or collection reference, just yield return instead.
	public IEnumerable<CardSet> GetCardSets() {
		// card sets are referenced, and contain cards
		CardSet defaultEquipment = DefaultEquipment;
		if (defaultEquipment != null) {
			yield return defaultEquipment;
		}

		// recursion into decks
		foreach (CardSet deck in Decks) {
			yield return deck;
		}

		// recursion into fallback card sets
		foreach (CardSet fallback in FallbackCardSets) {
			yield return fallback;
		}
	}

	#endregion
}
