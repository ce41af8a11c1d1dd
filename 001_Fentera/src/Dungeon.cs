using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fentera.Data;

/// <summary>
/// The dungeon of a challenge: its deck limits and rarity rules, the map layouts it deals, its
/// levels, and the minigame difficulty offsets that cards build up during a run. The challenge
/// instantiates one from its prefab and drives it level by level.
/// </summary>
public class Dungeon : MonoBehaviour, ICardHolder
{
	public enum DeckType
	{
		Encounter,
		Equipment,
		Loadout,
	}

	public enum RarityType
	{
		/// <summary>
		/// At most Limit cards of the rarity.
		/// </summary>
		Limited,
		/// <summary>
		/// Exactly Limit cards of the rarity.
		/// </summary>
		Required,
	}

	public enum CompanionRequirementType
	{
		None,
		Optional,
		Required,
	}

	/// <summary>
	/// How a transition card is picked from its list.
	/// </summary>
	public enum TransitionSelectionMode
	{
		Random,
		/// <summary>
		/// The entry at the level index; levels past the end use the last entry.
		/// </summary>
		LevelIndex,
	}

	/// <summary>
	/// A limit on how many cards of one rarity a deck holds. A negative Limit disables the rule.
	/// </summary>
	[Serializable]
	public struct CardRarityRule
	{
		public CardRarity Rarity;
		public RarityType Requirement;
		public int Limit;
	}

	/// <summary>
	/// What the next level is built from: its layout and the card that leads out of it.
	/// </summary>
	public class MapLayoutBuildData
	{
		public MapLayoutData MapLayoutData;
		public EncounterCard ExitCardPrefab;

		public MapLayoutBuildData(MapLayoutData a_mapLayoutData, EncounterCard a_exitCardPrefab)
		{
			MapLayoutData = a_mapLayoutData;
			ExitCardPrefab = a_exitCardPrefab;
		}
	}

	/// <summary>
	/// One level of the dungeon as it was built.
	/// </summary>
	public class Level
	{
		public MapLayoutData MapLayoutData;
		public EncounterCard ExitCardPrefab;

		public Level(MapLayoutData a_mapLayoutData, EncounterCard a_exitCardPrefab)
		{
			MapLayoutData = a_mapLayoutData;
			ExitCardPrefab = a_exitCardPrefab;
		}
	}

	/// <summary>
	/// Called when a level ends; the handler calls a_callback once it is done.
	/// </summary>
	public delegate void EndLevelDelegate(Dungeon a_dungeon, Action a_callback);

	#region Inspector
	[SerializeField]
	private int m_encounterCardCount;
	[SerializeField]
	private int m_equipmentCardCount;
	[SerializeField]
	private int m_loadoutCardCount;
	[SerializeField]
	private int m_companionCardCount = 1;
	[SerializeField]
	private CompanionRequirementType m_companionRequirement = CompanionRequirementType.Optional;
	[SerializeField]
	private bool m_useStockpiles;

	[SerializeField]
	private List<CardRarityRule> m_encounterRarityRules = new List<CardRarityRule>();
	[SerializeField]
	private List<CardRarityRule> m_equipmentRarityRules = new List<CardRarityRule>();
	[SerializeField]
	private List<CardRarityRule> m_loadoutRarityRules = new List<CardRarityRule>();

	[SerializeField]
	private List<MapLayoutSetLink> m_mapLayoutSets = new List<MapLayoutSetLink>();

	[SerializeField, AssetLinkType(typeof(EncounterCard))]
	private CardLink m_entranceCardPrefab = new CardLink();
	[SerializeField, AssetLinkType(typeof(EncounterCard))]
	private List<CardLink> m_levelExitCards = new List<CardLink>();
	[SerializeField]
	private TransitionSelectionMode m_levelExitSelectionMode = TransitionSelectionMode.Random;
	[SerializeField, AssetLinkType(typeof(EncounterCard))]
	private List<CardLink> m_dungeonEndCards = new List<CardLink>();
	[SerializeField]
	private TransitionSelectionMode m_dungeonEndSelectionMode = TransitionSelectionMode.Random;

