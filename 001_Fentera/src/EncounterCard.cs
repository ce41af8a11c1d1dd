/*
 * Runs an encounter card's full activation cycle. The card flies to the encounter container and
 * reveals itself. It then waits for its encounter prefab to load, instantiates and runs it, and
 * when the encounter ends it cleans up the table and moves itself back to the map, the campfire
 * deck or the discard pile. Each step continues in the callback of the previous one, and the
 * prefab load handle is shared by starting, waiting and resolving. Save and Load persist
 * activation count, reveal state, repeat state and token hiding. Token appearance falls back
 * through referenced cards under a reentrancy guard.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using Fentera;
using Fentera.Data;

using NodeCanvas.Framework;
using Action = System.Action;

public class EncounterCard : Card, IEncounterSource
{
	//-------------------------------------------------------------------------
  // Constants
  //-------------------------------------------------------------------------
  public static readonly int MaxFameRating = 3;

  //-------------------------------------------------------------------------
  // Types
  //-------------------------------------------------------------------------
	public class RevealData
	{
		/// <summary>
		/// Cards is enumerated once by Reveal; the flight path, reposition and container-effect
		/// delegates are handed unchanged to the batch reposition process.
		/// </summary>
		public IEnumerable<EncounterCard> Cards = null;
    public Func<CardContainer, string> GetFlightPath = null;
    public Action<CardContainer> OnReposition = null;
    public Func<CardContainer, string> GetContainerEffect = null;
    /// <summary>
    /// Runs after the reposition and the revealed event, or immediately when no card needed
    /// revealing.
    /// </summary>
    public Action Callback = null;
		public float Duration = 0.5f;
	}

	public delegate void EncounterCardDelegate( EncounterCard a_encounterCard );

	public delegate void TokenSpriteRefreshHandler( Card a_card );

	/// <summary>
	/// Bit values so that several types can be combined in DesignData.Types through the EnumFlag
	/// field.
	/// </summary>
	public enum DesignType
	{
		Utility     = 1 << 0,
		Story       = 1 << 1,
		Challenge   = 1 << 2,
		Other       = 1 << 3,
    Nested      = 1 << 4,
	}

	public enum DesignOwner
	{
		None,
		Anna,
		Cade,
		Courtney,
    Liam,
    Olga,
	}

  // This enum should remain consistent with Fentera.Data.DesignStateType
	public enum DesignState
	{
		Idea,                      // 0
		Draft,                     // 1
    ReadyForDesignReview,      // 2
		DesignReviewed,            // 3
    ReadyForTextReview,        // 4
		TextReviewed,              // 5
		Done                       // 6
	}

  #pragma warning disable 0162
  
	[Serializable]
	public class DesignData
	{
    [EnumFlag]
		public DesignType       Types;
    public DesignOwner      Owner = EncounterCard.DesignOwner.None;
    public DesignState      State = DesignState.Idea;
	}

  #pragma warning restore 0162

  /// <summary>
  /// CanRepeat treats 1 and 3 as repeatable, and Save stores the value as an int, so these numbers
  /// must stay stable.
  /// </summary>
  public enum RepeatableStateType
  {
    CantRepeat = 0,
    CanRepeat = 1,
    ModifiedCantRepeat = 2,
    ModifiedCanRepeat = 3,
  }

  // This enum should remain consistent with Fentera.Data.StingType
  public enum StingType
  {
    Neutral = 0,
    Lucky = 1,
    Event = 2,
    Chance = 3,
    Combat = 4,
    Dire = 5,
    Misery = 6,
    Stairs = 7,
    Boss = 8,
    Shop = 9,
    Positive = 10,
    Silent = 11,
    Campfire = 12,
    StairsSpecial = 13
  }

  // used to associate voice clips for companions specifically
  [Serializable]
  public class CompanionVoiceClip
  {
    public CompanionType Companion;
    public VoiceClip Clip;
  }

  //-------------------------------------------------------------------------
  // Fields
  //-------------------------------------------------------------------------
	[SerializeField]
	private EncounterCardData           m_cardData = null;

  /// <summary>
  /// Resolved lazily through EncounterPrefab using m_encounterPrefabLoad, so this string is the
  /// only persistent reference to the encounter.
  /// </summary>
  [SerializeField]
	[AssetBundleLink(typeof(Encounter), "encounters", true)]
  private string                  m_encounter = null;

  [SerializeField]
	private DesignData              m_designData = null;
  
  [SerializeField]
  private RepeatableStateType     m_repeatable;
  
  [SerializeField]
  private StingType               m_sting;

  [SerializeField]
  private int                     m_fameRating = 0;

  [SerializeField]
	private CardLink[]              m_referencedCards = null;

  /// <summary>
  /// Entries are compared to m_referencedCards by AssetGuid only.
  /// </summary>
  [SerializeField]
	[FormerlySerializedAs("m_tokenAppearanceExclusionList")]
	private CardLink[]              m_referencedCardsExclusionList = null;

  /// <summary>
  /// HasActionTask tests these with IsAssignableFrom, so a listed subclass or implementer satisfies
  /// a query for its base type or interface.
  /// </summary>
  [SerializeField]
  private SerializableSystemType[]    m_taskTypes;

  [SerializeField]
  private string m_musicTrigger = null;
  
  [SerializeField]
  private CompanionVoiceClip[] m_companionVoiceClips = null;

	/// <summary>
	/// Set only by the private Reveal, cleared by ResetState on discard, and persisted by Save.
	/// </summary>
	private bool                    m_revealed = false;
  private bool                    m_hasBeenDiscarded = false;
  /// <summary>
  /// Incremented when an encounter ends; together with CanRepeat it decides Complete.
  /// </summary>
  private int                     m_activationCount = 0;
  
  private bool                    m_reentrantTokenAppearance = false;
  
  /// <summary>
  /// One handle per card: OnActivate starts the load into it, WaitAndStartEncounter waits on it and
  /// EncounterPrefab resolves from it.
  /// </summary>
  private Encounter.PrefabLoad    m_encounterPrefabLoad = new Encounter.PrefabLoad();

  private bool                    m_hideToken = false;
  
  //-------------------------------------------------------------------------
  // Events
  //-------------------------------------------------------------------------
  public EncounterCardDelegate OnUpdateRevealedAppearance;

  //-------------------------------------------------------------------------
  // Card Interface
  //-------------------------------------------------------------------------
  public override CardData CardData
  { 
    get { return m_cardData; }
    // The 'as' cast stores null when the assigned data is not an EncounterCardData.
    protected set { m_cardData = value as EncounterCardData; }
  }

	public override CardType CardType { get { return CardType.Encounter; } }
  
  public override bool AlwaysSeen { get { return false; } }

  //-------------------------------------------------------------------------
  // Properties
  //-------------------------------------------------------------------------
  protected virtual Transform EncounterSpawn { get { return LevelManager.Instance.CurrentLevel.PlayerSpawn; } }

  public string Id { get { return CardData.Id; } }
  public DesignData Design { get { return m_designData; } }

  /// <summary>
  /// E.g. ModifiedCanRepeat (3) gives true, ModifiedCantRepeat (2) gives false.
  /// </summary>
  public bool CanRepeat { get { return m_repeatable == RepeatableStateType.ModifiedCanRepeat || m_repeatable == RepeatableStateType.CanRepeat; } }
  public RepeatableStateType Repeatable { set { m_repeatable = value; } }

  public bool Revealed { get { return m_revealed; } }

  public bool HideToken
  {
    get { return m_hideToken; }
    set { m_hideToken = value; }
  }

  public bool CanOverrideRepeat { get { return HasActionTask<RepeatEncounterOverrideTask>(); } }

  public bool IsTransitionCard { get { return HasActionTask<ITransitionCardTask>(); } }
  
  public int ActivationCount { get { return m_activationCount; } }
  
  public int FameRating { get { return m_fameRating; } }
  
  public bool IsAdvancementCard { get { return m_cardData.IsAdvancementCard; } set { m_cardData.IsAdvancementCard = value; } }

  public override Type ActivationConfigType { get { return typeof(EncounterCardActivationConfig); } }

  public Encounter EncounterPrefab { get { return Encounter.ResolveEncounterPrefab(m_encounter, m_encounterPrefabLoad, this); } }

  public string EncounterAssetBundleLink { get { return m_encounter; } }

  protected override string Sting
  {
    get
    {
      // A non-empty base sting wins; otherwise the key comes from m_sting, e.g. Combat gives
      // "sting_combat".
      string sting = base.Sting;
      if (!string.IsNullOrEmpty(sting)) return sting;
      return "sting_" + m_sting.ToString().ToLower();
    }
  }

  /// <summary>
  /// Lazy sequence: yields nothing when the array is null and skips excluded links and links that
  /// resolve to null.
  /// </summary>
  public IEnumerable<Card> ReferencedCards
  {
    get
    {
      if (m_referencedCards != null)
      {
        foreach (CardLink cardLink in m_referencedCards)
        {
          if (!IsCardReferenceExcluded(cardLink))
          {
            Card card = cardLink.Resolve();
            if (card != null)
              yield return card;
          }
        }
      }
    }
  }

  public void IncreaseActivationCount() { m_activationCount++; }

  public bool Complete
	{
		get
		{
			// E.g. a repeatable card with count 2 is never complete; a non-repeatable card becomes
			// complete after its first finished encounter.
			return m_activationCount > 0 && !CanRepeat;
		}
	}

  public override IEnumerable<Keyword> Keywords
  {
    get
    {
      foreach (Keyword keyword in base.Keywords)
        yield return keyword;
    }
  }

  //-------------------------------------------------------------------------
  // Static Methods
  //-------------------------------------------------------------------------
  public static void Reveal( RevealData a_data)
	{
    // Gathers each container holding a newly revealed card once, compared by reference; already
    // revealed cards are skipped and add no container.
    List<CardContainer> containers = new List<CardContainer>();
    foreach (EncounterCard card in a_data.Cards)
    {
      if (!card.Revealed)
      {
        card.Reveal();
        if (!containers.ContainsRef(card.Container))
        {
          containers.Add(card.Container);
        }
      }
    }

    if (containers.Count > 0)
    {
      float maxDelay = 0f;
      if (containers.Count > 0)
        maxDelay = 0.5f;
				
			// The caller's callback is wrapped so that the revealed event fires before it runs.
			CardContainer.RepositionCards( new BatchRepositionCardsProcess.Data
      {
        Containers = containers,
        Duration = a_data.Duration,
        MinDelay = 0f,
        MaxDelay = maxDelay,
        GetFlightPath = a_data.GetFlightPath,
        OnReposition = a_data.OnReposition,
        GetContainerEffect = a_data.GetContainerEffect,
        Callback = () =>
        {
          OnRevealReposition(a_data.Callback);
        }
      });
    }
    else
    {
      if (a_data.Callback != null)
        a_data.Callback();
    }
	}

  private static void OnRevealReposition(Action a_callback)
  {
    // The callback runs from the event's completion and is invoked without a null check, so
    // callers reaching the reposition path need a non-null Callback.
    EventManager.Trigger<CardEventOnEncounterCardRevealed>(Agent.Null, c =>
    {
      a_callback();
    });
	}
  
  //--------------------------------------------------------------------------------------------
  // Game History
  //--------------------------------------------------------------------------------------------
  public override CardData Save()
	{
    // Starts from the base save so shared card fields are kept, then adds the encounter-specific
    // state.
    EncounterCardData encounterCardData = new EncounterCardData(base.Save());

		encounterCardData.ActivationCount = m_activationCount;
    encounterCardData.Revealed = Revealed;
		encounterCardData.Repeatable = (int) m_repeatable;
    encounterCardData.HideToken = HideToken;

		return encounterCardData;
	}

  public override void Load(CardData a_data)
  {
    base.Load(a_data);
    // For data of another type only the base state is restored.
    EncounterCardData encounterCardData = a_data as EncounterCardData;

		if (encounterCardData != null)
    {
      m_activationCount = encounterCardData.ActivationCount;
      HideToken = encounterCardData.HideToken;
      Repeatable = (RepeatableStateType) encounterCardData.Repeatable;

      // A saved true re-runs Reveal, which also raises OnUpdateRevealedAppearance; a saved false
      // leaves the current flag untouched.
      if(encounterCardData.Revealed)
        Reveal();
		}
  }

  public override CardData CloneCardData( CardData a_data )
  {
    return new EncounterCardData( a_data );
  }

  public VoiceClip GetCompanionVoiceClip(Companion a_companion)
  {
    CompanionType companionType = a_companion.CompanionType;
    
    // The first overlapping entry wins; returns null when none overlaps. The array is iterated
    // without a null check.
    foreach (CompanionVoiceClip voiceClip in m_companionVoiceClips)
    {
      if ((voiceClip.Companion & companionType) != CompanionType.None)
        return voiceClip.Clip;
    }

    return null;
  }
  
  //-------------------------------------------------------------------------
  // Card Overrides
  //-------------------------------------------------------------------------
  protected override IEnumerable<ITaskHolderProxy> EnumerateTaskHolderProxies()
  {
    // Base proxies come first; the encounter prefab is added only when it resolves to non-null.
    foreach (ITaskHolderProxy enumeratedProxy in base.EnumerateTaskHolderProxies())
      yield return enumeratedProxy;

    Encounter encounterPrefab = EncounterPrefab;
    if (encounterPrefab != null)
      yield return encounterPrefab;
  }

  protected override IEnumerable<ICardHolderProxy> EnumerateCardHolderProxies()
  {
    foreach (ICardHolderProxy enumeratedProxy in base.EnumerateCardHolderProxies())
      yield return enumeratedProxy;

    Encounter encounterPrefab = EncounterPrefab;
    if (encounterPrefab != null)
      yield return encounterPrefab;
  }

  protected override void OnActivate( Action<Card> a_callback )
  {
    // Selection stays blocked for the flight; OnEncounterEnd later blocks the map's selection
    // group for the return.
    UISelection.BlockSelection(Selectable);
    
    CardContainer container = DeckManager.Instance.EncounterContainer;

		// only show the MenuManager's EncounterMenu if this is a root encounter and not a sub-encounter
    FlightPath flightPath = null;
    // A non-empty encounter stack means this activation interrupts a running encounter, so it uses
    // the interrupt flight path and leaves the encounter menu alone; a root activation pushes the
    // menu and deals with a null flight path.
    if (Encounter.EncounterStack.Count > 0)
    {
      flightPath = CardTableManager.Instance.EncounterInterruptFlightPath;
    }
    else
    {
			// show the encounterMenu
	    MenuManager.Instance.Push(MenuManager.Instance.EncounterMenu);
    }

    Card.DealData dealData = new Card.DealData
    {
      Card = this,
      ToContainer = container,
      FlightPath = flightPath,
      Callback = (c,cc) =>
        {
        OnActivate_Arrived(a_callback);
      }
    };

    // kick off encounter prefab load now
    Encounter.StartPrefabLoad(m_encounter, m_encounterPrefabLoad);

    Deal(dealData);
  }

  private void OnActivate_Arrived( Action<Card> a_callback )
  {
    // Reveals only this card; the sting fires right away, without waiting for the reveal to
    // finish.
    EncounterCard.Reveal(new RevealData() 
    {
      Cards = new EncounterCard[] { this },
      Callback = () =>
      {
        OnActivate_Reveal(a_callback);
      }      
    });
    
    TriggerSting(Sting);
  }

	private void OnActivate_Reveal(Action<Card> a_callback)
  {
    StartCoroutine(WaitAndStartEncounter(a_callback));
	}

  /// <summary>
  /// Order matters: the prefab must be loaded before Instantiate, music starts before the voice
  /// delay, and the encounter is attached to the panel before Begin. The end callback captures this
  /// instance so it can be detached later.
  /// </summary>
  private IEnumerator WaitAndStartEncounter( Action<Card> callback )
  {
    // wait for the encounter prefab to actually fully load
    yield return StartCoroutine(Encounter.WaitForPrefabLoad(m_encounterPrefabLoad));

    // trigger the encounter prefab's music
    if (!string.IsNullOrEmpty(m_musicTrigger))
      TriggerEffect(m_musicTrigger);

    // wait for any encounter sting
    float delayEncounterForVoice = Voice.Instance.CalculateTextDelay();
    if (delayEncounterForVoice > 0.0f)
      yield return new WaitForSeconds(delayEncounterForVoice);

    Encounter encounter = Instantiate(EncounterPrefab);
    CardTableManager.Instance.EncounterPanel.AttachEncounter(encounter);
    encounter.Begin(this, () => OnEncounterEnd(encounter, callback));
  }

  private void OnEncounterEnd( Encounter a_encounter, Action<Card> a_callback )
  {
    // Counted before anything returns, so Complete already reflects this run when Return and its
    // callbacks run.
    IncreaseActivationCount();

    // stop the encounter prefab's music
    if (!string.IsNullOrEmpty(m_musicTrigger))
      TriggerEffect("encounter_music_stop");
    
    CardTableManager.Instance.EncounterPanel.DetachEncounter(a_encounter);

    // block selection during the return process
    UISelection.BlockSelection(Map.Instance.SelectableGroup);

    // Display cards are discarded first; the bet and card return continue in its callback.
    DeckManager.Instance.DisplayContainer.DiscardAll(() =>
    {
      OnEncounterEnd_LoseBet(a_callback);
    });
	}

  private void OnEncounterEnd_LoseBet(Action<Card> a_callback)
  {
    // A token bet takes precedence over a shard bet, and only one bet is lost per encounter;
    // without a bet the flow continues synchronously.
    if (TokenManager.Instance.HasBet)
    {
      StartCoroutine(TokenManager.Instance.LoseBet(() =>
      {
        OnEncounterEnd_ReturnCards(a_callback);
      }));
    }
    else if (ShardManager.Instance.HasBet)
    {
      StartCoroutine(ShardManager.Instance.LoseBet(() =>
      {
        OnEncounterEnd_ReturnCards(a_callback);
      }));
    }
    else
    {
      OnEncounterEnd_ReturnCards(a_callback);
    }
  }

  private void OnEncounterEnd_ReturnCards(Action<Card> a_callback)
  {
    // Spawned enemy and friendly cards go back before this card moves.
    DeckManager.Instance.ReturnSpawnerCards(DeckManager.Instance.EnemyContainer);
    DeckManager.Instance.ReturnSpawnerCards(DeckManager.Instance.FriendlyContainer);

    Return((c, cc) => OnEncounterEnd_CardsReturned(a_callback));
  }

  private void OnEncounterEnd_CardsReturned(Action<Card> a_callback)
  {
    // if this was a top-level encounter that returned its cards and removed itself, we should also hide the encounterMenu
    if (Encounter.EncounterStack.Count == 0)
    {
      MenuManager.Instance.Pop(MenuManager.StackPriority.Primary);
    }

    EndActivate( a_callback );
  }

	public void Return( Action<Card,CardContainer> a_callback )
	{
		CardContainer container = null;
		
		// The challenge's campfire card always returns to the campfire deck.
		if (this == Challenge.Instance.CampfireCard)
		{
			container = DeckManager.Instance.CampfireDeck;
		}
		else
		{
			Map map = Map.Instance;
      MapLayoutSlot node = map.ActiveEncounterSlot;
			
      EncounterCardActivationConfig config = ActivationConfig as EncounterCardActivationConfig;
      // A missing or non-encounter activation config counts as not discarding, so the card goes
      // back to the active map slot and the engagement is recorded.
      if (config == null || !config.DiscardOnComplete)
      {
        container = node;
        map.RecordEncounterCardEngage( this );
      }
		}
    
		// A null container, whether from DiscardOnComplete or from a null active slot, sends the
		// card to the discard pile.
		if ( container != null )
		{
			Deal( this, container, a_callback );
		}
		else
		{
			Card.Discard( this, a_callback );
		}

    // Raised right after the move starts, not when it completes.
    UpdateRevealedAppearance();
	}

  public override TokenAppearance GetTokenAppearance()
  {
    // the reentrancy guard prevents infinite recursion when a card lists itself among its referenced cards
    if (HideToken)
      return null;

    // HideToken returns before the guard is set, so m_tokenAppearanceOwner keeps its old value. In
    // a cycle such as A referencing B referencing A, the inner call on A sees the guard and
    // returns null, and B's search goes on.
    if (m_reentrantTokenAppearance)
      return null;
    
    m_reentrantTokenAppearance = true;
    
    // The card's own appearance wins; otherwise the first referenced card that has one supplies
    // both the appearance and its owner.
    TokenAppearance tokenAppearance = base.GetTokenAppearance();
    if (tokenAppearance == null)
    {
      foreach (Card card in ReferencedCards)
      {
        // bypass this card's reference chain only for challenge cards and equipment cards
        // challenge cards are supposed to simply indicate their associated encounter
        // equipment cards are supposed to be the spoils of the encounters
        if (card is ChallengeCard || card is EquipmentCard)
          continue;
        
        tokenAppearance = card.GetTokenAppearance();
        if (tokenAppearance != null)
        {
          m_tokenAppearanceOwner = card.TokenAppearanceOwner;
          break;
        }
      }
    }

    // With no appearance found the owner is cleared so that no stale owner stays behind.
    if (tokenAppearance == null)
      m_tokenAppearanceOwner = string.Empty;

    // Cleared on every path past the guard so the next call can search again.
    m_reentrantTokenAppearance = false;

    return tokenAppearance;
  }
  
  private bool IsCardReferenceExcluded( CardLink a_cardLink )
  {
    // Linear scan; the first matching AssetGuid ends it.
    bool excluded = false;
    if(m_referencedCardsExclusionList != null)
    {
      foreach(CardLink card in m_referencedCardsExclusionList)
      {
        if(card.AssetGuid == a_cardLink.AssetGuid)
        {
          excluded = true;
          break;
        }
      }
    }
    return excluded;
  }

  protected override void OnDiscard()
	{
		base.OnDiscard();
    
    // A discarded card comes back unrevealed with zero activations, so Complete is false again.
    ResetState();
  }
  
	public bool InheritsAppearanceFrom( EncounterCard a_card )
	{
    // Compares owner values only, so it is true for any two cards whose appearances come from the
    // same owner, including a card compared with itself.
    return TokenAppearanceOwner == a_card.TokenAppearanceOwner;
  }

  public void ResetState()
	{
    m_activationCount = 0;
    m_revealed = false;
  }

  public bool HasActionTask<T>()
	{
    Type type = typeof(T);
    // Null-safe for both the array and entries with no resolved type; with an empty array the
    // answer is false.
    return m_taskTypes != null && m_taskTypes.Any(t => t.SystemType != null && type.IsAssignableFrom(t.SystemType));
  }
  
  void Reveal()
  {
    m_revealed = true;
    UpdateRevealedAppearance();
  }

  public void UpdateRevealedAppearance()
  {
    if (OnUpdateRevealedAppearance != null)
      OnUpdateRevealedAppearance(this);
  }

  public override IEnumerable<IVoiceClip> VoiceClips
  {
    get
    {
      // Base clips come first, then every companion clip in array order; the companion array must
      // be non-null here.
      foreach (IVoiceClip voiceClip in base.VoiceClips)
        yield return voiceClip;

      foreach (CompanionVoiceClip companionVoiceClip in m_companionVoiceClips)
        yield return companionVoiceClip.Clip;
    }
  }
}
