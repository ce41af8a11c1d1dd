/*
 * Runs a character customisation screen in which each enabled trait is a stack of cards.
 * InitFromSettings fixes which slots take part, builds a shuffled pool of card copies per trait
 * from the screen's card set plus the player's own cards, and starts the model display; once the
 * display reports it is ready, the character is drawn with a forced update. StartCustomisation
 * registers the enabled slots for selection and enters the first state of the state machine, which
 * is given this object in Awake. m_currentValues holds what the model shows and m_targetValues
 * holds what it should show; UpdateCharacter applies the target to the model and then copies it
 * into the current values. TransitionSceneOut and DestroyCards deal away, then destroy, every card
 * in the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UICustomisation : MonoBehaviour, ICardSetHolder 
{
    /// <summary>
    /// Given this object in Awake; SetActiveState only forwards to it.
    /// </summary>
    [SerializeField]
    private UICustomisationStateMachine m_stateMachine = null;
    [SerializeField]
    private UISelectableGroup m_selectableGroup = null;

    [SerializeField]
    private CardSet m_customisationCardSet = null;
    [SerializeField]
    private Armour m_defaultArmour = null;

    [SerializeField]
    private UICustomisationSlot m_genderSlot = null;
    [SerializeField]
    private UICustomisationSlot m_originSlot = null;
    [SerializeField]
    private UICustomisationSlot m_styleSlot = null;
    [SerializeField]
    private UICustomisationSlot m_sigilSlot = null;
    [SerializeField]
    private UICustomisationSlot m_colourSlot = null;
    [SerializeField]
    private UIGrid m_slotGrid = null;

    [SerializeField]
    private CarouselBrowser m_carouselBrowser = null;
    [SerializeField]
    private CardContainer m_cardStartContainer = null;
    [SerializeField]
    private DealSequenceCardContainerController m_cardEndContainer = null;
    private UICustomisationSlot m_activeSlot;

    private CustomisedModelDisplay m_customModelDisplay = null;

    /// <summary>
    /// Values the model is currently showing; FindTopCard and the style filter read these, so they
    /// must be updated before stacks are reordered.
    /// </summary>
    private CustomisationValues m_currentValues = new CustomisationValues();

    /// <summary>
    /// Values the model should show. They are exposed through TargetValues and pushed to the model
    /// by UpdateCharacter.
    /// </summary>
    private CustomisationValues m_targetValues = new CustomisationValues();

    /// <summary>
    /// Which traits take part. It stays all false until InitFromSettings runs, so Slots yields
    /// nothing before then.
    /// </summary>
    private CustomisationSettings m_customisationSettings;

    private PlayerGender m_prevGender;
    private PlayerEthnicity m_prevEthnicity;

    /// <summary>
    /// Count of enabled slots, set in InitialiseSlots; 4 with DEFAULT_SETTINGS.
    /// </summary>
    private int m_numSlots;

    /// <summary>
    /// Created card copies grouped by trait. A key exists only for traits that received at least
    /// one card, so indexing a missing trait throws KeyNotFoundException.
    /// </summary>
    private Dictionary<CustomisationCard.CustomisationType, List<Card>> m_cardPool;

    /// <summary>
    /// Seconds waited before each step of the reveal coroutines.
    /// </summary>
    [Header("Reveal Sequence")]
    [SerializeField]
    private float m_hoodAnimationDelay = 1f;
    [SerializeField]
    private float m_hoodLightsUpDelay = 1f;
    [SerializeField]
    private float m_hoodRemoveDelay = 1f;

    public delegate void 	CustomisationDelegate();

    public CustomisationDelegate OnCustomisationComplete;

    public UICustomisationSlot ActiveSlot
    {
        get { return m_activeSlot; }
        set { m_activeSlot = value; }
    }

    public UISelectableGroup SelectableGroup
    {
        get { return m_selectableGroup; }
    }

    public UICustomisationSlot GenderSlot
    {
        get { return m_genderSlot; }
    }

    public UICustomisationSlot OriginSlot
    {
        get { return m_originSlot; }
    }

    public UICustomisationSlot StyleSlot
    {
        get { return m_styleSlot; }
    }

    public UICustomisationSlot SigilSlot
    {
        get { return m_sigilSlot; }
    }

    public UICustomisationSlot ColourSlot
    {
        get { return m_colourSlot; }
    }

    public CustomisationValues CurrentValues
    {
        get { return m_currentValues; }
    }

    public CustomisationValues TargetValues
    {
        get { return m_targetValues; }
    }

    public CardSet CardSet
    {
        get { return m_customisationCardSet; }
    }

    public CustomisedModelDisplay Model
    {
        get { return m_customModelDisplay; }
    }

    public int NumSlots
    {
        get { return m_numSlots; }
    }

    /// <summary>
    /// Yields the enabled slots in the fixed order gender, origin, style, sigil, colour. The
    /// settings are re-read on each enumeration, so DEFAULT_SETTINGS yields four slots with sigil
    /// left out.
    /// </summary>
    public IEnumerable<UICustomisationSlot> Slots
    {
        get
        {
            if (m_customisationSettings.Gender)
                yield return m_genderSlot;

            if (m_customisationSettings.Origin)
                yield return m_originSlot;

            if (m_customisationSettings.Style)
                yield return m_styleSlot;

            if (m_customisationSettings.Sigil)
                yield return m_sigilSlot;

            if (m_customisationSettings.Colour)
                yield return m_colourSlot;
        }
    }

    /// <summary>
    /// Hides the character lights before the state machine is set up, so the model stays dark until
    /// a reveal shows it.
    /// </summary>
    private void Awake()
    {
        ShowCharacter(false);
        m_stateMachine.Init(this);
    }

    /// <summary>
    /// Profile key under which GenerateCards stores how many customisation cards the player owns.
    /// </summary>
    public static string NUM_CUSTOMISATION_CARDS = "NUM_CUSTOMISATION_CARDS";

    public struct CustomisationSettings
    {
        public bool Gender;
        public bool Origin;
        public bool Style;
        public bool Sigil;
        public bool Colour;
    }

    /// <summary>
    /// Every trait is enabled except sigil.
    /// </summary>
    public static CustomisationSettings DEFAULT_SETTINGS = new CustomisationSettings{ Gender=true, Origin=true, Style=true, Sigil=false, Colour=true };

    public void Init()
    {
        InitFromSettings(DEFAULT_SETTINGS);
    }

    /// <summary>
    /// The settings must be stored before GenerateCards, because InitialiseSlots and ShouldAddCard
    /// read them. The handler is added after Init and removes itself once it fires.
    /// </summary>
    public void InitFromSettings(CustomisationSettings a_settings)
    {
        m_customisationSettings = a_settings;
        GenerateCards();

        m_customModelDisplay = CustomisationManager.Instance.CustomModelDisplay;
        m_customModelDisplay.Init();
        m_customModelDisplay.OnInitialised += OnCustomisationModelsInitialised;
    }

    /// <summary>
    /// A forced update is needed because GenerateCards fills current and target values from the
    /// same source, so without the force UpdateCharacter would see no difference and skip the
    /// model.
    /// </summary>
    private void OnCustomisationModelsInitialised()
    {
        m_customModelDisplay.OnInitialised -= OnCustomisationModelsInitialised;
        UpdateCharacter(true);
    }

    /// <summary>
    /// The selectables are added in Slots order, and the fallthrough selectable is added last.
    /// </summary>
    private void InitSelectionGroups()
    {
        foreach (var slot in Slots)
        {
            SelectableGroup.Add(slot.Selectable);
        }

        SelectableGroup.Add(SelectableGroup.FallthroughSelectable);
    }
    
    public void StartCustomisation()
    {
        InitSelectionGroups();
        SetActiveState<UICustomisationState_In>();
    }

    public void SetActiveState<T>() where T : UICustomisationState
    {
        m_stateMachine.SetActiveState<T>();
    }

    /// <summary>
    /// The customisation is saved before any listener hears that it is complete.
    /// </summary>
    public void TriggerCustomisationComplete()
    {
        m_customModelDisplay.SaveCustomisation();

        if (OnCustomisationComplete != null)
            OnCustomisationComplete();
    }

    /// <summary>
    /// Builds the static CUSTOMISATION_ORDER from the enabled slots' CardType values in slot order;
    /// with the defaults that is the gender, origin, style and colour slots' types. The grid is
    /// then repositioned so the remaining active slots are laid out again after the others are
    /// disabled.
    /// </summary>
    private void InitialiseSlots()
    {
        List<CustomisationCard.CustomisationType> types = new List<CustomisationCard.CustomisationType>();

        SetupSlot(GenderSlot, m_customisationSettings.Gender, ref types);
        SetupSlot(OriginSlot, m_customisationSettings.Origin, ref types);
        SetupSlot(StyleSlot, m_customisationSettings.Style, ref types);
        SetupSlot(SigilSlot, m_customisationSettings.Sigil, ref types);
        SetupSlot(ColourSlot, m_customisationSettings.Colour, ref types);

        UICustomisationState_ChooseCarousel.CUSTOMISATION_ORDER = types.ToArray();

        m_numSlots = UICustomisationState_ChooseCarousel.CUSTOMISATION_ORDER.Length;

        m_slotGrid.repositionNow = true;
        m_slotGrid.Reposition();
    }

    /// <summary>
    /// A disabled slot also loses its collider and is deactivated, so it can neither be clicked nor
    /// shown.
    /// </summary>
    private void SetupSlot(UICustomisationSlot a_slot, bool a_add, ref List<CustomisationCard.CustomisationType> a_typeList)
    {
        if (a_add)
        {
            a_typeList.Add(a_slot.CardType);
        }

        a_slot.Selectable.GetComponent<BoxCollider>().enabled = a_add;
        a_slot.gameObject.SetActive(a_add);
    }

    /// <summary>
    /// Must run after the settings are stored. Each usable card in the combined set and player list
    /// is copied into the start container and put on this object's layer. Entries that are not
    /// CustomisationCards, or whose trait is disabled, are skipped. The shuffle means each trait's
    /// pool comes out in random order.
    /// </summary>
    private void GenerateCards()
    {
        InitialiseSlots();

        m_currentValues = new CustomisationValues();
        m_currentValues.SetToCurrentValues();

        m_targetValues = new CustomisationValues();
        m_targetValues.SetToCurrentValues();

        m_cardPool = new Dictionary<CustomisationCard.CustomisationType, List<Card>>();

        List<Card> cards = CardSet.Cards.ToList();
        List<Card> playerCards = Player.Instance.CustomisationCardSet.Cards;
        cards.AddRange(playerCards);

        var keyData = ProfileManager.Instance.Profile.KeyData;
        keyData.SetInt(NUM_CUSTOMISATION_CARDS, playerCards.Count);

        cards.Shuffle();

        var size = cards.Count;

        for (int i = 0; i < size; i++)
        {
            CustomisationCard card = cards[i] as CustomisationCard;

            if (card != null && ShouldAddCard(card))
            {
                var newCard = Card.Create(card, m_cardStartContainer, true, card.CardData) as CustomisationCard;
                ObjectUtils.SetLayerRecursively(newCard.gameObject, gameObject.layer);

                // A style card starts out showing the player's current hair colour.
                if (card.Type == CustomisationCard.CustomisationType.Style) { newCard.DisplayColourIndex = m_currentValues.GetValue(CustomisationCard.CustomisationType.HairColour); }

                List<Card> pool;
                // The list for a trait is created when its first card arrives.
                if (!m_cardPool.TryGetValue(card.Type, out pool))
                {
                    pool = new List<Card>();
                }

                pool.Add(newCard);

                m_cardPool[card.Type] = pool;
            }
        }
    }

    /// <summary>
    /// Builds the colour variants of a style card as extra cards. It returns null for non-style
    /// cards and for styles without colour. The style set comes from the player's own gender set
    /// when the genders match; otherwise the other gender's set is loaded. It makes NumHairColours
    /// - 1 cards whose colour indices follow the card's own, so with 4 colours and index 1 it
    /// assigns 2, 3 and 4.
    /// </summary>
    public List<Card> GetSubCards(CustomisationCard a_card)
    {
        if (a_card.Type == CustomisationCard.CustomisationType.Style)
        {
            PlayerStyleSet styleSet = null;
            if(Player.Instance.Customisation.Gender == a_card.Gender)
            {
                styleSet = Player.Instance.Customisation.GenderSet.LoadStyleSet(a_card.GenderStyleIndex);
            }
            else
            {
                PlayerGenderSet genderSet = Player.Instance.Customisation.LoadGenderSet(a_card.Gender);
                styleSet = genderSet.LoadStyleSet(a_card.GenderStyleIndex);
            }

            if (styleSet.m_hasColour)
            {
                List<Card> result = new List<Card>();
                int iterator = a_card.DisplayColourIndex;
                for(int i = 0; i < Player.Instance.Customisation.NumHairColours - 1; i++)
                {
                    iterator++;
                    var newCard = Card.Create(a_card.CardData, m_cardStartContainer, true) as CustomisationCard;
                    ObjectUtils.SetLayerRecursively(newCard.gameObject, gameObject.layer);
                    newCard.DisplayColourIndex = iterator;
                    // Reading the index back lets the next step continue from whatever value the
                    // card actually stored.
                    iterator = newCard.DisplayColourIndex;

                    newCard.name = newCard.name + "_" + newCard.DisplayColourIndex;

                    result.Add(newCard);
                }

                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Replaces the pool list with a copy of the slot container's cards, so later deals and cleanup
    /// follow the slot's current order and membership.
    /// </summary>
    public void RefreshFromSlot(CustomisationCard.CustomisationType a_cardType)
    {
        m_cardPool[a_cardType] = new List<Card>(GetSlot(a_cardType).Container.Cards);
    }

    /// <summary>
    /// Each enabled slot gets its pool cards, with the Duration value growing by 0.5 per slot: 1,
    /// 1.5, 2 and 2.5 with the defaults. Style cards are filtered by the current gender only when
    /// the gender slot is disabled.
    /// </summary>
    public void DealCardsToStacks()
    {
        var delay = 1f;

        foreach (var slot in Slots)
        {
            var cards = GetCards(slot.CardType, !m_customisationSettings.Gender);
            var dealData = new CardBatchDeal.Data { Cards = cards, ToContainer = slot.Container, Duration = delay };
            Card.Deal(dealData);

            delay += 0.5f;
        }
    }

    /// <summary>
    /// Sends every pooled card to the end container unarranged, dealt back to front.
    /// </summary>
    public void TransitionSceneOut()
    {
        foreach (var kvp in m_cardPool)
        {
            var cards = kvp.Value;
            var dealData = new CardBatchDeal.Data { Cards = cards, ToContainer = m_cardEndContainer.Container, Arrange = false, Direction = CardBatchDeal.Direction.BackToFront };
            Card.Deal(dealData);
        }
    }

    /// <summary>
    /// Pooled cards go first, then whatever is left in the start container, then the carousel's sub
    /// cards.
    /// </summary>
    public void DestroyCards()
    {
        foreach (var kvp in m_cardPool)
        {
            var cards = kvp.Value;
            CleanCards(cards);
        }

        // Copied because CleanCards removes each card from its container while walking the list by
        // index.
        CleanCards(new List<Card>(m_cardStartContainer.Cards));

        m_carouselBrowser.DiscardSubCards();
    }

    private void CleanCards(List<Card> a_cards)
    {
        for (int i = 0; i < a_cards.Count; i++)
        {
            Card card = a_cards[i];

            //kill the Tween before then clear the cache
            card.MotionController.Cancel();
            UIRect[] panelList = card.gameObject.GetComponentsInChildren<UIRect>(true);

            foreach (UIRect t in panelList)
            {
                t.ClearAnchorCache();
            }

            // The card is removed with no delay before it is destroyed, so the container keeps no
            // reference to it.
            a_cards[i].Container.RemoveCard(a_cards[i], 0.0f);
            ObjectUtils.Destroy(a_cards[i].gameObject);
        }
    }

    /// <summary>
    /// Waits for the start container to finish its transitions, then waits for each enabled slot in
    /// turn.
    /// </summary>
    public IEnumerator WaitForCards()
    {
        yield return StartCoroutine(m_cardStartContainer.WaitForCardTransitions());

        foreach (UICustomisationSlot slot in Slots)
        {
            yield return StartCoroutine(slot.Container.WaitForCardTransitions());
        }
    }


    /// <summary>
    /// Runs three waits back to back, about 3 seconds with the default delays. The lights come on
    /// between the hood animation and removing the hood. CurrentModel must already exist, so this
    /// has to run after the model display is initialised.
    /// </summary>
    public IEnumerator DoFoolIntroduction()
    {
        yield return new WaitForSeconds(m_hoodAnimationDelay);
        m_customModelDisplay.CurrentModel.PlayAnimation(CustomisationModel.Anim_CustomizationHood);

        yield return new WaitForSeconds(m_hoodLightsUpDelay);
        ShowCharacter(true);
        
        yield return new WaitForSeconds(m_hoodRemoveDelay);
        m_customModelDisplay.CurrentModel.HideHood();
    }

    /// <summary>
    /// Only plays the turn animation after the first delay; the lights are left as they are.
    /// </summary>
    public IEnumerator DoDefaultIntroduction()
    {
        yield return new WaitForSeconds(m_hoodAnimationDelay);
        m_customModelDisplay.CurrentModel.PlayAnimation(CustomisationModel.Anim_CustomisationTurn);
    }

    /// <summary>
    /// Any trait not listed, such as HairColour, is never pooled.
    /// </summary>
    private bool ShouldAddCard(CustomisationCard a_card)
    {
        switch(a_card.Type)
        {
            case CustomisationCard.CustomisationType.Gender:
                return m_customisationSettings.Gender;
            case CustomisationCard.CustomisationType.Origin:
                return m_customisationSettings.Origin;
            case CustomisationCard.CustomisationType.Style:
                return m_customisationSettings.Style;
            case CustomisationCard.CustomisationType.Sigil:
                return m_customisationSettings.Sigil;
            case CustomisationCard.CustomisationType.Colour:
                return m_customisationSettings.Colour;
        }

        return false;
    }

    /// <summary>
    /// A filtered style request gets a new list sorted by style index. Any other request gets the
    /// pool's own list, so moving its top card also reorders the pool. Example: if the current
    /// gender is the second card, the list [A, B, C] becomes [B, A, C].
    /// </summary>
    public List<Card> GetCards(CustomisationCard.CustomisationType a_type, bool a_filtered = true)
    {
        List<Card> result;

        if(a_type == CustomisationCard.CustomisationType.Style && a_filtered == true)
        {
            result = GetStyleCards((PlayerGender)m_currentValues.GetValue(CustomisationCard.CustomisationType.Gender), (PlayerEthnicity)m_currentValues.GetValue(CustomisationCard.CustomisationType.Origin));

        }
        else
        {
            result = m_cardPool[a_type];
        }

        Card topCard = FindTopCard(a_type, result);

        if (topCard != null)
        {
            result.Remove(topCard);
            result.Insert(0, topCard);
        }

        return result;
    }

    /// <summary>
    /// Matches the card for the trait's current value; for style, both the gender and the style
    /// index must match. It returns null when no card matches or when the trait is not listed.
    /// </summary>
    public Card FindTopCard(CustomisationCard.CustomisationType a_type, List<Card> a_cards)
    {
        var value = m_currentValues.GetValue(a_type);

        switch(a_type)
        {
            case CustomisationCard.CustomisationType.Gender:
                return a_cards.Find(c => (int)(c as CustomisationCard).Gender == value);

            case CustomisationCard.CustomisationType.Origin:
                return a_cards.Find(c => (int)(c as CustomisationCard).Ethnicity == value);
            case CustomisationCard.CustomisationType.Style:
                return a_cards.Find(c => ((int)(c as CustomisationCard).Gender == m_currentValues.GetValue(CustomisationCard.CustomisationType.Gender)) && ((c as CustomisationCard).GenderStyleIndex == value));
        
            case CustomisationCard.CustomisationType.Sigil:
            case CustomisationCard.CustomisationType.Colour:
                return a_cards.Find(c => (c as CustomisationCard).CustomisationIndex == value);
        }

        return null;
    }

    /// <summary>
    /// Re-acquiring the card at index 0 puts it on top, and the zero durations reposition the stack
    /// at once. A null card or container is ignored.
    /// </summary>
    public void SendCardToFront(Card a_card, CardContainer a_container)
    {
        if (a_card != null && a_container != null)
        {
            a_container.ReleaseCard(a_card);
            a_container.AcquireCard(a_card, 0);
            a_container.RepositionCards(0f, 0f);
        }
    }

    /// <summary>
    /// Throws for traits that have no slot, such as HairColour.
    /// </summary>
    public UICustomisationSlot GetSlot(CustomisationCard.CustomisationType a_type)
    {
        UICustomisationSlot result = null;

        switch (a_type)
        {
            case CustomisationCard.CustomisationType.Gender:
                result = m_genderSlot;
                break;
            case CustomisationCard.CustomisationType.Origin:
                result = m_originSlot;
                break;
            case CustomisationCard.CustomisationType.Style:
                result = m_styleSlot;
                break;
            case CustomisationCard.CustomisationType.Sigil:
                result = m_sigilSlot;
                break;
            case CustomisationCard.CustomisationType.Colour:
                result = m_colourSlot;
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        return result;
    }

    /// <summary>
    /// Yields the card set only if one is assigned, and otherwise yields nothing.
    /// </summary>
    public IEnumerable<CardSet> GetCardSets()
    {
        if (m_customisationCardSet != null)
            yield return m_customisationCardSet;
    }

    /// <summary>
    /// Keeps style cards of the given gender whose style index lies in [0, len), where len is the
    /// number of style sets in the current model's gender set. With 3 sets, indices 0 to 2 are kept
    /// and -1 or 3 are dropped. The result is sorted by index.
    /// </summary>
    public List<Card> GetStyleCards(PlayerGender a_gender, PlayerEthnicity a_ethnicity)
    {
        List<Card> styleCards = m_cardPool[CustomisationCard.CustomisationType.Style];

        var genderStyles = m_customModelDisplay.CurrentModel.CurrentGenderSet.StyleSets;
        var len = genderStyles == null ? 0 : genderStyles.Length;

        var cards = new List<Card>();

        for (int i = 0; i < styleCards.Count; i++)
        {
            var s = styleCards[i] as CustomisationCard;
            if (s.Gender == a_gender && s.GenderStyleIndex >= 0 && s.GenderStyleIndex < len)
            {
                cards.Add(s);
            }
        }

        cards.Sort((a, b) => (a as CustomisationCard).GenderStyleIndex.CompareTo((b as CustomisationCard).GenderStyleIndex));

        return cards;
    }

    private void SortStyleCards()
    {
        Card topCard = FindTopCard(CustomisationCard.CustomisationType.Style, StyleSlot.Container.Cards);
        SendCardToFront(topCard, StyleSlot.Container);
    }

    /// <summary>
    /// Does nothing unless the target differs or a_forceUpdate is set. On a gender change the
    /// current style is clamped for the new gender, and a changed result is written into the target
    /// before it is applied. The style stack is reordered only after Apply, because FindTopCard
    /// reads the current values.
    /// </summary>
    public void UpdateCharacter(bool a_forceUpdate = false)
    {
        if (!TargetValues.IsEqualTo(m_currentValues) || a_forceUpdate)
        {
            var isNewGender = m_currentValues.GetValue(CustomisationCard.CustomisationType.Gender) != m_targetValues.GetValue(CustomisationCard.CustomisationType.Gender);

            if (isNewGender)
            {
                int currentStyle = m_currentValues.GetValue(CustomisationCard.CustomisationType.Style);
                int newStyle = m_customModelDisplay.ClampStyle(currentStyle, (PlayerGender)m_targetValues.GetValue(CustomisationCard.CustomisationType.Gender));

                if (currentStyle != newStyle) { TargetValues.SetValue(CustomisationCard.CustomisationType.Style, newStyle); }
            }

            m_customModelDisplay.UpdateModels(TargetValues);
            m_currentValues.Apply(TargetValues);

            if (isNewGender) { SortStyleCards(); }
        }
    }

    /// <summary>
    /// Lights are shown with a zero argument and hidden with no argument.
    /// </summary>
    public void ShowCharacter(bool show)
    {
        LightIntensityTween[] lights = CustomisationManager.Instance.CharacterLights;

        foreach (LightIntensityTween light in lights)
        {
            if (show) { light.Show(0f); }
            else { light.Hide(); }
        }
    }
}