	/// <summary>
	/// Marks prefilled map cards with the dealer's mark, so they show as already discovered.
	/// </summary>
	[SerializeField]
	private bool m_markPrefillMapCards;

	[SerializeField]
	private DungeonDifficulty m_difficulty;
	#endregion

	private Challenge.DungeonType m_type;
	private List<Level> m_levels = new List<Level>();
	private int m_levelIndex;
	private int m_mapSlotRunningTotal;
	private bool m_ended;

	private int m_pendulumDifficultyOffset;
	private float m_pendulumTimeOffset;
	private int m_chanceDifficultyOffset;
	private int m_chanceShuffleCountOffset;
	private float m_chanceShuffleSpeedOffset;

	public event EndLevelDelegate OnEndLevel;

	#region Properties
	public Challenge.DungeonType Type { get { return m_type; } }

	public int EncounterCardCount { get { return m_encounterCardCount; } }
	public int EquipmentCardCount { get { return m_equipmentCardCount; } }
	public int LoadoutCardCount { get { return m_loadoutCardCount; } }
	public int CompanionCardCount { get { return m_companionCardCount; } }
	public CompanionRequirementType CompanionRequirement { get { return m_companionRequirement; } }
	public bool UseStockpiles { get { return m_useStockpiles; } }

	public IEnumerable<MapLayoutSet> MapLayoutSets
	{
		get { return m_mapLayoutSets.Resolve<MapLayoutSetLink, MapLayoutSet>().Where(s => s != null); }
	}

	public EncounterCard EntranceCardPrefab
	{
		get { return m_entranceCardPrefab == null || m_entranceCardPrefab.IsNull ? null : m_entranceCardPrefab.Resolve() as EncounterCard; }
	}

	public List<CardLink> LevelExitCards { get { return m_levelExitCards; } }
	public TransitionSelectionMode LevelExitSelectionMode { get { return m_levelExitSelectionMode; } }
	public List<CardLink> DungeonEndCards { get { return m_dungeonEndCards; } }
	public TransitionSelectionMode DungeonEndSelectionMode { get { return m_dungeonEndSelectionMode; } }
	public bool MarkPrefillMapCards { get { return m_markPrefillMapCards; } }

	/// <summary>
	/// How the dungeon's size is decided; a component beside the dungeon.
	/// </summary>
	public DungeonSize Size { get { return GetComponent<DungeonSize>(); } }

	/// <summary>
	/// Extra cards dealt on given levels; optional, a component beside the dungeon.
	/// </summary>
	public DungeonLevelDecksConfig LevelDecksConfig { get { return GetComponent<DungeonLevelDecksConfig>(); } }

	/// <summary>
	/// The index of the level being played, or of the level being built while a level changes.
	/// </summary>
	public int LevelIndex { get { return m_levelIndex; } }

	/// <summary>
	/// The level built last, or null before the first level is added.
	/// </summary>
	public Level CurrentLevel { get { return m_levels.Count > 0 ? m_levels[m_levels.Count - 1] : null; } }

	/// <summary>
	/// The unreserved map slots of every level built so far.
	/// </summary>
	public int MapSlotRunningTotal { get { return m_mapSlotRunningTotal; } }

	public int PendulumDifficultyOffset { get { return m_pendulumDifficultyOffset; } set { m_pendulumDifficultyOffset = value; } }
	public float PendulumTimeOffset { get { return m_pendulumTimeOffset; } set { m_pendulumTimeOffset = value; } }
	public int ChanceDifficultyOffset { get { return m_chanceDifficultyOffset; } set { m_chanceDifficultyOffset = value; } }
	public int ChanceShuffleCountOffset { get { return m_chanceShuffleCountOffset; } set { m_chanceShuffleCountOffset = value; } }
	public float ChanceShuffleSpeedOffset { get { return m_chanceShuffleSpeedOffset; } set { m_chanceShuffleSpeedOffset = value; } }

