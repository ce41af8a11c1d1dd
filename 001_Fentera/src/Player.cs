/*
 * Holds one player's run state as a scene singleton. That state covers the health, max health,
 * food, gold and fame stats, five defence stats built on a child object, the deck, loadout and
 * customisation card sets loaded from the profile, and running totals for scoring. Reset seeds the
 * stats from the current Challenge and wires the handlers that feed the totals.
 * InstantiatePlayerController then links the combat Destroyable to the health stat in both
 * directions. Eating and starving pass the health change through two event triggers before it is
 * applied, and Save and Load copy stats, totals, score and pending tokens to and from PlayerData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Fentera;
using Fentera.Cameras;
using Fentera.Data;
using System.Linq;
using NodeCanvas.Framework;
using Action = System.Action;

/// <summary>
/// Responsible for tracking player stats such as health and food,
/// player cards, equipment and companions, and information about the dungeon crawl.
/// </summary>
public class Player : MonoBehaviour
{
	// Exposed variables
	[SerializeField] private PlayerHealthStat m_health;
	[SerializeField] private PlayerMaxHealthStat m_maxHealth;
	[SerializeField] private PlayerFoodStat m_food;
	[SerializeField] private PlayerGoldStat m_gold;
	[SerializeField] private PlayerFameStat m_fame;

	[SerializeField] private PlayerCamera m_playerCameraPrefab;

	/// <summary>
	/// Bundle asset name of the player controller prefab; LoadPlayerControllerAsync starts loading
	/// it by this string.
	/// </summary>
	[SerializeField] [AssetBundleLink(typeof(PlayerController), "player", true)]
	private string m_playerControllerPrefab;

	[SerializeField] private CardSetLink m_initialDeck;
	[SerializeField] private CardSetLink m_initialLoadout;
	[SerializeField] private PlayerCustomisation m_customisation;
	/// <summary>
	/// Applied to the UI camera's vignette each time ApplyStarve runs, when that camera has a
	/// CameraVignette.
	/// </summary>
	[SerializeField] private CameraVignetteConfig m_starveVignetteConfig; 

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance returns the most recently awakened Player
	/// until it is destroyed.
	/// </summary>
	private static Player m_instance = null;
	private PlayerController m_playerController = null;
	private Destroyable m_destroyable = null;
	/// <summary>
	/// These card sets are child objects built by LoadCardSet; Init destroys any existing one
	/// before loading its replacement.
	/// </summary>
	private PlayerCardSet m_deckCardSet = null;
	private PlayerCardSet m_loadoutCardSet = null;
	private PlayerCardSet m_customisationCardSet = null;
	private CompanionCard m_companionCard = null;
	private PlayerDeathType m_deathType = PlayerDeathType.None;
	/// <summary>
	/// These data objects are what InstantiatePlayerController passes to the controller's
	/// inventory, modifiers and utilities; ClearInventory swaps in a new inventory object rather
	/// than emptying this one.
	/// </summary>
	private Inventory.Data m_inventoryData = new Inventory.Data();
	private Modifiers.Data m_modifiersData = new Modifiers.Data();
	private Utilities.Data m_utilitiesData = new Utilities.Data();
	private Trials.Data m_trialsData = new Trials.Data();
	/// <summary>
	/// Reset points this at the food stat, so from then on UseFuel spends food.
	/// </summary>
	private IntStat m_fuel;
    /// <summary>
    /// Created as components in Awake. The four part stats report their changes to
    /// OnDefenceUpdated, which moves the total's offset.
    /// </summary>
    private PlayerDefenceStat m_defenceArmour = null;
    private PlayerDefenceStat m_defenceHelm = null;
    private PlayerDefenceStat m_defenceShield = null;
    private PlayerDefenceStat m_defenceRings = null;
    private PlayerDefenceStat m_defenceTotal = null;

	// Score properties
	private float m_totalHealingEating = 0f;
	/// <summary>
	/// Healing and damage totals are split by source in OnHealthUpdated, with damage stored as a
	/// positive amount. All are zeroed in Reset and round-trip through Save and Load.
	/// </summary>
	private float m_totalHealingFortune = 0f;
	private float m_totalHealingCombat = 0f;
	private float m_totalHealingOther = 0f;
	private float m_totalDamageEating = 0f;
	private float m_totalDamageFortune = 0f;
	private float m_totalDamageCombat = 0f;
	private float m_totalDamageOther = 0f;
	/// <summary>
	/// Summed by the OnIncreased handlers that Reset assigns to the food, gold and fame stats.
	/// </summary>
	private int m_totalFood = 0;
	private int m_totalGold = 0;
	private int m_totalFame = 0;
	/// <summary>
	/// Incremented on every encounter start and saved with the player data.
	/// </summary>
	private int m_encounterCounter = 0;
	private int m_startingCardsIndex = 0;
	/// <summary>
	/// -1 means no use has been cached; CacheAbilityUse fills these from the equipped artifact and
	/// weapon.
	/// </summary>
	private int m_lastCombatArtifactUsed = -1;
	private int m_lastCombatWeaponUsed = -1;
    private bool m_forfeit = false;
    /// <summary>
    /// True only while OnDamaged passes a forced kill from the Destroyable to the health stat.
    /// </summary>
    private bool m_forceKilled = false;
	/// <summary>
	/// Added to the challenge's starting food in both Reset and InitForCustomisation.
	/// </summary>
	private int m_startingFoodOffset = 0;
    /// <summary>
    /// Seeded from the challenge's starting dice count in Reset.
    /// </summary>
    private int m_diceCount;
    private int m_diceRerolls = 1;
	private PlayerDeckUtils m_playerDeckUtils = new PlayerDeckUtils();
	private List<Card> m_projectedCards = new List<Card>();

	
	//Variables for thief
	private float m_thiefResourceMultiplier = 1;
	private float m_thiefEquipmentMultiplier = 1;
	
	private float m_weaponDamageMultiplier = 1f;
	
	/// <summary>
	/// Replaced by a new ScoreData in Reset; InitScore and AddScore fill it, and Save and Load
	/// carry it.
	/// </summary>
	private ScoreData m_runScore = new ScoreData();

	// Getters
	#region Getters
	public static Player Instance
	{
		get
		{
			return m_instance;
		}
	}

	public PlayerController PlayerController
	{
		get
		{
			return m_playerController;
		}
	}

	public Destroyable Destroyable
	{
		get
		{
			return m_destroyable;
		}
	}

	public PlayerCustomisation Customisation
	{
		get
		{
			return m_customisation;
		}
	}

	public PlayerCardSet DeckCardSet
	{
		get
		{
			return m_deckCardSet;
		}
	}

	public PlayerCardSet LoadoutCardSet
	{
		get
		{
			return m_loadoutCardSet;
		}
	}
	
	public PlayerCardSet CustomisationCardSet
	{
		get
		{
			return m_customisationCardSet;
		}
	}

	public PlayerDeckUtils PlayerDeckUtils
	{
		get
		{
			return m_playerDeckUtils;
		}
	}
	
	public Inventory.Data InventoryData{
		get { return m_inventoryData; }
		set { m_inventoryData = value; }
	}

	public Modifiers.Data ModifiersData
	{
		get { return m_modifiersData; }
		set { m_modifiersData = value; }
	}
	
	public Utilities.Data UtilitiesData
	{
		get { return m_utilitiesData; }
		set { m_utilitiesData = value; }
	}

	public Trials.Data TrialsData
	{
		get { return m_trialsData; }
		set { m_trialsData = value; }
	}
	
	public CompanionCard CompanionCard
	{
		get
		{
			return m_companionCard;
		}
	}

	public PlayerDeathType DeathType
	{
		get
		{
			return m_deathType;
		}
	}

	public int StartingCardsIndex
	{
		get
		{
			return m_startingCardsIndex;
		}
		set
		{
			m_startingCardsIndex = value;
		}
	}

	public delegate int GetFuelDelegate();

	public IntStat Fuel
	{
		get
		{
			return m_fuel;
		}
		set
		{
			m_fuel = value;
		}
	}

	public PlayerFoodStat Food
	{
		get
		{
			return m_food;
		}
	}
	
	public PlayerFameStat Fame
	{
		get
		{
			return m_fame;
		}
	}
	
	public PlayerGoldStat Gold
	{
		get
		{
			return m_gold;
		}
	}

	/// <summary>
	/// Get the player's current health.
	/// </summary>
	public PlayerHealthStat Health
	{
		get
		{
			return m_health;
		}
	}

	/// <summary>
	/// Get the player's maximum health.
	/// </summary>
	public PlayerMaxHealthStat MaxHealth
	{
		get
		{
			return m_maxHealth;
		}
	}

    public PlayerDefenceStat DefenceArmour
    {
        get
        {
            return m_defenceArmour;
        }
    }

    public PlayerDefenceStat DefenceHelm
    {
        get
        {
            return m_defenceHelm;
        }
    }

    public PlayerDefenceStat DefenceShield
    {
        get
        {
            return m_defenceShield;
        }
    }

    public PlayerDefenceStat DefenceRings
    {
        get
        {
            return m_defenceRings;
        }
    }

    public PlayerDefenceStat DefenceTotal
    {
        get
        {
            return m_defenceTotal;
        }
    }

	public float TotalHealingEating
	{
		get
		{
			return m_totalHealingEating;
		}
	}

	public float TotalHealingFortune
	{
		get
		{
			return m_totalHealingFortune;
		}
	}

	public float TotalHealingCombat
	{
		get
		{
			return m_totalHealingCombat;
		}
	}

	public float TotalHealingOther
	{
		get
		{
			return m_totalHealingOther;
		}
	}

	public float TotalDamageEating
	{
		get
		{
			return m_totalDamageEating;
		}
	}

	public float TotalDamageFortune
	{
		get
		{
			return m_totalDamageFortune;
		}
	}

	public float TotalDamageCombat
	{
		get
		{
			return m_totalDamageCombat;
		}
	}

	public float TotalDamageOther
	{
		get
		{
			return m_totalDamageOther;
		}
	}

	public int TotalFood
	{
		get
		{
			return m_totalFood;
		}
	}
	
	public int TotalGold
	{
		get
		{
			return m_totalGold;
		}
	}
	
	public int TotalFame
	{
		get
		{
			return m_totalFame;
		}
	}

	public int LastCombatArtifactUsed
	{
		get
		{
			return m_lastCombatArtifactUsed;
		}
	}

	public int LastCombatWeaponUsed
	{
		get
		{
			return m_lastCombatWeaponUsed;
		}
	}

	/// <summary>
	/// Resolves the link on every read rather than caching the card set.
	/// </summary>
	public CardSet InitialDeck
	{
		get
		{
			return m_initialDeck.Resolve();
		}
	}

	public CardSet InitialLoadout
	{
		get
		{
			return m_initialLoadout.Resolve();
		}
	}

    public bool Forfeit
    {
        get
        {
            return m_forfeit;
        }
        set
        {
            m_forfeit = value;
        }
    }
    
    /// <summary>
    /// Lets code reacting to the health change inside OnDamaged tell a forced kill from ordinary
    /// damage.
    /// </summary>
    public bool ForceKilled
    {
    	get
    	{
    		return m_forceKilled;
    	}
    }

	public int StartingFoodOffset
	{
		get
		{
			return m_startingFoodOffset;
		}
		set
		{
			m_startingFoodOffset = value;
		}
	}
    public int DiceCount
    {
        get
        {
            return m_diceCount;
        }
        set
        {
            m_diceCount = value;
        }
    }
    
    public int DiceRerolls
    {
    	get
    	{
    		return m_diceRerolls;
    	}
    }

	public float ThiefResourceMultiplier
	{
		get
		{
			return m_thiefResourceMultiplier;
		}
		set
		{
			m_thiefResourceMultiplier = value;
		}
	}
	
	public float ThiefEquipmentMultiplier
	{
		get
		{
			return m_thiefEquipmentMultiplier;
		}
		set
		{
			m_thiefEquipmentMultiplier = value;
		}
	}
	
	public float WeaponDamageMultiplier{
		get{
			return m_weaponDamageMultiplier;
		}
		set{
			m_weaponDamageMultiplier = value;
		}
	}
	
	public ScoreData RunScore
	{
		get
		{
			return m_runScore;
		}
	}
	#endregion

	/// <summary>
	/// Called when the script instance is being loaded.
	/// </summary>
	private void Awake()
	{
		// Registers this instance as the singleton before any other setup.
		m_instance = this;

		// Defence stats live as components on a child object placed at the player's origin with
		// identity rotation and unit scale.
		GameObject defenceGO = new GameObject("Defence");
		Transform defenceTransform = defenceGO.transform;
		defenceTransform.parent = transform;
		defenceTransform.localPosition = Vector3.zero;
		defenceTransform.localRotation = Quaternion.identity;
		defenceTransform.localScale = Vector3.one;
		m_defenceArmour = defenceGO.AddComponent<PlayerDefenceArmourStat>();
		m_defenceHelm = defenceGO.AddComponent<PlayerDefenceHelmStat>();
		m_defenceShield = defenceGO.AddComponent<PlayerDefenceShieldStat>();
		m_defenceRings = defenceGO.AddComponent<PlayerDefenceRingsStat>();
		m_defenceTotal = defenceGO.AddComponent<PlayerDefenceTotalStat>();

        // Only the four part stats are subscribed; each forwards its change to OnDefenceUpdated,
        // which adjusts the total's offset.
        m_defenceArmour.OnUpdated += OnDefenceArmourUpdated;
        m_defenceHelm.OnUpdated += OnDefenceHelmUpdated;
        m_defenceShield.OnUpdated += OnDefenceShieldUpdated;
        m_defenceRings.OnUpdated += OnDefenceRingsUpdated;

		// Lets the encounter tree ask whether the player may enter a node; the hook is removed in
		// OnDestroy.
		EncounterTree.CanEnterNode += CanEnterNode;
	}

	/// <summary>
	/// Called on the frame when a script is enabled just before any of the Update methods is called the first time.
	/// </summary>
	private void Start()
	{
		// Counts encounters and watches max health for the voice cue on reductions.
		Encounter.OnEncounterStart += OnEncounterStarted;
		m_maxHealth.OnUpdated += OnMaxHealthChanged;
	}
    
	/// <summary>
	/// Called when the MonoBehaviour will be destroyed.
	/// </summary>
	private void OnDestroy()
	{
		Encounter.OnEncounterStart -= OnEncounterStarted;
		EncounterTree.CanEnterNode -= CanEnterNode;
		m_instance = null;
	}

    private bool CanEnterNode()
    {
        // Entry needs health above zero and, when a challenge exists, a challenge that has not
        // failed; with no challenge only health is checked.
        return(Health.Get() > 0 && (Challenge.Instance == null
               || Challenge.Instance.Status != Challenge.StatusType.Fail));
    }
    
	/// <summary>
	/// Equip a companion to the player.
	/// </summary>
	/// <param name="a_player">The player to recieve the companion.</param>
	/// <param name="a_companionCard">The companion card for the companion.</param>
	public static void EquipCompanion(Player a_player, CompanionCard a_companionCard)
	{
		// Only stores the card; no other player state changes.
		a_player.m_companionCard = a_companionCard;
	}

	/// <summary>
	/// Unequip the current companion from the player.
	/// </summary>
	/// <param name="a_player">The player currently holding the companion.</param>
	public static void UnequipCompanion(Player a_player)
	{
		a_player.m_companionCard = null;
	}

	/// <summary>
	/// Clear the player's inventory.
	/// </summary>
	public void ClearInventory()
	{
		// Swaps in a new data object rather than emptying the current one, so anything still
		// holding the old object keeps its contents.
		m_inventoryData = new Inventory.Data();
	}
	
	/// <summary>
	/// Initialise the player.
	/// </summary>
	public void Init()
	{
		// Dev runs skip the profile and keep whatever card sets already exist; the customisation
		// is initialised either way.
		if (!Game.IsDevRun)
		{
			ProfileData profile = ProfileManager.Instance.Profile;

			// Each old set is destroyed before reloading, so repeated Init calls do not pile up
			// child card set objects.
			if (m_deckCardSet != null)
			{
				Destroy(m_deckCardSet.gameObject);
			}
			m_deckCardSet = LoadCardSet("PlayerDeckCardSet", profile.DeckCardSetData);
			
			if (m_loadoutCardSet != null)
			{
				Destroy(m_loadoutCardSet.gameObject);
			}
			m_loadoutCardSet = LoadCardSet("PlayerLoadoutCardSet", profile.LoadoutCardSetData);

  			if (m_customisationCardSet != null)
			{
				Destroy(m_customisationCardSet.gameObject);
			}
			m_customisationCardSet = LoadCardSet("CustomisationCardSet", profile.CustomisationCardSetData);
        }
		
        m_customisation.Init();
	}
	
	/// <summary>
	/// Inits a new player by creating the initial card sets;
	/// </summary>
	public void InitNewPlayer()
	{
		// Uses the current profile; the overload writes the starting deck and loadout into
		// whichever profile it is given.
		ProfileData profile = ProfileManager.Instance.Profile;

		InitNewPlayer(profile);
	}

	public void InitNewPlayer(ProfileData a_profile)
	{

		a_profile.DeckCardSetData = InitCardSet(InitialDeck, a_profile);
		a_profile.LoadoutCardSetData = InitCardSet(InitialLoadout, a_profile);
  	}

	/// <summary>
	/// Marks every non-null card in the set as seen in the given profile. It then saves the set and
	/// gives each saved card entry a new GUID instance id, so two copies of one card get distinct
	/// ids.
	/// </summary>
	private CardSetData InitCardSet(CardSet a_cardSet, ProfileData profileData)
	{
		foreach (Card card in a_cardSet.Cards)
		{
			if (card != null)
			{
				SeeCard(card, profileData);
			}
		}

		CardSetData data = a_cardSet.Save();
		for (int i = 0; i < data.CardData.Count; i++)
		{
			CardData cardData = data.CardData[i];

			cardData.InstanceId = Guid.NewGuid().ToString();
		}
		return data;
	}

	/// <summary>
	/// Initialise the player from a challenge completion prior.
	/// </summary>
	/// <param name="a_prevChallenge">The previous challenge to initialise from.</param>
	public void InitForCustomisation(Challenge a_prevChallenge)
	{
		// Unlike Reset, this only seeds the five stats; handlers, defences, dice and score are not
		// touched.
		m_health.Init(a_prevChallenge.StartingHealth);
		m_food.Init(a_prevChallenge.StartingFood + m_startingFoodOffset);
		m_gold.Init(a_prevChallenge.StartingGold);
		m_maxHealth.Init(a_prevChallenge.StartingMaxHealth);
		m_fame.Init(a_prevChallenge.StartingFame);
	}

	/// <summary>
	/// Reset the player.
	/// </summary>
	public void Reset()
	{
		if (!Game.IsDevRun)
		{
			m_startingCardsIndex = 0;
		}
		else
		{
			m_startingCardsIndex = 0;
		}

		// Clearing the death type lets Die record a new death for this run.
		m_deathType = PlayerDeathType.None;
		// Needs Challenge.Instance. Health is set before max health here and is clamped against it
		// at the end.
		m_health.Init(Challenge.Instance.StartingHealth);
		m_food.Init(Challenge.Instance.StartingFood + m_startingFoodOffset);
        // From here Fuel and Food are the same stat.
        Fuel = Food;
		m_gold.Init(Challenge.Instance.StartingGold);
		m_maxHealth.Init(Challenge.Instance.StartingMaxHealth);
		m_diceCount = Challenge.Instance.PlayerStartingDice;
		m_fame.Init(Challenge.Instance.StartingFame);
        m_forfeit = false;
        m_forceKilled = false;
		Inventory.ClearLastShield(InventoryData);
		
		m_totalHealingEating = m_totalHealingFortune = m_totalHealingCombat = m_totalHealingOther = 0f;
		m_totalDamageEating = m_totalDamageFortune = m_totalDamageCombat = m_totalDamageOther = 0f;
		// These handlers are assigned, not added, so any earlier subscribers are dropped. That
		// includes the Destroyable link that InstantiatePlayerController adds to health updates,
		// so Reset has to run before the controller is instantiated for that link to survive.
		m_health.OnUpdated = OnHealthUpdated;
		m_totalFood = 0;
		m_food.OnIncreased = OnFoodIncreased;
		m_totalGold = 0;
		m_gold.OnIncreased = OnGoldIncreased;
		m_totalFame = 0;
		m_fame.OnIncreased = OnFameIncreased;

        // Defence stats restart at zero each run.
        m_defenceArmour.Init(0f);
        m_defenceHelm.Init(0f);
        m_defenceShield.Init(0f);
        m_defenceRings.Init(0f);
        m_defenceTotal.Init(0f);
        
        // -1 marks that no ability use has been cached for this run.
        m_lastCombatArtifactUsed = -1;
        m_lastCombatWeaponUsed = -1;
        
        m_runScore = new ScoreData();

		// Example: starting health 12 with starting max health 10 leaves health at 10.
		if(m_health.Get() > m_maxHealth.Get())
		{
			m_health.Set(m_maxHealth.Get());
		}
	}

	/// <summary>
	/// Saves the player's persistent data.
	/// </summary>
	/// <returns>The player's data.</returns>
	public PlayerData Save()
	{
		// Max health and the defences save their base value, while health, food, gold and fame
		// save their current value.
		PlayerData data = new PlayerData();

		data.MaxHealth = MaxHealth.BaseValue;
		data.Health = Health.Get();
		data.Food = Food.Get();
		data.Gold = Gold.Get();
        data.Fame = Fame.Get();
        data.DefenceArmour = DefenceArmour.BaseValue;
        data.DefenceHelm = DefenceHelm.BaseValue;
        data.DefenceShield = DefenceShield.BaseValue;
        data.DefenceRings = DefenceRings.BaseValue;
        data.DefenceTotal = DefenceTotal.BaseValue;
		data.TotalHealingEating = m_totalHealingEating;
		data.TotalHealingFortune = m_totalHealingFortune;
		data.TotalHealingCombat = m_totalHealingCombat;
		data.TotalHealingOther = m_totalHealingOther;
		data.TotalDamageEating = m_totalDamageEating;
		data.TotalDamageFortune = m_totalDamageFortune;
		data.TotalDamageCombat = m_totalDamageCombat;
		data.TotalDamageOther = m_totalDamageOther;
		data.TotalFood = m_totalFood;
		data.TotalGold = m_totalGold;
		data.TotalFame = m_totalFame;
		data.EncounterCounter = m_encounterCounter;
		data.RunScore = m_runScore;

		// The last shield is saved only when it holds a card.
		Shield.Data lastShield = InventoryData.LastShield;
		if (lastShield != null && lastShield.Card != null)
		{
			data.LastShieldCardData = InventoryData.LastShield.Card.Save();
		}

		// Each pending token is saved as its owner id plus its BoneIndex, stored under BowlIndex;
		// RefreshTokenBowl reverses this on load.
		foreach(var token in TokenManager.Instance.Pending)
		{
			TokenOwnerData tokenData = new TokenOwnerData();
			tokenData.Id = token.Owner.Id;
			TokenInstanceData tokenInstanceData = new TokenInstanceData();
			tokenInstanceData.BowlIndex = token.BoneIndex;
			tokenData.TokenInstanceData = tokenInstanceData;
			data.TokenOwnerData.Add(tokenData);
		}

		// Assumes Challenge.Instance is set. GoldTokenLost is true when no pending challenge token
		// belongs to the challenge card's token owner prefab, and it keeps its default when the
		// card has no token owner.
		ChallengeCard challengeCard = Challenge.Instance.ChallengeCard;
		if (challengeCard.TokenOwner != null)
		{
			TokenOwner challengeCardOwnerPrefab = Token.GetTokenOwnerPrefab(challengeCard.TokenOwner);
			data.GoldTokenLost = !TokenManager.Instance.PendingChallengeTokens.Any((Token t) => t.Owner == challengeCardOwnerPrefab);
		}

		return data;
	}

	/// <summary>
	/// Loads the player from persistent data.
	/// </summary>
	/// <param name="a_data">The player's data.</param>
	public void Load(PlayerData a_data)
	{
		//Food needs to be called before MaxHealth.. 
		Food.Init(a_data.Food);
		MaxHealth.Init(a_data.MaxHealth);
		Health.Init(a_data.Health);
		Gold.Init(a_data.Gold);
		Fame.Init(a_data.Fame);
        // The total is loaded first. Each part is then loaded and its value passed to its update
        // handler, which adds it to the total's offset. Example: a saved armour of 4 gives current
        // 4 and diff 4, so the offset grows by 4.
        DefenceTotal.Init(a_data.DefenceTotal);
        DefenceArmour.Init(a_data.DefenceArmour);
        OnDefenceArmourUpdated(null, DefenceArmour.Get());
        DefenceHelm.Init(a_data.DefenceHelm);
        OnDefenceHelmUpdated(null, DefenceHelm.Get());
        DefenceShield.Init(a_data.DefenceShield);
        OnDefenceShieldUpdated(null, DefenceShield.Get());
        DefenceRings.Init(a_data.DefenceRings);
        OnDefenceRingsUpdated(null, DefenceRings.Get());
		m_totalHealingEating = a_data.TotalHealingEating;
		m_totalHealingFortune = a_data.TotalHealingFortune;
		m_totalHealingCombat = a_data.TotalHealingCombat;
		m_totalHealingOther = a_data.TotalHealingOther;
		m_totalDamageEating = a_data.TotalDamageEating;
		m_totalDamageFortune = a_data.TotalDamageFortune;
		m_totalDamageCombat = a_data.TotalDamageCombat;
		m_totalDamageOther = a_data.TotalDamageOther;
		m_totalFood = a_data.TotalFood;
		m_totalGold = a_data.TotalGold;
		m_totalFame = a_data.TotalFame;
		m_encounterCounter = a_data.EncounterCounter;
		m_runScore = a_data.RunScore;

		// Rebuilds the pending tokens that Save wrote.
		RefreshTokenBowl(a_data);
	}

	public void RefreshTokenBowl(PlayerData a_data)
	{
		// A null data object is ignored, and saved owner ids that resolve to no prefab are
		// skipped.
		if(a_data!= null)
		{

			foreach (TokenOwnerData tokenData in a_data.TokenOwnerData)
			{
				TokenOwner tokenOwnerPrefab = TokenOwner.GetTokenOwnerById(tokenData.Id);

				if (tokenOwnerPrefab != null)
				{
					// A new owner is instantiated for each saved token. Its instance is added to
					// the pending list and given the saved bowl index before the bet is inserted.
					TokenOwner tokenOwner = GameObject.Instantiate<TokenOwner>(tokenOwnerPrefab);
					tokenOwner.BuildTokenInstance();

					var data = tokenData.TokenInstanceData;
					TokenManager.Instance.Pending.Add(tokenOwner.TokenInstance);
					tokenOwner.TokenInstance.BoneIndex = data.BowlIndex;
					TokenManager.Instance.InsertBet(tokenOwner.TokenInstance);
				}
			}
		}
	}
	
	public void InstantiatePlayerCamera()
	{
		// An existing camera is destroyed with an error logged, then a new one is made from the
		// prefab.
		if(PlayerCamera.Instance != null)
		{
            Debug.LogError("There is a player camera already in the scene, the existing camera will be replaced.");
            GameObject.Destroy(PlayerCamera.Instance.gameObject);
		}
		GameObject.Instantiate<PlayerCamera>(m_playerCameraPrefab);
	}

	public AssetBundleLoadAssetOperation LoadPlayerControllerAsync()
	{
		// Starts the bundle load and returns the operation; the caller passes the loaded prefab to
		// InstantiatePlayerController.
		return AssetBundleManager.Instance.LoadAssetAsync<GameObject>(m_playerControllerPrefab);
	}

	public void InstantiatePlayerController(PlayerController playerControllerPrefab)
	{
		// Spawns at the current level's spawn point, so a level must already be loaded.
		Transform playerSpawn = LevelManager.Instance.CurrentLevel.PlayerSpawn;
		m_playerController = GameObject.Instantiate<PlayerController>(playerControllerPrefab, playerSpawn.position, playerSpawn.rotation);
	
		m_destroyable = m_playerController.GetComponent<Destroyable>();
		// The combat Destroyable starts from the player's max and current health. Its damage, heal
		// and max health events write back to the stats, while health updates push back to the
		// Destroyable.
		m_destroyable.MaxHealth.BaseValue = MaxHealth.Get();
		m_destroyable.CurrentHealth = m_health.Get();
		
		m_destroyable.OnDamaged += OnDamaged;
		m_destroyable.OnHealed += OnHealed;
		m_destroyable.OnMaxHealthChanged += OnMaxHealthChangedInCombat;
		
		m_health.OnUpdated += m_destroyable.UpdateHealthFromPlayer;

        // The controller's subsystems are initialised from the data objects this Player holds,
        // before its model and combat are set up.
        m_playerController.Inventory.Init(m_inventoryData);
        m_playerController.Modifiers.Init(m_modifiersData);
        m_playerController.Utilities.Init(m_utilitiesData);
		m_playerController.InitModel();
		m_playerController.InitPlayerCombat();
	}

	private PlayerCardSet LoadCardSet(string a_name, CardSetData a_data)
	{
		// Each set is a new child object of the player, named after its role and loaded from the
		// saved data.
		PlayerCardSet cardSet = new GameObject().AddComponent<PlayerCardSet>();
		cardSet.gameObject.name = a_name;
		cardSet.transform.parent = transform;
		cardSet.transform.localPosition = Vector3.zero;
		
		cardSet.Load(a_data);
		return cardSet;
	}

	#region Events

	/// <summary>
	/// Eat food.
	/// </summary>
	/// <param name="a_callback">The callback fired when eating has been processed.</param>
	public void Eat(Action a_callback)
	{
		// Starts from the challenge's health from eating. The value passes through two event
		// triggers before ApplyEat applies it.
		float health = Challenge.Instance.HealthFromEating;
		ModifyHealthFromEating1(health, a_callback);
	}

	/// <summary>
	/// Modify the amount of health from eating using a graph
	/// </summary>
	/// <param name="a_health">The amount of health.</param>
	/// <param name="a_callback">The callback fired after the graph has been processed.</param>
	private void ModifyHealthFromEating1(float a_health, Action a_callback)
	{
		// The FloatAgent carries the value through the trigger so listeners can change it. The
		// completion delegate reads it back and moves on to the next stage.
		var floatAgent = EventManager.GetAgent<FloatAgent>();
		floatAgent.Set(a_health);
		
		EventManager.Trigger<CardGroupEventOnModifyHealthFromEating>(Agent.Make(floatAgent), delegate (Agent c)
			{
				ModifyHealthFromEating2(floatAgent.Get(), a_callback);
			}
		);
	}

	/// <summary>
	/// Modify the amount of health from eating using simple events.
	/// </summary>
	/// <param name="a_health">The amount of health.</param>
	/// <param name="a_callback">The callback fired after the events have been processed.</param>
	private void ModifyHealthFromEating2(float a_health, Action a_callback)
	{
		var floatAgent = EventManager.GetAgent<FloatAgent>();
		floatAgent.Set(a_health);
		
		// Second stage, the same pattern with simple events; the result goes to ApplyEat.
		EventManager.Trigger<SimpleEventOnModifyHealthFromEating>(Agent.Make(floatAgent), delegate(Agent c)
		{
			ApplyEat(floatAgent.Get(), a_callback);
		});
	}
	
	/// <summary>
	/// Applies the players health.
	/// </summary>
	/// <param name="a_health">The amount of health.</param>
	/// <param name="a_callback">The callback fired after the health has been applied.</param>
	private void ApplyEat(float a_health, Action a_callback)
	{
		// Eating never lowers health: a modified value below zero becomes zero. Example: 5 changed
		// by a card to -2 applies 0.
		a_health = Mathf.Max(0, a_health);
		// The caller's callback is handed to Set wrapped as an Action<Agent>, so it runs when Set
		// invokes it. A null callback passes null.
		Health.Set(Health.Get() + a_health, a_callback == null? null: new Action<Agent>(delegate(Agent a)
		{
			a_callback();
		}), new HealthFromEating());
	}
    
    public void UseFuel()
    {
        // Stops at zero: with no fuel left this does nothing.
        IntStat fuel = Player.Instance.Fuel;
        if (fuel.Get() > 0)
            fuel.Set(Fuel.Get() - 1);
    }
	
	public delegate void StarveDelegate();
	/// <summary>
	/// Fired at the start of Starve, before the health value is modified.
	/// </summary>
	public StarveDelegate OnStarve;

	/// <summary>
	/// Starve.
	/// </summary>
	/// <param name="a_callback">The callback fired when we have finished starving.</param>
	public void Starve(Action a_callback)
	{
		// Starts from the challenge's health from starving, which passes through two triggers in
		// the same way as eating.
		float health = Challenge.Instance.HealthFromStarving;
		
		if( OnStarve != null )
		{
			OnStarve();
		}

		ModifyHealthFromStarving1(health, a_callback);
	}

	/// <summary>
	/// Modify the amount of health from starving using a graph.
	/// </summary>
	/// <param name="a_health">The amount of health.</param>
	/// <param name="a_callback">The callback fired after the graph has been processed.</param>
	private void ModifyHealthFromStarving1(float a_health, Action a_callback)
	{
		// Same two-stage modification as eating, using the starving events; the result goes to
		// ApplyStarve.
		var floatAgent = EventManager.GetAgent<FloatAgent>();
		floatAgent.Set(a_health);
		
		EventManager.Trigger<CardGroupEventOnModifyHealthFromStarving>(Agent.Make(floatAgent), delegate (Agent c)
		{
			ModifyHealthFromStarving2(floatAgent.Get(), a_callback);
		}
		);
	}

	/// <summary>
	/// Modify the amount of health from starving using simple events.
	/// </summary>
	/// <param name="a_health">The amount of health.</param>
	/// <param name="a_callback">The callback fired after the events have been processed.</param>
	private void ModifyHealthFromStarving2(float a_health, Action a_callback)
	{
		var floatAgent = EventManager.GetAgent<FloatAgent>();
		floatAgent.Set(a_health);
		
		EventManager.Trigger<SimpleEventOnModifyHealthFromStarving>(Agent.Make(floatAgent), delegate(Agent c)
		{
			ApplyStarve(floatAgent.Get(), a_callback);
		}
		);
	}

	/// <summary>
	/// Applies play health
	/// </summary>
	/// <param name="a_health">The amount of health.</param>
	/// <param name="a_callback">The callback fired after the health has been applied.</param>
	void ApplyStarve(float a_health, Action a_callback)

	{
		// Unlike ApplyEat there is no clamp here. The voice cue plays only when the value would
		// lower health.
		if( Voice.Instance != null && a_health < 0 )
		{
			Voice.Instance.PostTrigger(Voice.Trigger.Starving);
		}

		// Assumes UI3D and its UI camera exist; the vignette is applied only when that camera has
		// one.
		CameraVignette cameraVignette = UI3D.Instance.UICamera.GetComponent<CameraVignette>();

		if( cameraVignette != null )
		{
			cameraVignette.SetConfig(m_starveVignetteConfig);
		}

		
		// Tagged as HealthFromEating, so OnHealthUpdated counts starvation in the eating totals.
		// The callback runs right after Set rather than being passed to it.
		Health.Set(Health.Get() + a_health, null, new HealthFromEating());

		if (a_callback != null)
		{
			a_callback();
		}
	}
	
	/// <summary>
	/// Called when we are damaged in combat.
	/// </summary>
	/// <param name="a_destroyable">The destroyable that is being damaged.</param>
	/// <param name="a_damage">The damage.</param>
	private void OnDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage)
	{
        // ForceKilled is true only for the duration of this Set, so handlers it triggers can read
        // it.
        m_forceKilled = a_destroyable.ForceKilled;
		// The Destroyable already holds the new health; the stat is set to match and tagged as
		// combat.
		Health.Set(a_destroyable.CurrentHealth, null, new HealthFromCombat());
        m_forceKilled = false;
	}
	
	/// <summary>
	/// Called when healed when in combat.
	/// </summary>
	/// <param name="a_destroyable">The destroyable that is being healed.</param>
	/// <param name="a_heal">The heal.</param>
	private void OnHealed(Destroyable a_destroyable, Destroyable.Heal a_heal)
	{
		Health.Set(a_destroyable.CurrentHealth, null, new HealthFromCombat());
	}

	/// <summary>
	/// Called when max health is changed.
	/// </summary>
	/// <param name="a_destroyable">The destroyable that is being changed.</param>
	private void OnMaxHealthChangedInCombat(Destroyable a_destroyable)
	{
		// Copies the Destroyable's new max first, then its current health tagged as combat.
		MaxHealth.Set(a_destroyable.MaxHealth);
		Health.Set(a_destroyable.CurrentHealth, null, new HealthFromCombat());
	}

    /// <summary>
    /// Marker sources: OnHealthUpdated sorts a change into the eating or combat totals by testing
    /// for these types.
    /// </summary>
    public struct HealthFromEating : IStatModSource
    {
        public IStatModSource StatModSource { get { return this; } }
    }

    public struct HealthFromCombat : IStatModSource
    {
        public IStatModSource StatModSource { get { return this; } }
    }
	
	#endregion

	/// <summary>
	/// Called when an encounter is started.
	/// </summary>
	/// <param name="a_encounter">The encounter.</param>
	private void OnEncounterStarted(Encounter a_encounter)
	{
		++m_encounterCounter;
	}

	/// <summary>
	/// Kill the player.
	/// </summary>
	/// <param name="a_deathType">The type of death.</param>
	public void Die( PlayerDeathType a_deathType , bool a_transition = true )
	{
		// Only the first death is recorded; later calls do nothing until Reset clears the death
		// type.
		if( m_deathType == PlayerDeathType.None )
		{
			m_deathType = a_deathType;

			// A death while on the map sets the post state's death menu delay flag.
			if(Game.Instance.ActiveGameState is GameState_Map)
			{
				GameState_Post.m_deathMenuDelay = true;
			}

            // With a_transition false the death is recorded but the game state stays as it is.
            if( a_transition )
            {
				Game.Instance.SetActiveGameState<GameState_Post>();
            }
		}
	}
	
	/// <summary>
	/// Caches the use of equipment during battle for the purpose of tracking achievements.
	/// </summary>
	public void CacheAbilityUse()
	{
		// Both start at -1, so a missing controller, inventory, equipment or ability leaves -1.
		m_lastCombatArtifactUsed = -1;
		m_lastCombatWeaponUsed = -1;
		
		if (PlayerController.Instance != null)
		{
			Inventory inventory = PlayerController.Instance.Inventory;
			if (inventory != null)
			{
				CacheAbilityUse(inventory.Artifact, ref m_lastCombatArtifactUsed);
				CacheAbilityUse(inventory.Weapon, ref m_lastCombatWeaponUsed);
			}
		}
	}
	
	/// <summary>
	/// Caches the use of an ability.
	/// </summary>
	/// <param name="a_equipment">The equipment to cache usage from.</param>
	/// <param name="a_useCount">Where to cache use.</param>
	private void CacheAbilityUse(Equipment a_equipment, ref int a_useCount)
	{
		if (a_equipment != null)
		{
			// Copies the ability's use count into whichever field was passed by reference.
			Ability ability = a_equipment.GetComponent<Ability>();
			if (ability != null)
			{
				a_useCount = ability.Used;
			}
		}
	}
	
	/// <summary>
	/// Save the deck.
	/// </summary>
	public void SaveDeckCardSet()
	{
		ProfileData data = ProfileManager.Instance.Profile;
		// The deck is saved into the profile, then each challenge's saved encounter, equipment and
		// companion card lists are refreshed against it.
		data.DeckCardSetData = DeckCardSet.Save();
		for (int i = 0; i < data.ChallengeData.Count; i++)
		{
			ChallengeData challengeData = data.ChallengeData[i];
			PlayerDeckUtils.RefreshDeckData(challengeData.PlayerDeckData.EncounterCardData, DeckCardSet);
			PlayerDeckUtils.RefreshDeckData(challengeData.PlayerDeckData.EquipmentCardData, DeckCardSet);
			PlayerDeckUtils.RefreshDeckData(challengeData.PlayerDeckData.CompanionCardData, DeckCardSet);
		}
	}
	
	/// <summary>
	/// Save the loadout.
	/// </summary>
	public void SaveLoadoutCardSet()
	{
		ProfileData data = ProfileManager.Instance.Profile;
		// Same as SaveDeckCardSet, but for the loadout and each challenge's loadout list only.
		data.LoadoutCardSetData = LoadoutCardSet.Save();
		for (int i = 0; i < data.ChallengeData.Count; i++)
		{
			ChallengeData challengeData = data.ChallengeData[i];
			PlayerDeckUtils.RefreshDeckData(challengeData.PlayerDeckData.LoadoutCardData, LoadoutCardSet);
		}
	}
	
	/// <summary>
	/// Get the number of unlocked cards for a given card type.
	/// </summary>
	/// <param name="a_type">The card type.</param>
	/// <returns>The number of unlocked cards.</returns>
	public int GetUnlockedCardCount(Type a_type)
	{
		int count = 0;
		
		// Counts every matching card in the initial deck, then every non-hidden matching reward
		// card from each token owner in the profile. Unknown owner ids are skipped and duplicates
		// count each time. Example: two matching starting cards and one matching reward give 3.
		foreach (Card card in InitialDeck.Cards)
		{
			if (a_type.IsInstanceOfType(card))
			{
				++count;
			}
		}

		foreach (string tokenId in ProfileManager.Instance.Profile.TokenOwners)
		{
			TokenOwner owner = TokenOwner.GetTokenOwnerById(tokenId);
			if (owner != null)
			{
				foreach (CardRewards.Entry addCard in owner.GetRewardAddCards())
				{
					if (!addCard.Card.CardData.Hidden && a_type.IsInstanceOfType(addCard.Card))
					{
						++count;
					}
				}
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// Get the number of projected cards for a given card type.
	/// </summary>
	/// <param name="a_type">The card type.</param>
	/// <returns>The number of projected cards.</returns>
	public int GetProjectedCardCount(Type a_type)
	{
		// Counts entries in the projected list that are instances of the given type.
		return m_projectedCards.Count(a_type.IsInstanceOfType);
	}
	
	/// <summary>
	/// See a card.
	/// </summary>
	/// <param name="a_card">The card to see.</param>
	public void SeeCard(Card a_card)
	{
		SeeCard(a_card, ProfileManager.Instance.Profile);

	}

	private static void SeeCard(Card a_card, ProfileData a_profileData)
	{
		// Each card is recorded once. The alias id is stored instead of the card's own id when the
		// alias is set, and OnSee runs only on the first sighting.
		if(!Card.IsSeen(a_card, a_profileData))
		{
			string id = a_card.CardData.Id;
			if (!a_card.Alias.IsNull)
			{
				id = a_card.Alias.Id;
			}

			a_profileData.SeenCards.Add(id);
			a_card.OnSee();
		}
	}

	/// <summary>
	/// Called when max health is changed
	/// </summary>
	/// <param name="a_mod">The stat being modified.</param>
	/// <param name="a_diff">The difference between the new and old values.</param>
	private void OnMaxHealthChanged(StatModification a_mod, ModifiableFloat a_diff)
	{
		// The voice cue plays only for a reduction, and not while progress is being loaded.
		if( Voice.Instance != null && a_diff < 0 && !ProfileManager.Instance.IsLoadingProgress )
		{
			Voice.Instance.PostTrigger(Voice.Trigger.MaxHealthReduced);
		}
	}

	/// <summary>
	/// Called when the player's stat for health is updated.
	/// </summary>
	/// <param name="a_mod">The stat being modified.</param>
	/// <param name="a_diff">The difference between the new and old values.</param>
	private void OnHealthUpdated(StatModification a_mod, float a_diff)
	{
		// Sorted by source type, with anything not eating, a fortune card or combat counted as
		// other. A positive diff adds to healing; anything else is subtracted from the damage
		// total, so damage builds up as a positive number. Example: a combat diff of -3 adds 3 to
		// TotalDamageCombat.
		if(a_mod.Source is HealthFromEating)
		{
			if(a_diff > 0)
			{
				m_totalHealingEating += a_diff;
			}
			else
			{
				m_totalDamageEating -= a_diff;
			}
		}
		else if(a_mod.Source is FortuneCard)
		{
			if(a_diff > 0)
			{
				m_totalHealingFortune += a_diff;
			}
			else
			{
				m_totalDamageFortune -= a_diff;
			}
		}
		else if(a_mod.Source is HealthFromCombat)
		{
			if(a_diff > 0)
			{
				m_totalHealingCombat += a_diff;
			}
			else
			{
				m_totalDamageCombat -= a_diff;
			}
		}
		else
		{
			if(a_diff > 0)
			{
				m_totalHealingOther += a_diff;
			}
			else
			{
				m_totalDamageOther -= a_diff;
			}
		}
	}
	
	/// <summary>
	/// Called when the player's stat for food is increased.
	/// </summary>
	/// <param name="a_mod">The mod.</param>
	/// <param name="a_diff">The diff.</param>
	private void OnFoodIncreased(StatModification a_mod, int a_diff)
	{
		// Assigned to the food stat's OnIncreased in Reset; gold and fame below follow the same
		// pattern.
		m_totalFood += a_diff;
	}
	
	/// <summary>
	/// Called when the player's stat for gold is increased.
	/// </summary>
	/// <param name="a_mod">The mod.</param>
	/// <param name="a_diff">The diff.</param>
	private void OnGoldIncreased(StatModification a_mod, int a_diff)
	{
		m_totalGold += a_diff;
	}
	
	/// <summary>
	/// Called when the player's stat for fame is increased.
	/// </summary>
	/// <param name="a_mod">The mod.</param>
	/// <param name="a_diff">The diff.</param>
	private void OnFameIncreased(StatModification a_mod, int a_diff)
	{
		m_totalFame += a_diff;
	}

    private void OnDefenceArmourUpdated(StatModification a_mod, ModifiableFloat a_diff)
    {
        OnDefenceUpdated(m_defenceArmour.Get(), a_diff);
    }

    private void OnDefenceHelmUpdated(StatModification a_mod, ModifiableFloat a_diff)
    {
        OnDefenceUpdated(m_defenceHelm.Get(), a_diff);
    }

    private void OnDefenceShieldUpdated(StatModification a_mod, ModifiableFloat a_diff)
    {
        OnDefenceUpdated(m_defenceShield.Get(), a_diff);
    }

    private void OnDefenceRingsUpdated(StatModification a_mod, ModifiableFloat a_diff)
    {
        OnDefenceUpdated(m_defenceRings.Get(), a_diff);
    }

    private void OnDefenceUpdated(ModifiableFloat a_current, ModifiableFloat a_diff)
    {
        // Moves the total by the change in the part value, with values below zero counted as zero;
        // zeroedDiff is the clamped current value less the diff. Example: a part going from 2 to 5
        // has diff 3, so delta is 5 - 2 = 3.
        float zeroedCurrent = Mathf.Max(0f, a_current);
        float zeroedDiff = Mathf.Max(0f, zeroedCurrent - a_diff);
        float delta = zeroedCurrent - zeroedDiff;

        // Only the total's offset changes; its base value is left alone.
        m_defenceTotal.SetOffset(m_defenceTotal.GetOffset() + delta);
    }

    public PlayerDefenceStat GetDefenceStat(DefenceType a_defenceType)
    {
        switch (a_defenceType)
        {
            case DefenceType.Armour:
                return m_defenceArmour;
            case DefenceType.Helm:
                return m_defenceHelm;
            case DefenceType.Shield:
                return m_defenceShield;
            case DefenceType.Rings:
                return m_defenceRings;
            case DefenceType.Total:
                return m_defenceTotal;
        }

        // Any other defence type throws.
        throw new NotSupportedException();
    }
   
	public void InitScore(ChallengeCard a_challengeCard, CompanionCard a_companionCard)
	{
		// Records the challenge and companion ids once per scored run, while the run score still
		// has no challenge id. No companion is stored as an empty string.
		if(Challenge.Instance.IsScored && string.IsNullOrEmpty(m_runScore.ChallengeCard))
		{
			m_runScore.ChallengeCard = a_challengeCard.CardData.Id;
			m_runScore.CompanionCard = (a_companionCard == null)?string.Empty: a_companionCard.CardData.Id;
		}
	}

	public void AddScore(ScoreCategoryEnum a_category, string a_card, int a_value)
	{
		// Records the challenge and companion through InitScore if that has not happened yet.
		if(Challenge.Instance.IsScored && string.IsNullOrEmpty(m_runScore.ChallengeCard))
		{
			InitScore(Challenge.Instance.ChallengeCard, m_companionCard);
		}

		// Items are grouped per category in a list keyed by the enum's int value, and the list is
		// created on first use. Items are added whether or not the challenge is scored.
		int categoryIndex = (int)a_category;
		List<ScoreItemData> items = null;
		if(!m_runScore.Scores.TryGetValue(categoryIndex, out items))
		{
			items = new List<ScoreItemData>();
			m_runScore.Scores.Add(categoryIndex, items);
		}

		items.Add(new ScoreItemData{ CardId = a_card, Score = a_value });

        // Report score
        int total = ScoreUtils.CalculateTotal(m_runScore);
        // After each addition the full total is recomputed and written to the "Endless" challenge
        // blackboard under the key "scoree".
        GlobalBlackboardManager.Instance.ChallengeBlackboards["Endless"].SetValue("scoree", total);
	}

	public bool TryEndRun(PlayerDeathType a_deathType, Action a_action)
	{
		// A forfeit ends the run at once without calling the action.
		if (DeathType == PlayerDeathType.Forfeit)
		{
			return true;
		}

		// Checks run in order: no health, then a failed challenge, then a successful one. The
		// action runs before the death or the dungeon end, and a_deathType is used only in the
		// no-health case.
		if (Health.Get() <= 0)
		{
			if (a_action != null)
			{
				a_action();
			}

			Die(a_deathType, true);

			return true;
		}

		Challenge challenge = Challenge.Instance;
		if (challenge != null)
		{
			if (challenge.Status == Challenge.StatusType.Fail)
			{
				if (a_action != null)
				{
					a_action();
				}
				Challenge.Instance.Dungeon.EndDungeon();
				return true;
			}

			if (challenge.Status == Challenge.StatusType.Success || challenge.Status == Challenge.StatusType.SuccessToken)
			{
				if (a_action != null)
				{
					a_action();
				}
				Challenge.Instance.Dungeon.EndDungeon();
				return true;
			}
		}

		// False means none of the end conditions hold and the run goes on.
		return false;
	}
}
