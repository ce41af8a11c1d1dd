/*
 * Holds every card container of the table as an inspector reference and is reached through the
 * static Instance set in Awake. Beyond plain accessors, it answers routing questions for cards.
 * GetDefaultContainer gives the draw deck a card belongs to, GetDiscardDeck gives where a used
 * card goes, with GetStockpileDeck and GetStockpileDiscard behind it, and IsDiscardContainer tells
 * whether a container is one of the discards. It also moves spawner cards out of a container and
 * shows or hides the player's hands and the table decks and spreads, skipping unassigned
 * references rather than failing on them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton holding every card container on the table: the draw decks and their discards,
/// the stockpiles, the player's hands and the encounter and combat spreads.
/// </summary>
public class DeckManager : MonoBehaviour, IGlobalSingleton
{
    /// <summary>
    /// A later Awake replaces this, and when that manager is destroyed Instance becomes null even
    /// if an earlier manager still exists.
    /// </summary>
    private static DeckManager m_instance;

    /// <summary>
    /// Card types without a deck of their own fall back to the starting deck in
    /// GetDefaultContainer.
    /// </summary>
    [Header("Draw Decks")]
    [SerializeField] private CardContainer m_startingDeck;
    [SerializeField] private CardContainer m_encounterDeck;
    [SerializeField] private CardContainer m_monsterDeck;
    /// <summary>
    /// Serves both as the companions' draw deck and as their stockpile in GetStockpileDeck.
    /// </summary>
    [SerializeField] private CardContainer m_companionDeck;
    [SerializeField] private CardContainer m_equipmentDeck;
    [SerializeField] private CardContainer m_gainDeck;
    [SerializeField] private CardContainer m_blessingDeck;
    [SerializeField] private CardContainer m_curseDeck;
    [SerializeField] private CardContainer m_painDeck;
    [SerializeField] private CardContainer m_trialDeck;
    [SerializeField] private CardContainer m_campfireDeck;
    [SerializeField] private CardContainer m_dealerDeck;

    [Header("Discard Decks")]
    [SerializeField] private CardContainer m_encounterDiscardDeck;
    [SerializeField] private CardContainer m_monsterDiscardDeck;
    [SerializeField] private CardContainer m_equipmentDiscardDeck;
    [SerializeField] private CardContainer m_supplyDiscardDeck;
    [SerializeField] private CardContainer m_blessingDiscardDeck;
    [SerializeField] private CardContainer m_curseDiscardDeck;
    [SerializeField] private CardContainer m_painDiscardDeck;
    [SerializeField] private CardContainer m_genericDiscardDeck;
    /// <summary>
    /// The banish deck is among TableDecks but not among DiscardDecks, so IsDiscardContainer
    /// answers false for it.
    /// </summary>
    [SerializeField] private CardContainer m_banishDeck;

    [Header("Stockpiles")]
    [SerializeField] private CardContainer m_encounterStockpile;
    [SerializeField] private CardContainer m_encounterStockpileDiscard;
    [SerializeField] private CardContainer m_equipmentStockpile;
    [SerializeField] private CardContainer m_equipmentStockpileDiscard;

    [Header("Player")]
    [SerializeField] private CardContainer m_inventoryContainer;
    [SerializeField] private CardContainer m_reserveDeck;
    [SerializeField] private CardContainer m_playerChallengeHand;
    [SerializeField] private CardContainer m_playerTrialDeck;
    [SerializeField] private CardContainer m_playerOutOfActionContainer;
    [SerializeField] private StatHand m_statHand;
    [SerializeField] private CompanionHand m_playerCompanionHand;
    /// <summary>
    /// Shown and hidden, with the hand effects, by SetPlayerHandVisible; null entries are skipped.
    /// </summary>
    [SerializeField] private List<CardContainer> m_playerHandContainers = new List<CardContainer>();

    [Header("Table")]
    [SerializeField] private CardContainer m_displayContainer;
    [SerializeField] private CardContainer m_encounterContainer;
    [SerializeField] private CardContainer m_enemyContainer;
    [SerializeField] private CardContainer m_friendlyContainer;
    [SerializeField] private CardContainer m_combatIntroContainer;
    [SerializeField] private CardContainer m_wheelSpinContainer;
    [SerializeField] private CardContainer m_tableChallengeContainer;
    [SerializeField] private CardContainer m_mapShuffleContainer;
    [SerializeField] private CardContainer m_offscreenContainer;
    [SerializeField] private CardContainer m_offscreenHandContainer;
    [SerializeField] private CardSetModifierContainer m_cardSetModifierContainer;
    [SerializeField] private DealSequenceCardContainerController m_dealSequenceController;
    /// <summary>
    /// Shown and hidden together with TableDecks by HideDecksAndSpreads.
    /// </summary>
    [SerializeField] private List<CardContainer> m_spreads = new List<CardContainer>();

    /// <summary>
    /// Effect names handed to TriggerEffect on each hand container when the hand is shown or hidden
    /// without a_instant.
    /// </summary>
    [Header("Effects")]
    [SerializeField] private string m_handShowEffect = "hand_show";
    [SerializeField] private string m_handHideEffect = "hand_hide";

    public static DeckManager Instance { get { return m_instance; } }

    public bool HasInstance { get { return m_instance != null; } }

    public CardContainer StartingDeck { get { return m_startingDeck; } }
    public CardContainer EncounterDeck { get { return m_encounterDeck; } }
    public CardContainer MonsterDeck { get { return m_monsterDeck; } }
    public CardContainer CompanionDeck { get { return m_companionDeck; } }
    public CardContainer EquipmentDeck { get { return m_equipmentDeck; } }
    public CardContainer GainDeck { get { return m_gainDeck; } }
    public CardContainer BlessingDeck { get { return m_blessingDeck; } }
    public CardContainer CurseDeck { get { return m_curseDeck; } }
    public CardContainer PainDeck { get { return m_painDeck; } }
    public CardContainer TrialDeck { get { return m_trialDeck; } }
    public CardContainer CampfireDeck { get { return m_campfireDeck; } }
    public CardContainer DealerDeck { get { return m_dealerDeck; } }

    public CardContainer EncounterDiscardDeck { get { return m_encounterDiscardDeck; } }
    public CardContainer MonsterDiscardDeck { get { return m_monsterDiscardDeck; } }
    public CardContainer EquipmentDiscardDeck { get { return m_equipmentDiscardDeck; } }
    public CardContainer SupplyDiscardDeck { get { return m_supplyDiscardDeck; } }
    public CardContainer BlessingDiscardDeck { get { return m_blessingDiscardDeck; } }
    public CardContainer CurseDiscardDeck { get { return m_curseDiscardDeck; } }
    public CardContainer PainDiscardDeck { get { return m_painDiscardDeck; } }
    public CardContainer GenericDiscardDeck { get { return m_genericDiscardDeck; } }
    public CardContainer BanishDeck { get { return m_banishDeck; } }

    public CardContainer EncounterStockpile { get { return m_encounterStockpile; } }
    public CardContainer EncounterStockpileDiscard { get { return m_encounterStockpileDiscard; } }
    public CardContainer EquipmentStockpile { get { return m_equipmentStockpile; } }
    public CardContainer EquipmentStockpileDiscard { get { return m_equipmentStockpileDiscard; } }

    public CardContainer InventoryContainer { get { return m_inventoryContainer; } }
    public CardContainer ReserveDeck { get { return m_reserveDeck; } }
    public CardContainer PlayerChallengeHand { get { return m_playerChallengeHand; } }
    public CardContainer PlayerTrialDeck { get { return m_playerTrialDeck; } }
    public CardContainer PlayerOutOfActionContainer { get { return m_playerOutOfActionContainer; } }
    public StatHand StatHand { get { return m_statHand; } }
    public CompanionHand PlayerCompanionHand { get { return m_playerCompanionHand; } }

    public CardContainer DisplayContainer { get { return m_displayContainer; } }
    public CardContainer EncounterContainer { get { return m_encounterContainer; } }
    public CardContainer EnemyContainer { get { return m_enemyContainer; } }
    public CardContainer FriendlyContainer { get { return m_friendlyContainer; } }
    public CardContainer CombatIntroContainer { get { return m_combatIntroContainer; } }
    public CardContainer WheelSpinContainer { get { return m_wheelSpinContainer; } }
    public CardContainer TableChallengeContainer { get { return m_tableChallengeContainer; } }
    public CardContainer MapShuffleContainer { get { return m_mapShuffleContainer; } }
    public CardContainer OffscreenContainer { get { return m_offscreenContainer; } }
    public CardContainer OffscreenHandContainer { get { return m_offscreenHandContainer; } }
    public CardSetModifierContainer CardSetModifierContainer { get { return m_cardSetModifierContainer; } }
    public DealSequenceCardContainerController DealSequenceController { get { return m_dealSequenceController; } }

    /// <summary>
    /// The dungeon decks on the table: draw decks, their discards, the banish deck and the
    /// stockpiles. The player's own decks are not among them.
    /// </summary>
    public IEnumerable<CardContainer> TableDecks
    {
        get
        {
            // A fresh array is built on each enumeration, so reassigned fields are seen. The
            // starting, companion, equipment, trial and dealer draw decks and the player's
            // containers are left out.
            CardContainer[] decks =
            {
                m_encounterDeck, m_monsterDeck, m_gainDeck, m_blessingDeck, m_curseDeck, m_painDeck, m_campfireDeck,
                m_encounterDiscardDeck, m_monsterDiscardDeck, m_equipmentDiscardDeck, m_supplyDiscardDeck,
                m_blessingDiscardDeck, m_curseDiscardDeck, m_painDiscardDeck, m_genericDiscardDeck, m_banishDeck,
                m_encounterStockpile, m_encounterStockpileDiscard, m_equipmentStockpile, m_equipmentStockpileDiscard
            };
            for (int i = 0; i < decks.Length; i++)
            {
                // Unassigned decks are skipped, so callers never receive null.
                if (decks[i] != null)
                {
                    yield return decks[i];
                }
            }
        }
    }

    private IEnumerable<CardContainer> DiscardDecks
    {
        get
        {
            // Unlike TableDecks, this yields unassigned fields as null. IsDiscardContainer rejects
            // a null argument first, so those entries never match.
            yield return m_encounterDiscardDeck;
            yield return m_monsterDiscardDeck;
            yield return m_equipmentDiscardDeck;
            yield return m_supplyDiscardDeck;
            yield return m_blessingDiscardDeck;
            yield return m_curseDiscardDeck;
            yield return m_painDiscardDeck;
            yield return m_genericDiscardDeck;
            yield return m_encounterStockpileDiscard;
            yield return m_equipmentStockpileDiscard;
        }
    }

    private void Awake()
    {
        m_instance = this;
    }

    private void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public CardContainer GetDefaultContainer(Card a_card)
    {
        // The encounter card that the running Challenge holds as its campfire belongs to the
        // campfire deck; every other card goes by its type.
        if (a_card.CardType == CardType.Encounter && Challenge.Instance != null && Challenge.Instance.CampfireCard == a_card)
        {
            return m_campfireDeck;
        }
        return GetDefaultContainer(a_card.CardType);
    }

    /// <summary>
    /// The draw deck a card of this type belongs to; types without a deck of their own go to the
    /// starting deck.
    /// </summary>
    public CardContainer GetDefaultContainer(CardType a_cardType)
    {
        // This overload goes by type alone, so a caller with only a type never gets the campfire
        // deck.
        switch (a_cardType)
        {
            case CardType.Encounter:
                return m_encounterDeck;
            case CardType.Monster:
                return m_monsterDeck;
            case CardType.Companion:
                return m_companionDeck;
            case CardType.Equipment:
                return m_equipmentDeck;
            case CardType.Gain:
                return m_gainDeck;
            case CardType.Blessing:
                return m_blessingDeck;
            case CardType.Curse:
                return m_curseDeck;
            case CardType.Pain:
                return m_painDeck;
            // Trial and Adventure share the trial deck, and Challenge cards default to the
            // player's challenge hand rather than a draw deck.
            case CardType.Trial:
            case CardType.Adventure:
                return m_trialDeck;
            case CardType.Challenge:
                return m_playerChallengeHand;
            default:
                return m_startingDeck;
        }
    }

    /// <summary>
    /// A card drawn from a stockpile goes back to that stockpile's discard; otherwise the discard
    /// deck of its type, and the generic discard for types without one.
    /// </summary>
    public CardContainer GetDiscardDeck(Card a_card)
    {
        // Only Encounter, Equipment and Companion cards can take the stockpile branch, since the
        // other types have no stockpile.
        CardContainer stockpile = GetStockpileDeck(a_card.CardType);
        // A card counts as drawn from the stockpile while it still sits there, or when the
        // stockpile was its last container.
        if (stockpile != null && (a_card.Container == stockpile || a_card.WasLastContainer(stockpile)))
        {
            // The stockpile's RefillContainer wins when set. For example, an equipment card taken
            // from an equipment stockpile without one goes to m_equipmentStockpileDiscard, and a
            // companion taken from the companion deck goes to the generic discard.
            return stockpile.RefillContainer != null ? stockpile.RefillContainer : GetStockpileDiscard(a_card.CardType);
        }

        switch (a_card.CardType)
        {
            case CardType.Encounter:
                return m_encounterDiscardDeck;
            case CardType.Monster:
                return m_monsterDiscardDeck;
            case CardType.Equipment:
                return m_equipmentDiscardDeck;
            case CardType.Gain:
                // Gain cards have no discard deck named for them; they go to the supply discard.
                return m_supplyDiscardDeck;
            case CardType.Blessing:
                return m_blessingDiscardDeck;
            case CardType.Curse:
                return m_curseDiscardDeck;
            case CardType.Pain:
                return m_painDiscardDeck;
            default:
                // Companion, Trial, Adventure, Challenge and any other type not listed above land
                // here.
                return m_genericDiscardDeck;
        }
    }

    /// <summary>
    /// Encounter and equipment cards have stockpiles of their own; the companions the player did
    /// not choose are stockpiled in the companion deck, where encounters find them. Other types
    /// give null.
    /// </summary>
    public CardContainer GetStockpileDeck(CardType a_cardType)
    {
        switch (a_cardType)
        {
            case CardType.Encounter:
                return m_encounterStockpile;
            case CardType.Equipment:
                return m_equipmentStockpile;
            case CardType.Companion:
                return m_companionDeck;
            default:
                // Null tells GetDiscardDeck to skip the stockpile test.
                return null;
        }
    }

    private CardContainer GetStockpileDiscard(CardType a_cardType)
    {
        switch (a_cardType)
        {
            case CardType.Encounter:
                return m_encounterStockpileDiscard;
            case CardType.Equipment:
                return m_equipmentStockpileDiscard;
            case CardType.Companion:
                // Companions have no stockpile discard of their own and share the generic discard.
                return m_genericDiscardDeck;
            default:
                return null;
        }
    }

    public bool IsDiscardContainer(CardContainer a_container)
    {
        if (a_container == null)
        {
            return false;
        }
        // Compared by reference against each discard, including the two stockpile discards.
        foreach (CardContainer discard in DiscardDecks)
        {
            if (discard == a_container)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sends every spawner card in a_container back where it came from, or to its discard deck when
    /// it has no history.
    /// </summary>
    public void ReturnSpawnerCards(CardContainer a_container)
    {
        if (a_container == null)
        {
            return;
        }

        // Iterates a copy, so cards leaving a_container during the loop cannot disturb the
        // enumeration; it walks from the last card to the first.
        List<Card> cards = new List<Card>(a_container.Cards);
        for (int i = cards.Count - 1; i >= 0; i--)
        {
            SpawnerCard card = cards[i] as SpawnerCard;
            if (card == null)
            {
                // Cards that are not spawner cards stay where they are.
                continue;
            }

            // A card whose history points to nothing, or back to a_container itself, is discarded
            // instead of sent back, so it never returns to the container being emptied.
            if (card.LastContainer != null && card.LastContainer.Container != null && card.LastContainer.Container != a_container)
            {
                card.Back();
            }
            else
            {
                Card.Discard(card);
            }
        }
    }

    public void ShowPlayerHand(bool a_instant = false, bool a_triggerEffect = true)
    {
        SetPlayerHandVisible(true, a_instant, a_triggerEffect);
    }

    public void HidePlayerHand(bool a_instant = false, bool a_triggerEffect = true)
    {
        SetPlayerHandVisible(false, a_instant, a_triggerEffect);
    }

    /// <summary>
    /// Hides or shows the table decks and the spreads, e.g. while a level is loaded over the table.
    /// </summary>
    public void HideDecksAndSpreads(bool a_hide)
    {
        // Only TableDecks and the spreads are touched; the player's hands keep their state and are
        // handled by ShowPlayerHand and HidePlayerHand.
        foreach (CardContainer deck in TableDecks)
        {
            SetContainerVisible(deck, !a_hide);
        }
        for (int i = 0; i < m_spreads.Count; i++)
        {
            SetContainerVisible(m_spreads[i], !a_hide);
        }
    }

    /// <summary>
    /// The stat and companion hands slide in or out; the other hand containers are shown or hidden
    /// with their effect.
    /// </summary>
    private void SetPlayerHandVisible(bool a_visible, bool a_instant, bool a_triggerEffect)
    {
        // Both hands go through the HideableHand calls with a_instant passed on; the effect names
        // are never sent to them.
        HideableHand[] hands = { m_statHand, m_playerCompanionHand };
        for (int i = 0; i < hands.Length; i++)
        {
            if (hands[i] == null)
            {
                continue;
            }
            if (a_visible)
            {
                hands[i].ShowHand(a_instant);
            }
            else
            {
                hands[i].HideHand(a_instant);
            }
        }

        for (int i = 0; i < m_playerHandContainers.Count; i++)
        {
            CardContainer container = m_playerHandContainers[i];
            if (container == null)
            {
                continue;
            }

            SetContainerVisible(container, a_visible);
            // The effect plays only for an animated change. An instant show or hide, or
            // a_triggerEffect set to false, changes visibility without it.
            if (a_triggerEffect && !a_instant)
            {
                container.TriggerEffect(a_visible ? m_handShowEffect : m_handHideEffect);
            }
        }
    }

    private static void SetContainerVisible(CardContainer a_container, bool a_visible)
    {
        // Accepts null, so unassigned inspector slots can be passed straight in.
        if (a_container == null)
        {
            return;
        }
        if (a_visible)
        {
            a_container.Show();
        }
        else
        {
            a_container.Hide();
        }
    }
}