	/// <summary>
	/// An adventure in play decides the layouts; otherwise the dungeon's size does.
	/// </summary>
	private IMapLayoutDataSource MapLayoutDataSource
	{
		get
		{
			Player player = Player.Instance;
			if (player != null && player.TrialsData != null && player.TrialsData.AdventureCard != null && player.TrialsData.AdventureCard.Adventure != null)
			{
				return player.TrialsData.AdventureCard.Adventure;
			}

			return Size;
		}
	}

	private DungeonDifficulty Difficulty
	{
		get
		{
			if (m_difficulty != null)
			{
				return m_difficulty;
			}

			// Without its own difficulty the dungeon plays with the first one loaded.
			return AssetManager.Instance != null ? AssetManager.Instance.DungeonDifficulties.Assets.FirstOrDefault() : null;
		}
	}
	#endregion

	#region Setup and save
	/// <summary>
	/// Starts a fresh run of the dungeon; called once after the challenge instantiates it.
	/// </summary>
	public void Init(Challenge.DungeonType a_type)
	{
		m_type = a_type;
		m_levels.Clear();
		m_levelIndex = 0;
		m_mapSlotRunningTotal = 0;
		m_ended = false;

		m_pendulumDifficultyOffset = 0;
		m_pendulumTimeOffset = 0.0f;
		m_chanceDifficultyOffset = 0;
		m_chanceShuffleCountOffset = 0;
		m_chanceShuffleSpeedOffset = 0.0f;

		DungeonSize size = Size;
		if (size != null)
		{
			size.Init(this);
		}
		else
		{
			Debug.LogError("Dungeon " + name + " has no DungeonSize", this);
		}
	}

	public DungeonData Save()
	{
		DungeonData data = new DungeonData();
		data.LevelIndex = m_levelIndex;
		data.MapSlotRunningTotal = m_mapSlotRunningTotal;

		for (int i = 0; i < m_levels.Count; i++)
		{
			Level level = m_levels[i];
			DungeonLevelData levelData = new DungeonLevelData();
			levelData.MapLayoutData = level.MapLayoutData == null ? null : new MapLayoutData(level.MapLayoutData);
			// The level being played is saved as its map stands, with the cards dealt onto it: a saved run is
			// continued from it (Map.CreateLayout with its cards).
			Map map = Map.Instance;
			if (i == m_levels.Count - 1 && map != null && map.MapLayout != null)
			{
				levelData.MapLayoutData = map.MapLayout.GetMapLayoutData();
			}
			levelData.ExitCardId = level.ExitCardPrefab == null ? null : level.ExitCardPrefab.AssetId;
			data.Levels.Add(levelData);
		}

		DungeonSize size = Size;
		if (size != null)
		{
			data.SizeData = size.Save();
		}

		data.PendulumDifficultyOffset = m_pendulumDifficultyOffset;
		data.PendulumTimeOffset = m_pendulumTimeOffset;
		data.ChanceDifficultyOffset = m_chanceDifficultyOffset;
		data.ChanceShuffleCountOffset = m_chanceShuffleCountOffset;
		data.ChanceShuffleSpeedOffset = m_chanceShuffleSpeedOffset;
		return data;
	}

	/// <summary>
	/// Restores a saved run over the state Init set up.
	/// </summary>
	public void Load(DungeonData a_data)
	{
		if (a_data == null)
		{
			return;
		}

		m_levels.Clear();
		for (int i = 0; i < a_data.Levels.Count; i++)
		{
			DungeonLevelData levelData = a_data.Levels[i];
			EncounterCard exitCard = null;
			if (!string.IsNullOrEmpty(levelData.ExitCardId) && AssetManager.Instance != null)
			{
				exitCard = AssetManager.Instance.Cards.GetById(levelData.ExitCardId) as EncounterCard;
			}

			MapLayoutData mapLayoutData = levelData.MapLayoutData == null ? null : new MapLayoutData(levelData.MapLayoutData);
			m_levels.Add(new Level(mapLayoutData, exitCard));
		}

		m_levelIndex = a_data.LevelIndex;
		m_mapSlotRunningTotal = a_data.MapSlotRunningTotal;

		DungeonSize size = Size;
		if (size != null && a_data.SizeData != null)
		{
			size.Load(a_data.SizeData);
		}

		m_pendulumDifficultyOffset = a_data.PendulumDifficultyOffset;
		m_pendulumTimeOffset = a_data.PendulumTimeOffset;
		m_chanceDifficultyOffset = a_data.ChanceDifficultyOffset;
		m_chanceShuffleCountOffset = a_data.ChanceShuffleCountOffset;
		m_chanceShuffleSpeedOffset = a_data.ChanceShuffleSpeedOffset;
	}

