/*
 * Defines the abstract base behaviour of a card object: it owns the card's runtime CardData, its
 * pooled visual template, the container it sits in plus a bounded history of past containers, and
 * its activation sequence. Create instantiates the registered prefab, places it with the target
 * container's layout, loads or builds its CardData, registers it in a static instance list and
 * finally calls Init. The single-card Deal overloads all end in Deal(DealData), and Discard and
 * Banish first run OnDiscard and ReleaseFromPlayer before dealing. Activation is a callback chain:
 * Activate, DoActivate through the owner's CardProcessor, BeginActivate through two events, the
 * subclass OnActivate, then EndActivate through two more events before the caller's callback runs.
 * The static registry, activation stack, batch deal list and last activated card are shared by all
 * instances.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BBParameter = NodeCanvas.Framework.BBParameter;
using TaskSystem = NodeCanvas.Framework.Task;
using Collider = UnityEngine.Collider;
using Random = UnityEngine.Random;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Serialization;

public abstract class Card : MonoBehaviour, IStringLibraryOwner, IStatModSource, ISerializationCallbackReceiver, IKeywordOwner, IAsset, IVoiceClipOwner, ILanguageObserver, ICardHolder
{
    #region Static Variables
    /// <summary>
    /// Registry of live instances used by GetCardInstanceByInstanceId and AssertCards. Cards are
    /// added only in CreateInternal and removed in OnDestroy, so a card instantiated some other way
    /// is never found by instance id.
    /// </summary>
    private static List<Card> m_allCardInstances = new List<Card>();
    /// <summary>
    /// Scratch list used while placing a new card: CreateInternal fills it with just the new card,
    /// asks the layout for a pose, then clears it, so it is empty between calls.
    /// </summary>
    private static List<Card> m_createCardList = new List<Card>();
    /// <summary>
    /// Backing list for ActivatedCard; BeginActivate adds the card only for the length of the
    /// Player.SeeCard call and removes it straight after.
    /// </summary>
    private static List<Card> m_cardActivateStack = new List<Card>();
    /// <summary>
    /// Batch deals created by the batch Deal, Discard and Banish overloads are appended here;
    /// StaticReset clears it.
    /// </summary>
    public static List<CardBatchDeal> BatchDeals = new List<CardBatchDeal>();
    /// <summary>
    /// Half a second; used by the Deal and Discard overloads without a duration and as the initial
    /// DealData.Duration.
    /// </summary>
    public const float DefaultDealDuration = 0.5f;
    #endregion

    #region Variables

    #region Editor Variables
    [SerializeField] CardRarity m_rarity = CardRarity.Common;
    [SerializeField, HideInInspector] string m_assetGuid;
    [SerializeField, AssetBundleLink(typeof(Texture), "cardart")] string m_cardArt;
    [SerializeField, AssetBundleLink(typeof(Texture), "cardart")] string m_brimstoneCardArt;
    [SerializeField] StringLink m_pinnedTip;
    [SerializeField] int m_startingScoreValue;
    /// <summary>
    /// Upper bound for m_containerHistory; once an add makes the list longer than this, the oldest
    /// entry is dropped.
    /// </summary>
    [SerializeField] int m_maxContainerHistoryLength = 10;
    [SerializeField] TokenOwner m_tokenOwner;
    [SerializeField] AddonContent m_addonContent;
    [SerializeField] NodeCanvas.Framework.Blackboard m_blackboard;
    [SerializeField] List<Keyword> m_keywords = new List<Keyword>();
    [SerializeField] List<CardTrait> m_cardTraits = new List<CardTrait>();
    [SerializeField] List<Fentera.EventListener> m_eventListeners = new List<Fentera.EventListener>();

    /// <summary>
    /// Title text with parse variables; OnAfterDeserialize overwrites it from m_serializedTitle
    /// whenever that JSON string is non-empty.
    /// </summary>
    [SerializeField, HideInInspector, NodeCanvas.Framework.IncludeParseVariables]
    protected VariableString m_titleVariableString = new VariableString();

    [SerializeField, HideInInspector]
    string m_serializedTitle;

    [SerializeField] string m_customSting = string.Empty;
    [SerializeField] VoiceClip m_activationVoiceClip;
    [SerializeField] VoiceClip m_zoomVoiceClip;
    [SerializeField] VoiceClip m_addToDeckVoiceClip;
    [SerializeField] VoiceClip m_tokenWinVoiceClip;
    [SerializeField] VoiceClip m_tokenLoseVoiceClip;
    [SerializeField] VoiceClip m_tokenActivateVoiceClip;
    [SerializeField] BespokeVoiceClip[] m_bespokeVoiceClips;
    [SerializeField] CardAppearanceLink m_appearanceLink;
    [SerializeField] RarityAppearanceLink[] m_rarityAppearanceLink;
    [SerializeField] CardLink m_alias = new CardLink();
    [SerializeField] int m_seenPriority;
    [SerializeField] int m_unseenPriority;
    [SerializeField] CompanionCardRequirement m_companionCardRequirement;
    [SerializeField] bool m_dontBetToken;
    [SerializeField] ShardTypeLink m_shardType;
    [SerializeField] bool m_assetVisible;
    #endregion

    #region Static Events
    /// <summary>
    /// Set at the start of the private Activate each time any card activates, and cleared by
    /// StaticReset.
    /// </summary>
    public static Card LastActivatedCard;
    #endregion

    #region Locals
    protected CardTemplate m_cardTemplate;
    private MotionController m_motionController;
    private UISelectable m_selectable;
    private CardContainer m_container;
    private bool m_flipped;
    private string m_hoverEffect;
    private string m_selectEffect;
    private string m_cancelEffect;
    /// <summary>
    /// Fallback effect names: the hover effect defaults to "select", the select effect to "click"
    /// and the cancel effect to "cancel", and the property setters restore these when given null or
    /// empty.
    /// </summary>
    private string m_defaultSelectEffect = "select";
    private string m_defaultClickEffect = "click";
    private string m_defaultCancelEffect = "cancel";
    private LocalStringLibrary m_stringLibrary;
    private CardAppearance m_appearance;
    private CardMark m_mark;
    /// <summary>
    /// Most recent entry is last; appended by AddToContainerHistory and consumed from the end by
    /// Back and LastContainer.
    /// </summary>
    private List<ContainerHistory> m_containerHistory = new List<ContainerHistory>();
    /// <summary>
    /// Title resolved through the card's string library, refreshed in Start and whenever the
    /// language changes, so reads don't reparse the title.
    /// </summary>
    private string m_cachedTitle;

    /// <summary>
    /// Card id of the card whose token or shard appearance was last returned, or empty when none
    /// was; written as a side effect of GetTokenAppearance and GetShardAppearance.
    /// </summary>
    protected string m_tokenAppearanceOwner;
    #endregion

    #endregion

    #region Public Variables
    public abstract Fentera.Data.CardData CardData { get; protected set; }
    #endregion

    #region Properties
    /// <summary>
    /// Top of the activation stack, or null when empty; in the shown code it is non-null only while
    /// Player.SeeCard runs inside BeginActivate.
    /// </summary>
    public static Card ActivatedCard
    {
        get { return m_cardActivateStack.LastOrDefault(); }
    }

    /// <summary>
    /// Builds a new CardLink on every read, so two reads are separate objects.
    /// </summary>
    public CardLink This
    {
        get { return new CardLink(this); }
    }

    public VariableString Title
    {
        get { return m_titleVariableString; }
    }

    /// <summary>
    /// Preview form of the title against this card's string library, as opposed to CachedTitle
    /// which holds the resolved value.
    /// </summary>
    public virtual string TitlePreview
    {
        get
        {
            return m_titleVariableString.GetPreview(StringLibrary);
        }
    }

    public int Difficulty
    {
        get { return CardData.Difficulty; }
        set { CardData.Difficulty = value; }
    }

    public CardTemplate CardTemplate
    {
        get { return m_cardTemplate; }
    }

    public UISelectable Selectable
    {
        get { return m_selectable; }
    }

    public MotionController MotionController
    {
        get { return m_motionController; }
    }

    public CardContainer Container
    {
        get { return m_container; }
    }

    /// <summary>
    /// Reads through BoxCollider, which takes the collider from the card template, so it needs a
    /// built template; a hidden card has none.
    /// </summary>
    public Vector3 Size
    {
        get { return BoxCollider.size; }
    }

    public bool Flipped
    {
        get { return m_flipped; }
        set { m_flipped = value; }
    }

    public CardRarity BaseRarity
    {
        get { return m_rarity; }
    }

    public virtual CardType CardType
    {
        get { return CardType.Generic; }
    }

    public virtual IStringLibraryReader CardTypeString
    {
        get { return null; }
    }

    public virtual object[] CardTypeStringParams
    {
        get { return null; }
    }

    /// <summary>
    /// Base cards count as seen; IsSeen returns true for them before the profile is consulted, and
    /// subclasses may override to make seeing matter.
    /// </summary>
    public virtual bool AlwaysSeen
    {
        get { return true; }
    }

    public List<ContainerHistory> History
    {
        get { return m_containerHistory; }
    }

    public StringLink PinnedTip
    {
        get { return m_pinnedTip; }
    }

    public int StartingScoreValue
    {
        get { return m_startingScoreValue; }
        set { m_startingScoreValue = value; }
    }

    public virtual string CardArt
    {
        get { return m_cardArt; }
    }

    public virtual string BrimstoneCardArt
    {
        get { return m_brimstoneCardArt; }
    }

    public TokenOwner TokenOwner
    {
        get { return m_tokenOwner; }
        set { m_tokenOwner = value; }
    }

    /// <summary>
    /// Uses a plain reference check rather than Unity's overloaded null test before asking
    /// TokenOwner whether the current profile may still receive tokens.
    /// </summary>
    public bool CanGiveTokens
    {
        get { return !object.ReferenceEquals(m_tokenOwner, null) && global::TokenOwner.CanGiveTokens(m_tokenOwner, ProfileManager.Instance.Profile); }
    }

    public AddonContent AddonContentComponent
    {
        get { return m_addonContent; }
        set { m_addonContent = value; }
    }

    public List<Fentera.EventListener> EventListeners
    {
        get { return m_eventListeners; }
    }

    public NodeCanvas.Framework.Blackboard Blackboard
    {
        get { return m_blackboard; }
    }

    public virtual string OnMinigameChooseEffect
    {
        get { return "minigame_chosen"; }
    }

    public virtual string OnMinigameWheelEffect
    {
        get { return "minigame_chosen_wheel"; }
    }

    public VoiceClip ActivationVoiceClip
    {
        get { return m_activationVoiceClip; }
    }

    public VoiceClip ZoomVoiceClip
    {
        get { return m_zoomVoiceClip; }
    }

    public VoiceClip AddToDeckVoiceClip
    {
        get { return m_addToDeckVoiceClip; }
    }

    public VoiceClip TokenWinVoiceClip
    {
        get { return m_tokenWinVoiceClip; }
    }

    public VoiceClip TokenLoseVoiceClip
    {
        get { return m_tokenLoseVoiceClip; }
    }

    public VoiceClip TokenActivateVoiceClip
    {
        get { return m_tokenActivateVoiceClip; }
    }

    /// <summary>
    /// When false, Activate invokes the callback at once and skips the whole activation chain.
    /// </summary>
    public virtual bool CanActivate
    {
        get { return true; }
    }

    public string CachedTitle
    {
        get { return m_cachedTitle; }
    }

    public virtual IStringLibraryReader SimpleTypeDesc
    {
        get { return null; }
    }

    public virtual object[] DetailedTypeDescParams
    {
        get { return null; }
    }

    public CardMark Mark
    {
        get { return m_mark; }
    }

    public int SeenPriority
    {
        get { return m_seenPriority; }
    }

    public int UnseenPriority
    {
        get { return m_unseenPriority; }
    }

    public ICardProcessorOwner ActivationOwner
    {
        get { return m_activationOwner; }
    }

    public CardActivationConfig ActivationConfig
    {
        get { return m_activationConfig; }
    }

    public CompanionCardRequirement CompanionCardRequirement
    {
        get { return m_companionCardRequirement; }
    }

    public virtual System.Type ActivationConfigType
    {
        get { return typeof(CardActivationConfig); }
    }

    protected virtual string Sting
    {
        get
        {
            return m_customSting;
        }
    }

    public bool DontBetToken
    {
        get { return m_dontBetToken; }
    }

    /// <summary>
    /// Count of outstanding PushNew calls not yet matched by PopNew; it never goes below zero.
    /// </summary>
    public int NewCounter
    {
        get { return m_newCounter; }
    }

    public CardLink Alias
    {
        get { return m_alias; }
    }

    /// <summary>
    /// Resolves the link on every read rather than caching the result.
    /// </summary>
    public ShardType ShardType
    {
        get { return m_shardType.Resolve(); }
    }

    /// <summary>
    /// Yields the serialized traits in order; virtual so subclasses can add traits, and Keywords
    /// and CardHasTrait read traits through this.
    /// </summary>
    public virtual IEnumerable<CardTrait> CardTraits
    {
        get
        {
            for(int i = 0; i < m_cardTraits.Count; i++)
            {
                yield return m_cardTraits[i];
            }
        }
    }
    #endregion

    #region Events
    public delegate void CardHoverDelegate(Card a_card, bool a_selected);

    public delegate void CardContainerDelegate(Card a_card, CardContainer a_container);

    public delegate void CardKeyCodeDelegate(Card a_card, KeyCode a_keyCode);

    public enum HighlightType
    {
        Focus,
        Ghost
    }

    public delegate void HighlightDelegate(HighlightType a_type);

    public delegate void ArtFillDelgate(float a_value);

    public delegate void BoolDelegate(bool a_bool);

    public delegate void CardDelegate(Card a_card);

    public delegate void OnCardActivatedHandler(Card a_card);

    public CardHoverDelegate OnHovered;

    public CardContainerDelegate OnAcquired;

    public CardContainerDelegate OnReleased;

    public CardDelegate OnMarkSet;

    public ArtFillDelgate OnUpdateArtFill;

    public HighlightDelegate OnShowHighlight;

    public BoolDelegate OnHideHighlight;

    public CardDelegate OnActivateEvent;

    public CardDelegate OnEndActivateEvent;

    public CardDelegate OnPushNew;

    public CardDelegate OnPopNew;

    public CardDelegate OnSeen;

    #endregion

    #region Static Functions
    /// <summary>
    /// Clears the shared static state that would otherwise carry over, the last activated card and
    /// pending batch deals; the instance registry and activation stack are left untouched.
    /// </summary>
    public static void StaticReset()
    {
        LastActivatedCard = null;
        BatchDeals.Clear();
    }

    /// <summary>
    /// Order of checks: the debug cheat wins only in play mode, then AlwaysSeen, then the profile's
    /// seen list. When the card has an alias the alias id is looked up instead of the card's own
    /// id, so a card counts as seen if its alias was seen.
    /// </summary>
    public static bool IsSeen(Card a_card, Fentera.Data.ProfileData a_profileData)
    {
        if (DebugMenu_Cheats.IgnoreUnseen && Application.isPlaying)
            return true;

        if (a_card.AlwaysSeen)
            return true;

        string cardId = a_card.CardData.Id;

        if (!a_card.Alias.IsNull)
            cardId = a_card.Alias.Id;

        return a_profileData.SeenCards.Contains(cardId);
    }

    /// <summary>
    /// Looks up the registered prefab by the data's id and instantiates it with that data; the
    /// passed data is cloned by Load, not stored.
    /// </summary>
    public static Card Create(Fentera.Data.CardData a_cardData, CardContainer a_targetContainer, bool a_addToContainer = true)
    {
        Card cardPref = CardManager.Instance.GetCardById(a_cardData.Id);
        return CreateInternal(cardPref, a_targetContainer, a_addToContainer, a_cardData);
    }

    /// <summary>
    /// Re-fetches the prefab from CardManager by the given prefab's id, so the registered prefab is
    /// instantiated rather than the object passed in; when a_cardData is null fresh data is built
    /// from that prefab.
    /// </summary>
    public static Card Create(Card a_cardPrefab, CardContainer a_targetContainer, bool a_addToContainer = true, Fentera.Data.CardData a_cardData = null)
    {
        Card cardPref = CardManager.Instance.GetCardById(a_cardPrefab.CardData.Id);
        return CreateInternal(cardPref, a_targetContainer, a_addToContainer, a_cardData);
    }

    /// <summary>
    /// Steps run in a fixed order: instantiate, place, load data, activate the object, maybe build
    /// the template, add to the container, register, initialise the blackboard, then Init. Init
    /// runs last so overrides see loaded data, a container and blackboard values already applied.
    /// </summary>
    private static Card CreateInternal(Card a_cardPrefab, CardContainer a_targetContainer, bool a_addToContainer, Fentera.Data.CardData a_cardData = null)
    {
        Card card = Instantiate(a_cardPrefab) as Card;
        card.gameObject.name = a_cardPrefab.name;
        // Gives the new card the pose it would have as the only card in a one-element list laid
        // out by the target container; Count - 1 is always 0 here because the list is cleared
        // after each use.
        if (a_targetContainer != null)
        {
            m_createCardList.Add(card);
            card.transform.parent = a_targetContainer.transform;
            card.transform.localPosition = a_targetContainer.Layout.GetPosition(card, m_createCardList, m_createCardList.Count - 1);
            card.transform.localRotation = a_targetContainer.Layout.GetRotation(card, m_createCardList, m_createCardList.Count - 1);
            card.transform.localScale = a_targetContainer.Layout.GetScale(card, m_createCardList);

            // Unity's parent setter keeps the world pose, so after unparenting the card stays
            // where the container's layout put it; AddCard below is what parents it for real.
            card.transform.parent = null;
            m_createCardList.Clear();
        }

        // Without supplied data a copy of the prefab's saved data is used, with a new GUID as
        // instance id and the score reset to the starting value; the instance id also seeds
        // material choice in GetDefaultMaterial and Darken.
        Fentera.Data.CardData cardData = a_cardData;
        if (cardData == null)
        {
            cardData = a_cardPrefab.Save();
            cardData.InstanceId = System.Guid.NewGuid().ToString();
            cardData.ScoreValue = card.m_startingScoreValue;
        }

        card.Load(cardData);
        card.gameObject.SetActive(true);
        // The template is skipped only when the card is being added to a container whose layout
        // model says a card at the new index should be hidden. Example: a container holding 5
        // cards whose ShouldHide(5) is true leaves the card with no template until Show builds
        // one.
        if (a_targetContainer == null || a_targetContainer.Layout.LayoutModel == null || !a_addToContainer || !a_targetContainer.Layout.LayoutModel.ShouldHide(a_targetContainer.Cards.Count))
            card.BuildCardTemplate();

        // Added at the end of the container with zero duration, so it arrives without a flight
        // animation.
        if (a_addToContainer && a_targetContainer != null)
        {
            var dealData = new DealData()
            {
                Card = card,
                Index = a_targetContainer.Cards.Count,
                Duration = 0.0f
            };
            a_targetContainer.AddCard(dealData);
        }

        m_allCardInstances.Add(card);

        // Refreshes any BlackboardInit on the card's blackboard after the data, including saved
        // blackboard state, has been loaded.
        if (card.m_blackboard != null)
        {
            BlackboardInit bbInit = card.m_blackboard.GetComponent<BlackboardInit>();
            if (bbInit != null)
            {
                bbInit.UpdateBBFields();
                bbInit.Apply();
            }
        }

        card.Init();

        return card;
    }

    /// <summary>
    /// Convenience overloads: a missing duration becomes DefaultDealDuration and a missing index
    /// becomes the target's current card count, so the card is appended.
    /// </summary>
    public static void Deal(Card a_card, CardContainer a_toContainer, System.Action<Card, CardContainer> a_callback = null)
    {
        Deal(a_card, a_toContainer, DefaultDealDuration, a_toContainer.Cards.Count, a_callback);
    }

    public static void Deal(Card a_card, CardContainer a_toContainer, float a_duration, System.Action<Card, CardContainer> a_callback = null)
    {
        Deal(a_card, a_toContainer, a_duration, a_toContainer.Cards.Count, a_callback);
    }

    public static void Deal(Card a_card, CardContainer a_toContainer, int a_index, System.Action<Card, CardContainer> a_callback = null)
    {
        Deal(a_card, a_toContainer, DefaultDealDuration, a_index, a_callback);
    }

    public static void Deal(Card a_card, CardContainer a_toContainer, float a_duration, int a_index, System.Action<Card, CardContainer> a_callback = null)
    {
        var data = new DealData()
        {
            Card = a_card,
            ToContainer = a_toContainer,
            Index = a_index,
            Duration = a_duration,
            Callback = a_callback
        };

        Deal(data);
    }

    /// <summary>
    /// Moves the top card of a_fromContainer; the TopCard definition decides which end that is.
    /// </summary>
    public static void Deal(CardContainer a_fromContainer, CardContainer a_toContainer, System.Action<Card, CardContainer> a_callback = null)
    {
        Card card = a_fromContainer.TopCard;
        Deal(card, a_toContainer, a_callback);
    }

    /// <summary>
    /// Moving a card into the container it already sits in does no movement and only invokes the
    /// callback synchronously. Otherwise any running motion is cancelled, the card leaves its old
    /// container using the same duration, and a negative index means append.
    /// </summary>
    public static void Deal(DealData a_dealData)
    {
        if (a_dealData.Card.Container != a_dealData.ToContainer)
        {
            a_dealData.Card.MotionController.Cancel();
            // A transition flagged to skip forces an instant move; this happens before RemoveCard
            // so removal and arrival both use the zero duration.
            if (a_dealData.Transition != null && a_dealData.Transition.Skip)
                a_dealData.Duration = 0.0f;
            CardContainer fromContainer = a_dealData.Card.Container;
            if (fromContainer != null)
                fromContainer.RemoveCard(a_dealData.Card, a_dealData.Duration);

            if (a_dealData.Index < 0)
                a_dealData.Index = a_dealData.ToContainer.Cards.Count;
            // A caller may supply its own flight path; otherwise one is derived from the source
            // container, possibly null, the target and the final index.
            if (a_dealData.FlightPath == null)
                a_dealData.FlightPath = CardMotionConfig.GetFlightPath(fromContainer, a_dealData.ToContainer, a_dealData.Index);

            // The target may adjust equipment state for the card before it is added.
            a_dealData.ToContainer.ValidateEquippedCard(a_dealData.Card);
            a_dealData.ToContainer.AddCard(a_dealData);
        }
        else if (a_dealData.Callback != null)
        {
            a_dealData.Callback(a_dealData.Card, a_dealData.ToContainer);
        }
    }

    /// <summary>
    /// Only wraps the data in a CardBatchDeal and records it in BatchDeals; the CardBatchDeal type
    /// decides when cards actually move.
    /// </summary>
    public static CardBatchDeal Deal(CardBatchDeal.Data a_batchDealData)
    {
        CardBatchDeal batchDeal = new CardBatchDeal(a_batchDealData);
        BatchDeals.Add(batchDeal);
        return batchDeal;
    }

    public static CardContainer Discard(Card a_card, float a_duration, System.Action<Card, CardContainer> a_callback = null)
    {
        return Discard(a_card, null, a_duration, a_callback);
    }

    public static CardContainer Discard(Card a_card, System.Action<Card, CardContainer> a_callback = null)
    {
        return Discard(a_card, null, a_callback);
    }

    public static CardContainer Discard(Card a_card, CardContainer a_discardContainer, System.Action<Card, CardContainer> a_callback = null)
    {
        return Discard(a_card, a_discardContainer, DefaultDealDuration, a_callback);
    }

    /// <summary>
    /// A null a_discardContainer is resolved later in Discard(DealData) to the card's own discard
    /// deck.
    /// </summary>
    public static CardContainer Discard(Card a_card, CardContainer a_discardContainer, float a_duration, System.Action<Card, CardContainer> a_callback = null)
    {
        var data = new DealData()
        {
            Card = a_card,
            ToContainer = a_discardContainer,
            Duration = a_duration,
            Callback = a_callback
        };

        return Discard(data);
    }

    /// <summary>
    /// OnDiscard runs before release so rarity overrides and blackboard values are reset first. The
    /// deal happens inside the ReleaseFromPlayer callback; the base version calls back at once, but
    /// an override can delay the move. The chosen container is returned immediately, even if the
    /// move has not happened yet.
    /// </summary>
    public static CardContainer Discard(DealData a_dealData)
    {
        if (a_dealData.ToContainer == null)
            a_dealData.ToContainer = DeckManager.Instance.GetDiscardDeck(a_dealData.Card);

        a_dealData.Card.OnDiscard();
        a_dealData.Card.ReleaseFromPlayer(a_dealData.ToContainer, c =>
        {
            Deal(a_dealData);
        });

        return a_dealData.ToContainer;
    }

    /// <summary>
    /// Runs OnDiscard on each non-null card up front, defaults the per-card target to each card's
    /// discard deck, and installs ReleaseFromPlayer as the pre-deal step; any PreDealAction already
    /// set by the caller is overwritten.
    /// </summary>
    public static CardBatchDeal Discard(CardBatchDeal.Data a_batchDealData)
    {
        for (int i = 0; i < a_batchDealData.Cards.Count; i++)
        {
            Card card = a_batchDealData.Cards[i];
            if (card != null)
                card.OnDiscard();
        }
        if (a_batchDealData.GetContainer == null)
            a_batchDealData.GetContainer = c => { return DeckManager.Instance.GetDiscardDeck(c); };
        a_batchDealData.PreDealAction = (c, cc, cb) =>
        {
            c.ReleaseFromPlayer(cc, cb);
        };
        return Deal(a_batchDealData);
    }

    /// <summary>
    /// Same sequence as Discard but the target is always the banish deck, replacing any ToContainer
    /// the caller set.
    /// </summary>
    public static void Banish(Card.DealData a_dealData)
    {
        a_dealData.ToContainer = DeckManager.Instance.BanishDeck;
        a_dealData.Card.OnDiscard();
        a_dealData.Card.ReleaseFromPlayer(a_dealData.ToContainer, c =>
        {
            Deal(a_dealData);
        });
    }

    /// <summary>
    /// Batch form of Banish: resets non-null cards with OnDiscard, points the batch at the banish
    /// deck and releases each card before it is dealt.
    /// </summary>
    public static CardBatchDeal Banish(CardBatchDeal.Data a_batchDealData)
    {
        for (int i = 0; i < a_batchDealData.Cards.Count; i++)
        {
            Card card = a_batchDealData.Cards[i];
            if (card != null)
                card.OnDiscard();
        }

        a_batchDealData.ToContainer = DeckManager.Instance.BanishDeck;
        a_batchDealData.PreDealAction = (c, cc, cb) =>
        {
            c.ReleaseFromPlayer(cc, cb);
        };

        return Deal(a_batchDealData);
    }

    /// <summary>
    /// The rarity is stored as an int in CardData so it survives Save and Load; Rarity returns it
    /// whenever it is 0 or more. Appearance is re-resolved because AppearanceLink depends on
    /// Rarity, and the template is rebuilt only if one exists, so hidden cards pick the new look up
    /// when shown.
    /// </summary>
    public static void OverrideRarity(Card a_card, CardRarity a_rarity, bool a_resetOnDiscard, System.Action<Card> a_callback = null)
    {
        a_card.CardData.OverrideRarity = (int)a_rarity;
        a_card.CardData.ResetOverrideOnDiscard = a_resetOnDiscard;
        a_card.m_appearance = a_card.AppearanceLink.Resolve();

        if(a_card.CardTemplate != null)
        {
            a_card.BuildCardTemplate();
        }

        if (a_callback != null)
        {
            a_callback(a_card);
        }
    }

    /// <summary>
    /// Linear scan of the registry returning the first card with the matching instance id, or null
    /// when none matches.
    /// </summary>
    public static Card GetCardInstanceByInstanceId(string a_cardInstanceId)
    {
        for(int i = 0; i < m_allCardInstances.Count; i++)
        {
            Card card = m_allCardInstances[i];
            if(card.CardData.InstanceId == a_cardInstanceId)
            {
                return card;
            }
        }
        return null;
    }

    /// <summary>
    /// Yields at most one keyword; Generic and any type not listed yield nothing.
    /// </summary>
    public static IEnumerable<Keyword> GetKeywordsFromCardType(CardType a_cardType)
    {
        switch(a_cardType)
        {
            case CardType.Monster:
            yield return Keyword.Monster;
            break;

            case CardType.Equipment:
            yield return Keyword.Equipment;
            break;

            case CardType.Gain:
            yield return Keyword.Gain;
            break;

            case CardType.Blessing:
            yield return Keyword.Blessing;
            break;

            case CardType.Curse:
            yield return Keyword.Curse;
            break;

            case CardType.Pain:
            yield return Keyword.Pain;
            break;
        }

    }

    /// <summary>
    /// Debug check that logs an error for each registered encounter card whose container is none of
    /// the map slots or the encounter, discard, campfire and stockpile decks; it changes nothing.
    /// </summary>
    public static void AssertCards()
    {
        for(int i = 0; i < m_allCardInstances.Count; i++)
        {
            Card card = m_allCardInstances[i];
            EncounterCard cardEncounter = card as EncounterCard;
            if(cardEncounter != null)
            {
                CardContainer cardContainer = cardEncounter.Container;
                if(cardContainer is MapLayoutSlot)
                    continue;
                if(cardContainer == DeckManager.Instance.EncounterDeck)
                    continue;
                if(cardContainer == DeckManager.Instance.EncounterDiscardDeck)
                    continue;
                if(cardContainer == DeckManager.Instance.CampfireDeck)
                    continue;
                if(cardContainer == DeckManager.Instance.EncounterStockpile)
                    continue;
                if(cardContainer == DeckManager.Instance.EncounterStockpileDiscard)
                    continue;

                Debug.LogError("encounter card not in expected location : " + cardEncounter.name + " - " + cardContainer.name, cardEncounter);
            }
        }
    }

    public static void Activate(Card a_card, ICardProcessorOwner a_owner, System.Action<Card> a_callback)
    {
        Activate(a_card, null, a_owner, a_callback);
    }

    /// <summary>
    /// Listeners of the modify event receive a CardAgent holding the card and may replace it, so
    /// the card that actually activates is read back from the agent in the continuation and may
    /// differ from a_card or be null.
    /// </summary>
    public static void Activate(Card a_card, CardActivationConfig a_config, ICardProcessorOwner a_owner, System.Action<Card> a_callback)
    {
        if (!a_card.CanActivate)
        {
            if (a_callback != null)
            {
                a_callback(a_card);
            }
            return;
        }

        CardAgent cardAgent = Fentera.EventManager.GetAgent<CardAgent>();
        cardAgent.Set(a_card);
        Fentera.EventManager.Trigger<Fentera.CardEventOnModifyActivateCard>(NodeCanvas.Framework.Agent.Make(cardAgent), (agent) =>
        {
            DoActivate(cardAgent.Get(), a_config, a_owner, a_callback);
        });
    }

    /// <summary>
    /// A null card, for example one cleared by a modify listener, ends the chain by invoking the
    /// callback with null. Otherwise activation is queued on the owner's CardProcessor, which
    /// supplies its own callback to BeginActivate and is passed a_callback as the final completion.
    /// </summary>
    private static void DoActivate(Card a_card, CardActivationConfig a_config, ICardProcessorOwner a_owner, System.Action<Card> a_callback)
    {
        if (a_card == null)
        {
            if (a_callback != null)
            {
                a_callback(a_card);
            }
            return;
        }

        Debug.Log("Activating Card " + a_card);
        a_owner.CardProcessor.AddProcess(a_card, (card, callback) =>
        {
            card.BeginActivate(a_config, a_owner, callback);
        }, a_callback);
    }

    /// <summary>
    /// Returns "*NONE*" for anything that is not a Card; the title is resolved against the card's
    /// own StringLibrary.
    /// </summary>
    public static string LocaliseCard(object a_obj, StringLibrary a_lib)
    {
        Card card = a_obj as Card;
        if (card == null)
            return "*NONE*";
        return card.Title.GetValue(card.StringLibrary);
    }

    /// <summary>
    /// True when any category of any of the card's traits equals any category of a_trait. Example:
    /// a card trait with categories {A, B} and an input trait with {B} gives true; a null card
    /// gives false.
    /// </summary>
    public static bool CardHasTrait(Card a_card, Trait a_trait)
    {
        if (a_card != null)
        {
            foreach (CardTrait cardTrait in a_card.CardTraits)
            {
                foreach (var traitCategory in cardTrait.Trait.Categories)
                {
                    foreach (TraitCategory inputCategory in a_trait.Categories)
                    {
                        if (inputCategory == traitCategory)
                        {
                            return true;
                        }
                    }
                }

            }
        }
        return false;
    }
    #endregion

    #region Functions
    /// <summary>
    /// Blackboard fields are bound before anything else reads them. The selectable is reused if
    /// present, otherwise added, and its select, cancel and hover events are routed to this card;
    /// the card also registers for language changes.
    /// </summary>
    protected virtual void Awake()
    {
        UpdateBBFields();
        m_motionController = GetComponent<MotionController>();
        m_appearance = AppearanceLink.Resolve();

        m_selectable = GetComponent<UISelectable>();
        if (m_selectable == null)
        {
            m_selectable = gameObject.AddComponent<UISelectable>();
        }
        m_selectable.OnSelectEvent += OnSelected;
        m_selectable.OnCancelEvent += OnCancelled;
        m_selectable.OnHoverEvent += Hover;

        this.HoverEffect = m_defaultSelectEffect;
        this.SelectEffect = m_defaultClickEffect;
        this.CancelEffect = m_defaultCancelEffect;

        LanguageManager.Add(this);
    }

    /// <summary>
    /// Fills CachedTitle once all components have run Awake.
    /// </summary>
    protected virtual void Start()
    {
        this.OnLanguageChanged(null);
    }

    /// <summary>
    /// Removes the card from the registry and returns its template to the pool; only the hover
    /// handler is detached from the selectable here.
    /// </summary>
    protected virtual void OnDestroy()
    {
        m_allCardInstances.RemoveRef(this);
        FreeCardTemplate();
        m_selectable.OnHoverEvent -= Hover;

        LanguageManager.Remove(this);
    }

    /// <summary>
    /// Re-enabling shows the card only if a template already exists and the container layout, if
    /// any, reports the card visible at its index; cards without a template stay hidden.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (m_cardTemplate != null)
        {
            bool isVisible = true;
            CardContainer container = Container;
            if(container != null)
            {
                if (!container.Layout.GetVisibility(container, this, container.Cards, container.Cards.IndexOfRef(this)))
                    isVisible = false;
            }

            if(isVisible)
            {
                Show();
            }
        }
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Base cards never match another card's subtype; subclasses decide what a subtype is.
    /// </summary>
    public virtual bool IsSubtypeEqual(Card a_card)
    {
        return false;
    }

    /// <summary>
    /// One past location: the container and the index the card held there, used by Back when
    /// re-inserting.
    /// </summary>
    [System.Serializable]
    public class ContainerHistory
    {
        public CardContainer Container;
        public int Index;
    }

    /// <summary>
    /// Empty or null stings do nothing; otherwise the sting effect plays and Platinum or Brimstone
    /// rarity adds its own extra effect.
    /// </summary>
    public virtual void TriggerSting(string a_sting)
    {
        if (!string.IsNullOrEmpty(a_sting))
        {
            TriggerEffect(a_sting);
            if (Rarity == CardRarity.Platinum)
            {
                TriggerEffect("sting_platinum");
            }
            else if (Rarity == CardRarity.Brimstone)
            {
                TriggerEffect("sting_brimstone");
            }
        }
    }

    /// <summary>
    /// Virtual hook used by OnLanguageChanged to compute CachedTitle.
    /// </summary>
    protected virtual string GetCacheTitle()
    {
        return Title.GetValue(StringLibrary);
    }

    /// <summary>
    /// Base cards have nothing to release, so the callback runs synchronously; Discard and Banish
    /// depend on this callback to perform the actual deal.
    /// </summary>
    public virtual void ReleaseFromPlayer(CardContainer a_targetContainer, System.Action<Card> a_callback)
    {
        if (a_callback != null)
        {
            a_callback(this);
        }
    }

    /// <summary>
    /// Last step of CreateInternal, after data, container and blackboard are set.
    /// </summary>
    protected virtual void Init()
    {

    }

    /// <summary>
    /// Freeing first keeps a card from holding two templates. The template type comes from
    /// CardManager, is taken from the model pool under this transform, bound to this card and reset
    /// to the card's origin with its default material.
    /// </summary>
    public void BuildCardTemplate()
    {
        FreeCardTemplate();
        CardTemplate template = CardManager.Instance.Templates.GetTemplate(this);
        m_cardTemplate = Model.CreateFromPool(template.AnimatedProp.Model, transform, null).GetComponent<CardTemplate>();
        m_cardTemplate.Set(this);
        m_cardTemplate.transform.localPosition = Vector3.zero;
        m_cardTemplate.transform.localRotation = Quaternion.identity;
        m_cardTemplate.CardMaterial = GetDefaultMaterial();

        // Selections on the template's own selectable are forwarded to the card's selectable, so
        // the card's select, cancel and hover handlers still fire.
        UISelectable selectable = m_cardTemplate.GetComponent<UISelectable>();
        if (selectable != null)
            selectable.sendToSelectable = this.Selectable;

        // The card root takes the template's layer so both share one layer.
        this.gameObject.layer = m_cardTemplate.gameObject.layer;
    }

    /// <summary>
    /// Base cards cannot be used from a loadout; subclasses that support it override this.
    /// </summary>
    public virtual void LoadoutActivate()
    {
        throw new System.NotSupportedException("Unsupported card found in loadout " + CardData.Id);
    }

    /// <summary>
    /// No-op when there is no template, so effects on hidden cards are dropped rather than queued.
    /// </summary>
    public void TriggerEffect(string effect)
    {
        if (!string.IsNullOrEmpty(effect) && m_cardTemplate != null)
        {
            m_cardTemplate.AnimatedProp.TriggerEffect(effect);
        }
    }

    /// <summary>
    /// Sets Container; Deal compares this field with the target to decide whether a move is needed.
    /// </summary>
    public void OnAcquiredBy(CardContainer a_container)
    {
        m_container = a_container;
        if (OnAcquired != null)
        {
            OnAcquired(this, a_container);
        }
    }

    /// <summary>
    /// Clears Container before notifying listeners, so handlers see the card as already outside
    /// a_container.
    /// </summary>
    public void OnReleasedBy(CardContainer a_container)
    {
        m_container = null;
        if (OnReleased != null)
        {
            OnReleased(this, a_container);
        }
    }

    /// <summary>
    /// Owner and config of the activation in progress, exposed through ActivationOwner and
    /// ActivationConfig; set in BeginActivate and cleared in EndActivate.
    /// </summary>
    private ICardProcessorOwner m_activationOwner;
    private CardActivationConfig m_activationConfig;

    /// <summary>
    /// Stores the owner and config, marks the card as seen while it is briefly the activated card,
    /// resets the score to its starting value, then starts the event chain.
    /// </summary>
    private void BeginActivate(CardActivationConfig a_config, ICardProcessorOwner a_owner, System.Action<Card> a_callback)
    {
        m_activationOwner = a_owner;

        m_activationConfig = a_config;

        m_cardActivateStack.Add(this);
        Player.Instance.SeeCard(this);
        m_cardActivateStack.Remove(this);

        CardData.ScoreValue = m_startingScoreValue;


        BeginActivate1(a_callback);
    }

    /// <summary>
    /// Each BeginActivate and EndActivate step waits for its event's listeners to finish before
    /// running the next, so listeners may run asynchronously without breaking the order.
    /// </summary>
    private void BeginActivate1(System.Action<Card> a_callback)
    {
        Fentera.EventManager.Trigger<Fentera.CardEventOnActivateCard>(NodeCanvas.Framework.Agent.Make(this), (agent) =>
        {
            BeginActivate2(a_callback);
        });
    }

    private void BeginActivate2(System.Action<Card> a_callback)
    {
        Fentera.EventManager.Trigger<Fentera.SimpleEventOnActivateCard>(NodeCanvas.Framework.Agent.Make(this), (agent) =>
        {
            this.Activate(a_callback);
        });
    }

    /// <summary>
    /// OnActivate receives the caller's callback; in the shown code that callback only reaches the
    /// caller through EndActivate, so an override has to call EndActivate with it once the card's
    /// work is done. Reveal effects are exclusive: Brimstone first, then Platinum, and the new-card
    /// reveal only for unseen cards.
    /// </summary>
    private void Activate(System.Action<Card> a_callback)
    {
        LastActivatedCard = this;
        Voice.Instance.PostTrigger(Voice.Trigger.ActivateCard);
        // OnActivate runs before OnActivateEvent and PushNew; if it ends the activation
        // synchronously, PopNew runs before PushNew, and the zero clamp in PopNew then leaves the
        // counter at 1.
        OnActivate(a_callback);
        if(OnActivateEvent != null)
            OnActivateEvent(this);

        PushNew();
        if (Rarity == CardRarity.Brimstone)
        {
            TriggerEffect("reveal_brimstone_start");
        }
        else if (Rarity == CardRarity.Platinum)
        {
            TriggerEffect("reveal_rare_start");
        }
        else if (!IsSeen(this, ProfileManager.Instance.Profile))
        {
            TriggerEffect("reveal_new_start");
        }
    }

    protected virtual void OnActivate(System.Action<Card> a_callback)
    {

    }

    /// <summary>
    /// Undoes what Activate set up: notifies listeners, pops the new marker, stops the reveal
    /// effect and clears the owner and config, then runs the completion events before the callback.
    /// </summary>
    protected void EndActivate(System.Action<Card> a_callback)
    {

        if(OnEndActivateEvent != null)
            OnEndActivateEvent(this);

        PopNew();
        TriggerEffect("reveal_stop");
        m_activationOwner = null;
        m_activationConfig = null;

        EndActivate1(a_callback);
    }

    private void EndActivate1(System.Action<Card> a_callback)
    {
        Fentera.EventManager.Trigger<Fentera.CardEventOnActivateCardComplete>(NodeCanvas.Framework.Agent.Make(this), (agent) =>
        {
            EndActivate2(a_callback);
        });
    }

    private void EndActivate2(System.Action<Card> a_callback)
    {
        Fentera.EventManager.Trigger<Fentera.SimpleEventOnActivateCardComplete>(NodeCanvas.Framework.Agent.Make(this), (agent) =>
        {
            EndActivateComplete(a_callback);
        });
    }

    private void EndActivateComplete(System.Action<Card> a_callback)
    {
        if(a_callback != null)
        {
            a_callback(this);
        }
    }

    /// <summary>
    /// An existing template is simply re-enabled. A freshly built one starts with the default
    /// material, so the container is asked to reapply darkening.
    /// </summary>
    public void Show()
    {
        if(m_cardTemplate != null)
        {
            m_cardTemplate.gameObject.SetActive(true);
        }
        else
        {
            this.BuildCardTemplate();
            if (m_container != null)
                m_container.UpdateCardDarken(this);
        }
    }

    /// <summary>
    /// Returns the template to the pool; effects, Darken and Size need a template until Show builds
    /// a new one.
    /// </summary>
    public void Hide()
    {
        FreeCardTemplate();
    }

    /// <summary>
    /// Hovering pushes a focus highlight unless the container hides selection; leaving, or hovering
    /// in such a container, pops one highlight level. The hover effect plays only on entry.
    /// </summary>
    public void Hover(UISelectable a_selectable, bool a_hover)
    {
        if(a_hover && (Container == null || !Container.HideSelection))
            PushHighlight(HighlightType.Focus);
        else
            PopHighlight(false);

        if (OnHovered != null)
        {
            OnHovered(this, a_hover);
        }

        if(a_hover)
            TriggerEffect(this.HoverEffect);
    }

    private void OnSelected(UISelectable a_selectable)
    {
        TriggerEffect(this.SelectEffect);
    }

    private void OnCancelled(UISelectable a_selectable)
    {
        TriggerEffect(this.CancelEffect);
    }

    /// <summary>
    /// Appends and trims from the front. Example: with the default limit of 10, the 11th add
    /// removes the oldest entry so 10 remain.
    /// </summary>
    public void AddToContainerHistory(CardContainer a_container, int a_index)
    {
        m_containerHistory.Add(new ContainerHistory() { Container = a_container, Index = a_index });
        if (m_containerHistory.Count > m_maxContainerHistoryLength)
        {
            m_containerHistory.RemoveAt(0);
        }
    }

    /// <summary>
    /// False when there is no history.
    /// </summary>
    public bool WasLastContainer(CardContainer a_container)
    {
        return LastContainer != null && LastContainer.Container == a_container;
    }

    public void Back()
    {
        Back(null, false, null);
    }

    public void Back(CardContainer a_container)
    {
        Back(a_container, false, null);
    }

    public void Back(bool a_insert)
    {
        Back(null, a_insert, null);
    }

    public void Back(System.Action<Card, CardContainer> a_callback)
    {
        Back(null, false, a_callback);
    }

    /// <summary>
    /// Empty history does nothing and the callback is not called. With no container the newest
    /// entry is taken and removed; with one, the newest entry for that container is taken and
    /// removed, and LINQ's Last throws InvalidOperationException if none exists. The card is dealt
    /// to that container at the recorded index when a_insert is set, else appended, and afterwards
    /// the newest entry still in the list is removed.
    /// </summary>
    public void Back(CardContainer a_container, bool a_insert, System.Action<Card, CardContainer> a_callback)
    {
        if (m_containerHistory.Count > 0)
        {
            ContainerHistory containeHistory = m_containerHistory[m_containerHistory.Count - 1];

            if(a_container == null)
            {
                m_containerHistory.RemoveAt(m_containerHistory.Count - 1);
            }
            else
            {
                containeHistory = m_containerHistory.Last(h=> {return h.Container == a_container;});
                m_containerHistory.Remove(containeHistory);
            }

            CardContainer toContainer = containeHistory.Container;

            // Only logs when the card already sits in the target; the Deal below then just invokes
            // the callback.
            if(Container == toContainer)
            {
                Debug.LogException(new System.Exception("Card.Back(" + Time.frameCount + ") - Container (" + Container + ") == targetContainer (" + toContainer + "). Encounter (" + Encounter.Instance + ") Card (" + this + ")"));
            }

            if (a_insert)
            {
                Card.Deal(this, toContainer, containeHistory.Index, a_callback);
            }
            else
            {
                Card.Deal(this, toContainer, a_callback);
            }

            if (m_containerHistory.Count > 0)
                m_containerHistory.RemoveAt(m_containerHistory.Count - 1);
            else
                Debug.LogException(new System.Exception("Card.Back(" + Time.frameCount + ") - m_containerHistory.Count is 0! Container (" + Container + ") targetContainer (" + toContainer + "). Encounter (" + Encounter.Instance + ") Card (" + this + ")!"));
        }
    }

    /// <summary>
    /// With a_tf true and an appearance that offers a darken material for this instance's hash,
    /// that material is used; any other case falls back to the default material. Example:
    /// Darken(false) always restores GetDefaultMaterial. No template means no change.
    /// </summary>
    public void Darken(bool a_tf)
    {
        if (m_cardTemplate != null)
        {
            Material material = null;
            if(Appearance != null)
            {
                if(a_tf)
                {
                    int hash = CardData.InstanceId.GetHashCode();
                    material = Appearance.GetDarkenMaterial(hash);
                }
            }
            if(material == null)
            {
                material = GetDefaultMaterial();
            }
            m_cardTemplate.CardMaterial = material;
        }
    }

    public void FreeCardTemplate()
    {
        if (m_cardTemplate != null)
        {
            m_cardTemplate.Free(this);
            m_cardTemplate = null;
        }
    }

    /// <summary>
    /// The mark id goes into CardData so Save keeps it, and the mark object is resolved from
    /// AssetManager by that id rather than using a_mark directly.
    /// </summary>
    public void SetMark(CardMark a_mark)
    {
        CardData.MarkId = a_mark.AssetId;
        m_mark = AssetManager.Instance.CardMarks.GetById(CardData.MarkId);

        if(OnMarkSet != null)
            OnMarkSet(this);
    }

    public void PushHighlight(HighlightType a_type)
    {
        if(OnShowHighlight != null)
        {
            OnShowHighlight(a_type);
        }
    }

    /// <summary>
    /// a_popAll is passed to listeners unchanged; Hover always passes false.
    /// </summary>
    public void PopHighlight(bool a_popAll = false)
    {
        if(OnHideHighlight != null)
        {
            OnHideHighlight(a_popAll);
        }
    }

    int m_newCounter = 0;

    public void PushNew()
    {
        m_newCounter++;
        if(OnPushNew != null)
            OnPushNew(this);

    }

    /// <summary>
    /// Clamps at zero, so an unmatched pop leaves the counter at 0 while listeners are still told
    /// of the pop.
    /// </summary>
    public void PopNew()
    {
        m_newCounter--;
        if (m_newCounter < 0)
            m_newCounter = 0;
        if(OnPopNew != null)
            OnPopNew(this);
    }

    /// <summary>
    /// Builds new data from CardData and attaches current blackboard state and sort method state
    /// when those components exist; Load reads the same fields back.
    /// </summary>
    public virtual Fentera.Data.CardData Save()
    {
        var cardData = new Fentera.Data.CardData(this.CardData);
        if (m_blackboard != null)
        {
            cardData.BlackboardData = m_blackboard.Save();
        }

        CardSortMethod sortMethod = GetComponent<CardSortMethod>();
        if (sortMethod != null)
        {
            cardData.SortMethodData = sortMethod.Save();
        }

        return cardData;
    }

    /// <summary>
    /// Stores the result of CloneCardData rather than a_data itself. Blackboard state is restored,
    /// a MapAppendage component is added if the data asks for one and the card lacks it, sort data
    /// is applied, and the mark is re-resolved when an id is present and AssetManager exists.
    /// </summary>
    public virtual void Load(Fentera.Data.CardData a_data)
    {
        this.CardData = CloneCardData(a_data);
        if (m_blackboard != null)
        {
            m_blackboard.Load(CardData.BlackboardData);
        }
        if (CardData.MapAppendage)
        {
            if (GetComponent<MapAppendage>() == null)
                gameObject.AddComponent<MapAppendage>();
        }
        if (CardData.SortMethodData != null)
        {
            CardSortMethod.Load(this, CardData.SortMethodData);
        }
        if (!string.IsNullOrEmpty(CardData.MarkId) && AssetManager.Instance != null)
        {
            m_mark = AssetManager.Instance.CardMarks.GetById(CardData.MarkId);
        }
    }

    /// <summary>
    /// Virtual so subclasses with their own data type can build the matching CardData subtype.
    /// </summary>
    public virtual Fentera.Data.CardData CloneCardData(Fentera.Data.CardData a_data)
    {
        return new Fentera.Data.CardData(a_data);
    }

    /// <summary>
    /// Returns the first clip whose id matches, or null when none does.
    /// </summary>
    public VoiceClip GetBespokeVoiceClip(string a_id)
    {
        foreach (BespokeVoiceClip bespokeVO in m_bespokeVoiceClips)
        {
            if (bespokeVO.Id == a_id)
            {
                return bespokeVO.Clip;
            }
        }
        return null;
    }

    /// <summary>
    /// Null without an appearance. The instance id's hash picks the material, so the same instance
    /// id gets the same material each call.
    /// </summary>
    public Material GetDefaultMaterial()
    {
        if (Appearance == null)
            return null;
        return Appearance.GetMaterial(CardData.InstanceId.GetHashCode());
    }

    [System.Serializable]
    public class BespokeVoiceClip
    {
        public string Id;
        public VoiceClip Clip;
    }

    /// <summary>
    /// Each listener is initialised, subscribed and given CanTriggerEvents as an extra condition,
    /// so subclasses can veto triggers; UnsubscribeEventListeners reverses the last two steps.
    /// </summary>
    public void SubscribeEventListeners()
    {
        foreach (Fentera.EventListener eventListener in m_eventListeners)
        {
            eventListener.Init();
            Fentera.EventManager.Instance.Subscribe(eventListener);
            eventListener.ExternalConditions.Add(CanTriggerEvents);
        }
    }

    public void UnsubscribeEventListeners()
    {
        foreach (Fentera.EventListener eventListener in m_eventListeners)
        {
            Fentera.EventManager.Unsubscribe(eventListener);
            eventListener.ExternalConditions.Remove(CanTriggerEvents);
        }
    }

    /// <summary>
    /// Base cards never block their listeners.
    /// </summary>
    protected virtual bool CanTriggerEvents(Fentera.EventListener a_listener)
    {
        return true;
    }

    public void OnSee()
    {
        if (OnSeen != null)
            OnSeen(this);
    }

    /// <summary>
    /// Breadth-first walk from the card's task holders and proxies through every task that is
    /// itself a holder or proxy. The set stops tasks reached twice or in cycles from being expanded
    /// again. Null entries are skipped from the result, and the output keeps first-seen order.
    /// </summary>
    public List<TaskSystem> GetAllTasks()
    {
        List<TaskSystem> unprocessedTasks = new List<TaskSystem>();

        IEnumerable<ITaskHolder> taskHolders = this.EnumerateTaskHolders();
        foreach (ITaskHolder taskHolder in taskHolders)
        {
            unprocessedTasks.AddRange(taskHolder.Tasks);
        }

        IEnumerable<ITaskHolderProxy> taskHolderProxies = this.EnumerateTaskHolderProxies();
        foreach (ITaskHolderProxy taskHolderProxy in taskHolderProxies)
        {
            foreach (ITaskHolder taskHolder in taskHolderProxy.GetTaskHolders())
            {
                unprocessedTasks.AddRange(taskHolder.Tasks);
            }
        }

        List<TaskSystem> processedTasks = new List<TaskSystem>();
        HashSet<TaskSystem> existingTasks = new HashSet<TaskSystem>();
        while (unprocessedTasks.Count != 0)
        {
            TaskSystem unprocessedTask = unprocessedTasks[0];
            if (!existingTasks.Contains(unprocessedTask))
            {
                existingTasks.Add(unprocessedTask);
                ITaskHolder taskHolder = unprocessedTask as ITaskHolder;
                if (taskHolder != null)
                {
                    unprocessedTasks.AddRange(taskHolder.Tasks);
                }

                ITaskHolderProxy taskHolderProxy = unprocessedTask as ITaskHolderProxy;
                if (taskHolderProxy != null)
                {
                    foreach (ITaskHolder innerTaskHolder in taskHolderProxy.GetTaskHolders())
                    {
                        unprocessedTasks.AddRange(innerTaskHolder.Tasks);
                    }
                }

                if (unprocessedTask != null)
                {
                    processedTasks.Add(unprocessedTask);
                }
            }

            unprocessedTasks.RemoveAt(0);
        }

        return processedTasks;        
    }

    /// <summary>
    /// Yields non-null event listeners and, when the card is an IMetaModifierOwner, its non-null
    /// meta modifiers.
    /// </summary>
    protected virtual IEnumerable<ITaskHolder> EnumerateTaskHolders()
    {
        for (int i = 0; i < m_eventListeners.Count; ++i)
        {
            Fentera.EventListener eventListener = m_eventListeners[i];
            if (eventListener != null)
            {
                yield return eventListener;
            }
        }

        IMetaModifierOwner metaModifierOwner = this as IMetaModifierOwner;
        if (metaModifierOwner != null)
        {
            List<MetaModifier> metaModifiers = metaModifierOwner.MetaModifiers;
            for (int i = 0; i < metaModifiers.Count; ++i)
            {
                MetaModifier metaModifier = metaModifiers[i];
                if (metaModifier != null)
                {
                    yield return metaModifier;
                }
            }
        }
    }

    /// <summary>
    /// No proxies by default; subclasses override to add nested task holders.
    /// </summary>
    protected virtual IEnumerable<ITaskHolderProxy> EnumerateTaskHolderProxies()
    {
        yield break;
    }

    public IEnumerable<Card> GetAllCards()
    {
        List<TaskSystem> cardTasks = this.GetAllTasks();
        return GetAllCards(cardTasks);
    }

    /// <summary>
    /// Collects cards from the card's holders, proxies and each task that is a holder or proxy,
    /// then removes duplicates. Distinct is lazy, so the result is computed when enumerated.
    /// </summary>
    public IEnumerable<Card> GetAllCards(List<TaskSystem> a_cardTasks)
    {
        List<Card> cards = new List<Card>();

        IEnumerable<ICardHolder> cardHolders = this.EnumerateCardHolders();
        foreach (ICardHolder cardHolder in cardHolders)
        {
            cards.AddRange(cardHolder.GetCards());
        }

        IEnumerable<ICardHolderProxy> cardHolderProxies = this.EnumerateCardHolderProxies();
        foreach (ICardHolderProxy cardHolderProxy in cardHolderProxies)
        {
            foreach (ICardHolder cardHolder in cardHolderProxy.GetCardHolders())
            {
                cards.AddRange(cardHolder.GetCards());
            }
        }

        for (int i = 0; i < a_cardTasks.Count; i++)
        {
            TaskSystem task = a_cardTasks[i];
            ICardHolder taskCardHolder = task as ICardHolder;
            if (taskCardHolder != null)
            {
                cards.AddRange(taskCardHolder.GetCards());
            }

            ICardHolderProxy taskCardHolderProxy = task as ICardHolderProxy;
            if (taskCardHolderProxy != null)
            {
                IEnumerable<ICardHolder> taskCardHolders = taskCardHolderProxy.GetCardHolders();
                foreach (ICardHolder innerCardHolder in taskCardHolders)
                {
                    cards.AddRange(innerCardHolder.GetCards());
                }
            }
        }

        return cards.Distinct();
    }

    /// <summary>
    /// The card itself is a holder, contributing its alias via GetCards, followed by the blackboard
    /// when present.
    /// </summary>
    protected virtual IEnumerable<ICardHolder> EnumerateCardHolders()
    {
        yield return this;

        if (m_blackboard != null)
        {
            yield return m_blackboard;
        }
    }

    /// <summary>
    /// The token owner, when set, is the only default proxy.
    /// </summary>
    protected virtual IEnumerable<ICardHolderProxy> EnumerateCardHolderProxies()
    {
        if (m_tokenOwner != null)
        {
            yield return m_tokenOwner;
        }
    }

    public IEnumerable<CardSet> GetAllCardSets()
    {
        List<TaskSystem> cardTasks = this.GetAllTasks();
        return GetAllCardSets(cardTasks);
    }

    /// <summary>
    /// Same collection scheme as GetAllCards, applied to card sets, with duplicates removed lazily.
    /// </summary>
    public IEnumerable<CardSet> GetAllCardSets(List<TaskSystem> a_cardTasks)
    {
        List<CardSet> cardSets = new List<CardSet>();

        IEnumerable<ICardSetHolder> CardSetHolders = this.EnumerateCardSetHolders();
        foreach (ICardSetHolder CardSetHolder in CardSetHolders)
        {
            cardSets.AddRange(CardSetHolder.GetCardSets());
        }

        IEnumerable<ICardSetHolderProxy> CardSetHolderProxies = this.EnumerateCardSetHolderProxies();
        foreach (ICardSetHolderProxy CardSetHolderProxy in CardSetHolderProxies)
        {
            foreach (ICardSetHolder CardSetHolder in CardSetHolderProxy.GetCardSetHolders())
            {
                cardSets.AddRange(CardSetHolder.GetCardSets());
            }
        }

        for (int i = 0; i < a_cardTasks.Count; i++)
        {
            TaskSystem task = a_cardTasks[i];
            ICardSetHolder taskCardSetHolder = task as ICardSetHolder;
            if (taskCardSetHolder != null)
            {
                cardSets.AddRange(taskCardSetHolder.GetCardSets());
            }

            ICardSetHolderProxy taskCardSetHolderProxy = task as ICardSetHolderProxy;
            if (taskCardSetHolderProxy != null)
            {
                IEnumerable<ICardSetHolder> taskCardSetHolders = taskCardSetHolderProxy.GetCardSetHolders();
                foreach (ICardSetHolder innerCardSetHolder in taskCardSetHolders)
                {
                    cardSets.AddRange(innerCardSetHolder.GetCardSets());
                }
            }
        }

        return cardSets.Distinct();
    }

    /// <summary>
    /// Only the blackboard holds card sets by default.
    /// </summary>
    protected virtual IEnumerable<ICardSetHolder> EnumerateCardSetHolders()
    {
        if (m_blackboard != null)
        {
            yield return m_blackboard;
        }
    }

    protected virtual IEnumerable<ICardSetHolderProxy> EnumerateCardSetHolderProxies()
    {
        yield break;
    }

    public void TriggerDiscard()
    {
        OnDiscard();
    }

    /// <summary>
    /// Clears a rarity override marked to reset on discard by setting it back to -1 and
    /// re-resolving the appearance. The blackboard then returns to defaults, card fields are
    /// rebound and any BlackboardInit is reapplied in that order, so init values land on top of the
    /// reset.
    /// </summary>
    protected virtual void OnDiscard()
    {
        if (this.CardData.ResetOverrideOnDiscard)
        {
            this.CardData.OverrideRarity = -1;
            this.CardData.ResetOverrideOnDiscard = false;
            m_appearance = AppearanceLink.Resolve();
        }

        if (m_blackboard != null)
        {
            m_blackboard.ResetToDefault();
            UpdateBBFields();
            var bbInit = m_blackboard.GetComponent<BlackboardInit>();
            if (bbInit != null)
            {
                bbInit.UpdateBBFields();
                bbInit.Apply();
            }
        }
    }

    /// <summary>
    /// Binds parameter fields on this card to its blackboard, then does the same for each trait and
    /// trait resource.
    /// </summary>
    public void UpdateBBFields()
    {
        NodeCanvas.Framework.BBParameter.SetBBFields(this, m_blackboard, null);
        UpdateTraitBBFields();
    }

    public virtual void UpdateTraitBBFields()
    {
        Card.CardTrait.UpdateBBFields(m_cardTraits, m_blackboard, gameObject);    
    }
    #endregion

    #region Token
    /// <summary>
    /// Returns the token owner's appearance when it is forced or the profile can still receive
    /// tokens, recording this card id as the owner; otherwise records empty and returns null.
    /// </summary>
    public virtual TokenAppearance GetTokenAppearance()
    {
        if (this.TokenOwner != null)
        {
            if (this.TokenOwner.ForceTokenAppearance || global::TokenOwner.CanGiveTokens(this.TokenOwner, ProfileManager.Instance.Profile))
            {
                m_tokenAppearanceOwner = CardData.Id;
                return this.TokenOwner.AppearancePrefab;
            }
        }
        m_tokenAppearanceOwner = string.Empty;
        return null;
    }

    /// <summary>
    /// With shards disabled it returns null without touching the recorded owner. Otherwise a shard
    /// appearance is shown only when the card has a shard type, may give a shard to the profile and
    /// is not the card currently bet.
    /// </summary>
    public virtual TokenAppearance GetShardAppearance()
    {
        if(!ShardManager.DISABLE_SHARDS)
        {
            if (this.ShardType != null && ShardManager.CanGiveShard(this, ProfileManager.Instance.Profile) && ShardManager.Instance.CardBet != this)
            {
                m_tokenAppearanceOwner = CardData.Id;
                return this.ShardType.ShardAppearance;
            }
            m_tokenAppearanceOwner = string.Empty;
        }
        return null;
    }
    #endregion

    #region Stat Mod Source
    public IStatModSource StatModSource
    {
        get { return this; }
    }
    #endregion

    protected void UpdateArtFill(float a_value)
    {
        if(OnUpdateArtFill != null)
        {
            OnUpdateArtFill(a_value);
        }
    }

    /// <summary>
    /// Any override of 0 or more wins over the serialized rarity; -1 means no override.
    /// </summary>
    public CardRarity Rarity
    {
        get
        {
            if (CardData.OverrideRarity >= 0)
            {
                return (CardRarity) CardData.OverrideRarity;
            }
            return m_rarity;
        }
    }

    /// <summary>
    /// Lazily fills the owner by calling GetTokenAppearance when it is empty; if that also leaves
    /// it empty, every read repeats the call.
    /// </summary>
    public string TokenAppearanceOwner
    {
        get
        {
            if (string.IsNullOrEmpty(m_tokenAppearanceOwner))
            {
                GetTokenAppearance();
            }
            return m_tokenAppearanceOwner;
        }
    }

    /// <summary>
    /// Setting a different appearance updates the template's material at once when a template
    /// exists.
    /// </summary>
    public CardAppearance Appearance
    {
        get { return m_appearance; }
        set
        {
            if (m_appearance != value)
            {
                m_appearance = value;
                if (m_cardTemplate != null)
                {
                    m_cardTemplate.CardMaterial = GetDefaultMaterial();
                }
            }
        }
    }

    /// <summary>
    /// True only when the current appearance is the serialized default, compared by asset guid, not
    /// a rarity or externally set one.
    /// </summary>
    public bool IsDefaultAppearance
    {
        get
        {
            return m_appearance != null && m_appearance.AssetGuid == m_appearanceLink.AssetGuid;
        }
    }

    #region Vars
    /// <summary>
    /// Looks the component up on first use; while none is found each read searches again.
    /// </summary>
    public StringLibrary StringLibrary
    {
        get
        {
            if (m_stringLibrary == null)
                m_stringLibrary = GetComponent<LocalStringLibrary>();
            return m_stringLibrary;
        }
    }

    /// <summary>
    /// Newest history entry, or null when empty.
    /// </summary>
    public ContainerHistory LastContainer
    {
        get
        {
            if(m_containerHistory.Count > 0)
            {
                ContainerHistory last = m_containerHistory[m_containerHistory.Count - 1];
                return last;
            }
            return null;
        }
    }

    /// <summary>
    /// Needs a built template; the cast yields null when its collider is not a BoxCollider.
    /// </summary>
    public BoxCollider BoxCollider
    {
        get { return m_cardTemplate.GetComponent<Collider>() as BoxCollider; }
    }
    #endregion

    #region Interfaces

    #region Sell
    /// <summary>
    /// Base cards can be neither bought nor sold.
    /// </summary>
    public bool CanBuy(float a_costMultiplier)
    {
        return false;
    }

    public bool CanSell()
    {
        return false;
    }
    #endregion

    #region Hover
    /// <summary>
    /// Setting null or empty restores the default "select" effect; SelectEffect and CancelEffect
    /// below follow the same rule with "click" and "cancel".
    /// </summary>
    public string HoverEffect
    {
        set
        {
            m_hoverEffect = !string.IsNullOrEmpty(value) ? value : m_defaultSelectEffect;
        }
        get { return m_hoverEffect; }
    }
    #endregion

    #region OnSelect
    public string SelectEffect
    {
        set
        {
            m_selectEffect = !string.IsNullOrEmpty(value) ? value : m_defaultClickEffect;
        }
        get { return m_selectEffect; }
    }
    #endregion

    #region OnCancel
    public string CancelEffect
    {
        set
        {
            m_cancelEffect = !string.IsNullOrEmpty(value) ? value : m_defaultCancelEffect;
        }
        get { return m_cancelEffect; }
    }
    #endregion
    #endregion

    #region StingLibaryOwner
    /// <summary>
    /// Yields the six fixed clips even when unassigned, then each bespoke clip when the array
    /// exists.
    /// </summary>
    public virtual IEnumerable<IVoiceClip> VoiceClips
    {
        get
        {
            yield return m_activationVoiceClip;
            yield return m_zoomVoiceClip;
            yield return m_addToDeckVoiceClip;
            yield return m_tokenWinVoiceClip;
            yield return m_tokenLoseVoiceClip;
            yield return m_tokenActivateVoiceClip;

            if (m_bespokeVoiceClips != null)
                foreach (var bespokeVoiceClip in m_bespokeVoiceClips)
                {
                    yield return bespokeVoiceClip.Clip;
                }
        }
    }
    #endregion

    #region ILanguageObserver
    /// <summary>
    /// The language argument is ignored; the title is simply re-resolved.
    /// </summary>
    public void OnLanguageChanged(string a_language)
    {
        m_cachedTitle = GetCacheTitle();
    }
    #endregion

    [System.Serializable]
    public class RarityAppearanceLink
    {
        public CardRarity rarity;
        public CardAppearanceLink link;
    }

    /// <summary>
    /// Picks the first rarity entry matching the current Rarity with a non-null link, else the
    /// default link. Example: with entries for Platinum and Brimstone and an override to Platinum,
    /// the Platinum link wins; a Common card falls back to m_appearanceLink.
    /// </summary>
    protected virtual CardAppearanceLink AppearanceLink
    {
        get
        {
            for(int i = 0; i < m_rarityAppearanceLink.Length; i++)
            {
                if(m_rarityAppearanceLink[i].rarity == Rarity && m_rarityAppearanceLink[i].link != null)
                {
                    return m_rarityAppearanceLink[i].link;
                }
            }
            return m_appearanceLink;
        }
    }

    //DealData
    public class DealData
    {
        public Card Card;
        public CardContainer ToContainer;
        /// <summary>
        /// -1 means append; Deal(DealData) replaces it with the target's card count.
        /// </summary>
        public int Index = -1;
        /// <summary>
        /// Half a second unless set; a skipping transition forces zero inside Deal.
        /// </summary>
        public float Duration = DefaultDealDuration;
        public FlightPath FlightPath;
        public bool Arrange = true;
        public System.Action<Card, CardContainer> Callback;
        public ITransition Transition;
        public string ContainerArriveEffect;
        public string ContainerLeaveEffect;
    }


    //ActivateSequenceable section
    public class ActivateSequenceable : ISequencable
    {
        /// <summary>
        /// Wraps Card.Activate as a sequence step: Begin stores the step's callback, starts
        /// activation, and the stored callback runs when activation completes, ignoring the card
        /// passed back.
        /// </summary>
        private Card m_card;
        private ICardProcessorOwner m_owner;
        public ActivateSequenceable(Card a_card, ICardProcessorOwner a_owner)
        {
            m_card = a_card;
            m_owner = a_owner;
        }

        private System.Action m_callback;
        public void Begin(System.Action a_callback)
        {
            m_callback = a_callback;
            Card.Activate(m_card, m_owner, OnActivateComplete);
        }

        private void OnActivateComplete(Card a_card)
        {
            m_callback();
        }
    }







    // Card Keywords
    public virtual IEnumerable<Keyword> Keywords
    {
        // Yields the card's own keywords, then each trait's keywords, then each event listener's
        // keywords, in that order and without removing duplicates.
        get
        {
            for (int i = 0; i < m_keywords.Count; i++)
            {
                yield return m_keywords[i];
            }

            foreach(CardTrait cardTrait in CardTraits)
            {
                foreach(Keyword keyword in cardTrait.Trait.Keywords)
                {
                    yield return keyword;
                }
            }

            for(int i = 0; i < m_eventListeners.Count; i++)
            {
                Fentera.EventListener listener = m_eventListeners[i];
                foreach(Keyword keyword in listener.Keywords)
                {
                    yield return keyword;
                }
            }
        }
    }

    /// <summary>
    /// Serialized pairing of a trait link with an optional resource, both of which can bind
    /// blackboard fields.
    /// </summary>
    [System.Serializable]
    public class CardTrait
    {
        public TraitLink TraitLink;
        public TraitResource Resource;

        Trait m_trait;
        public Trait Trait
        {
            get
            {
                // Resolves the link on first use and caches it; if Resolve returns null the next
                // read resolves again.
                if(object.ReferenceEquals(m_trait, null))
                {
                    m_trait = TraitLink.Resolve();
                }
                return m_trait;
            }
        }

        public static void UpdateBBFields(IEnumerable<CardTrait> a_cardTraits, NodeCanvas.Framework.IBlackboard a_bb, GameObject a_context)
        {
            foreach (CardTrait cardTrait in a_cardTraits)
            {
                UpdateBBFields(cardTrait, a_bb, a_context);
            }
        }

        /// <summary>
        /// A null entry or unresolved trait logs an error naming the context object and skips
        /// binding; otherwise the trait and then its resource, if set, bind their fields.
        /// </summary>
        public static void UpdateBBFields(CardTrait a_cardTrait, NodeCanvas.Framework.IBlackboard a_bb, GameObject a_context)
        {
            if (a_cardTrait == null || a_cardTrait.Trait == null)
            {
                Debug.LogError(DebugUtils.GetGameObjectPathAndName(a_context, a_context) + " has a null trait");
                return;
            }
            a_cardTrait.Trait.UpdateBBFields(a_bb, null);
            if (a_cardTrait.Resource != null) a_cardTrait.Resource.UpdateBBFields(a_bb, null);
        }
    }

    /// <summary>
    /// Called by Unity after deserialization; a non-empty JSON title replaces the serialized
    /// VariableString.
    /// </summary>
    public virtual void OnAfterDeserialize()
    {
        if (!string.IsNullOrEmpty(m_serializedTitle))
        {
            m_titleVariableString = JSONSerializer.Deserialize<VariableString>(m_serializedTitle);
        }
    }

    public virtual void OnBeforeSerialize() { }

    /// <summary>
    /// Empty while CardData is null, otherwise the card's data id.
    /// </summary>
    public string AssetId
    {
        get { return CardData == null ? string.Empty : CardData.Id; }
    }

    public string AssetGuid
    {
        get { return m_assetGuid; }
    }

    //Interface for Card Holders
    public IEnumerable<Card> GetCards()
    {
        // The card holds at most one card, its alias; no alias yields nothing.
        if (!Alias.IsNull)
            yield return Alias.Resolve();
    }
}