	/// <summary>
	/// The cards the run starts with: copies of the encounter and equipment decks the player chose
	/// for the challenge, each with its own instance id, taken from the player's own cards where
	/// they are in a_cardSet.
	/// </summary>
	public List<CardData> CreateStartingDeckData(PlayerCardSet a_cardSet)
	{
		List<CardData> result = new List<CardData>();

		Challenge challenge = Challenge.Instance;
		if (challenge == null || challenge.PlayerDeckData == null)
		{
			return result;
		}

		AddStartingDeckData(challenge.PlayerDeckData.EncounterCardData, a_cardSet, result);
		AddStartingDeckData(challenge.PlayerDeckData.EquipmentCardData, a_cardSet, result);
		return result;
	}

	private static void AddStartingDeckData(List<CardData> a_deckData, PlayerCardSet a_cardSet, List<CardData> a_result)
	{
		if (a_deckData == null)
		{
			return;
		}

		for (int i = 0; i < a_deckData.Count; i++)
		{
			CardData deckCardData = a_deckData[i];
			if (deckCardData == null || string.IsNullOrEmpty(deckCardData.Id))
			{
				continue;
			}

			Card card = null;
			if (a_cardSet != null)
			{
				card = a_cardSet.Cards.FirstOrDefault(c => c.CardData.InstanceId == deckCardData.InstanceId);
			}
			if (card == null && AssetManager.Instance != null)
			{
				card = AssetManager.Instance.Cards.GetById(deckCardData.Id);
			}
			if (card == null)
			{
				Debug.LogError("Unable to find card " + deckCardData.Id + " for the starting deck");
				continue;
			}

			CardData cardData = card.Save();
			cardData.InstanceId = Guid.NewGuid().ToString();
			a_result.Add(cardData);
		}
	}
	#endregion

	#region Levels
	/// <summary>
	/// Picks the layout of the level at LevelIndex and the card that leads out of it.
	/// </summary>
	public MapLayoutBuildData GetNextMapLayout()
	{
		IMapLayoutDataSource source = MapLayoutDataSource;
		if (source == null)
		{
			Debug.LogError("Dungeon " + name + " has nothing to build its maps from", this);
			return null;
		}

		MapLayoutData mapLayoutData = source.GetMapLayoutData(this);
		if (mapLayoutData == null)
		{
			Debug.LogError("Dungeon " + name + " found no map layout for level " + m_levelIndex, this);
			return null;
		}

		EncounterCard exitCardPrefab = source.GetTransitionCardPrefab(this, mapLayoutData);
		return new MapLayoutBuildData(new MapLayoutData(mapLayoutData), exitCardPrefab);
	}

	/// <summary>
	/// Adds the level described by a_mapLayoutBuildData; it becomes the current level.
	/// </summary>
	public void AddNewDungeonLevel(MapLayoutBuildData a_mapLayoutBuildData)
	{
		if (a_mapLayoutBuildData == null || a_mapLayoutBuildData.MapLayoutData == null)
		{
			Debug.LogError("Dungeon " + name + " was given no level to add", this);
			return;
		}

		m_levels.Add(new Level(a_mapLayoutBuildData.MapLayoutData, a_mapLayoutBuildData.ExitCardPrefab));
		m_levelIndex = m_levels.Count - 1;
		m_mapSlotRunningTotal += a_mapLayoutBuildData.MapLayoutData.UnreservedSlotDataCount;
	}

	/// <summary>
	/// Starts play on the current level and hands control to the player on the map.
	/// </summary>
	public void BeginLevel()
	{
		Debug.Log("Beginning dungeon level " + m_levelIndex);
		Fentera.EventManager.Trigger<Fentera.CardEventBeginDungeonLevel>((_) =>
		{
			if (Map.Instance != null)
			{
				Map.Instance.Focus();
			}
		});
	}

	/// <summary>
	/// Ends the current level: tells the level-end listeners, clears the map, lets every OnEndLevel
	/// handler finish in turn, then calls back with the next level to build, or with null once the
	/// dungeon has ended.
	/// </summary>
	public void EndLevel(Action<Dungeon, MapLayoutBuildData> a_callback)
	{
		Debug.Log("Ending dungeon level " + m_levelIndex);
		Fentera.EventManager.Trigger<Fentera.CardEventEndDungeonLevel>((_) => EndLevel_DiscardMap(a_callback));
	}

	private void EndLevel_DiscardMap(Action<Dungeon, MapLayoutBuildData> a_callback)
	{
		Map map = Map.Instance;
		if (map != null && map.MapLayout != null && !m_ended)
		{
			// With no container given, each card goes to its own discard deck.
			MapDiscard.DiscardData discardData = new MapDiscard.DiscardData();
			map.DiscardMapLayout(discardData, () => EndLevel_Handlers(a_callback));
		}
		else
		{
			EndLevel_Handlers(a_callback);
		}
	}

	private void EndLevel_Handlers(Action<Dungeon, MapLayoutBuildData> a_callback)
	{
		List<EndLevelDelegate> handlers = new List<EndLevelDelegate>();
		if (OnEndLevel != null)
		{
			foreach (Delegate handler in OnEndLevel.GetInvocationList())
			{
				handlers.Add((EndLevelDelegate)handler);
			}
		}

		RunEndLevelHandler(handlers, 0, a_callback);
	}

	private void RunEndLevelHandler(List<EndLevelDelegate> a_handlers, int a_index, Action<Dungeon, MapLayoutBuildData> a_callback)
	{
		if (a_index < a_handlers.Count)
		{
			a_handlers[a_index](this, () => RunEndLevelHandler(a_handlers, a_index + 1, a_callback));
			return;
		}

		MapLayoutBuildData buildData = null;
		if (!m_ended)
		{
			m_levelIndex++;
			buildData = GetNextMapLayout();
		}

		if (a_callback != null)
		{
			a_callback(this, buildData);
		}
	}

	/// <summary>
	/// Adds and deals the next level, starts it, then calls a_callback.
	/// </summary>
	public void NextLevel(MapLayoutBuildData a_mapLayoutBuildData, Action a_callback)
	{
		AddNewDungeonLevel(a_mapLayoutBuildData);

		Map map = Map.Instance;
		if (map == null)
		{
			Debug.LogError("No map to build dungeon level " + m_levelIndex + " on", this);
			if (a_callback != null)
			{
				a_callback();
			}
			return;
		}

		map.StartCoroutine(map.CreateNextMapLayout(this, false, () =>
		{
			Fentera.EventManager.Trigger<Fentera.CardEventBeginDungeonLevel>((_) =>
			{
				if (a_callback != null)
				{
					a_callback();
				}
			});
		}));
	}

	/// <summary>
	/// The run is over, won or lost: no further level is built and the game moves on to the
	/// results.
	/// </summary>
	public void EndDungeon()
	{
		if (m_ended)
		{
			return;
		}

		Debug.Log("Ending dungeon " + name + " on level " + m_levelIndex);
		m_ended = true;

		if (Game.Instance != null)
		{
			Game.Instance.SetActiveGameState<GameState_Post>();
		}
	}

	/// <summary>
	/// Picks a transition card for the level at a_levelIndex, or null when the list is empty.
	/// </summary>
	public static EncounterCard GetTransitionCardPrefab(List<CardLink> a_cards, int a_levelIndex, TransitionSelectionMode a_selectionMode)
	{
		if (a_cards == null || a_cards.Count == 0)
		{
			return null;
		}

		int index;
		switch (a_selectionMode)
		{
			case TransitionSelectionMode.LevelIndex:
				index = Mathf.Clamp(a_levelIndex, 0, a_cards.Count - 1);
				break;
			default:
				index = UnityEngine.Random.Range(0, a_cards.Count);
				break;
		}

		CardLink link = a_cards[index];
		return link == null ? null : link.Resolve() as EncounterCard;
	}
	#endregion

	#region Rules and difficulty
	public IEnumerable<CardRarityRule> GetRarityRules(DeckType a_deckType)
	{
		switch (a_deckType)
		{
			case DeckType.Encounter:
				return m_encounterRarityRules;
			case DeckType.Equipment:
				return m_equipmentRarityRules;
			case DeckType.Loadout:
				return m_loadoutRarityRules;
			default:
				return Enumerable.Empty<CardRarityRule>();
		}
	}

	/// <summary>
	/// The shuffle for a chance difficulty raised by ChanceDifficultyOffset, kept within the
	/// difficulties there are.
	/// </summary>
	public ChanceShuffleDifficulty GetChanceShuffle(ChanceDifficulty a_difficulty)
	{
		DungeonDifficulty difficulty = Difficulty;
		if (difficulty == null)
		{
			Debug.LogError("Dungeon " + name + " has no difficulty", this);
			return null;
		}

		int max = Enum.GetValues(typeof(ChanceDifficulty)).Length - 1;
		int index = Mathf.Clamp((int)a_difficulty + m_chanceDifficultyOffset, 0, max);
		return difficulty.GetChanceShuffle((ChanceDifficulty)index);
	}

	/// <summary>
	/// The swing for a pendulum difficulty raised by PendulumDifficultyOffset, kept within the
	/// difficulties there are.
	/// </summary>
	public PendulumSwingDifficulty GetPendulumSwing(Pendulum.PendulumDifficulty a_difficulty)
	{
		DungeonDifficulty difficulty = Difficulty;
		if (difficulty == null)
		{
			Debug.LogError("Dungeon " + name + " has no difficulty", this);
			return null;
		}

		int max = Enum.GetValues(typeof(Pendulum.PendulumDifficulty)).Length - 1;
		int index = Mathf.Clamp((int)a_difficulty + m_pendulumDifficultyOffset, 0, max);
		return difficulty.GetPendulumSwing((Pendulum.PendulumDifficulty)index);
	}
	#endregion

	#region Card holders
	/// <summary>
	/// The entrance, level exit and dungeon end cards.
	/// </summary>
	public IEnumerable<Card> GetCards()
	{
		if (m_entranceCardPrefab != null && !m_entranceCardPrefab.IsNull)
		{
			yield return m_entranceCardPrefab.Resolve();
		}

		for (int i = 0; i < m_levelExitCards.Count; i++)
		{
			if (m_levelExitCards[i] != null && !m_levelExitCards[i].IsNull)
			{
				yield return m_levelExitCards[i].Resolve();
			}
		}

		for (int i = 0; i < m_dungeonEndCards.Count; i++)
		{
			if (m_dungeonEndCards[i] != null && !m_dungeonEndCards[i].IsNull)
			{
				yield return m_dungeonEndCards[i].Resolve();
			}
		}
	}

	/// <summary>
	/// The card holders inside the dungeon: the level decks and the layout sets.
	/// </summary>
	public IEnumerable<ICardHolder> GetCardHolders()
	{
		DungeonLevelDecksConfig levelDecksConfig = LevelDecksConfig;
		if (levelDecksConfig != null)
		{
			foreach (ICardHolder cardHolder in levelDecksConfig.GetCardHolders())
			{
				yield return cardHolder;
			}
		}

		foreach (MapLayoutSet mapLayoutSet in MapLayoutSets)
		{
			yield return mapLayoutSet;
		}
	}
	#endregion
}
