/*
 * Builds the "Cards" debug-menu entries that add or remove specific card assets for the player
 * while the map state is active. The first call after DeckManager and Player exist builds static
 * lists of CardEntry records, grouped by card kind; each record pairs a card asset with its target
 * container and a display title. On every call DrawCardList turns those lists into
 * DynamicDebugMethod actions, labelled by whether the target container currently holds a card with
 * the same data Id. The actions run BuildCard, Discard or DiscardExisting. DiscardExisting and
 * BuildCard share the static m_yield flag, which decides whether the build runs at once or from an
 * unequip callback.
 */
using System.Collections.Generic;
using System.Linq;
using Fentera;
using Fentera.Data;
using UnityEngine;

public class DebugMenu_Cards : MonoBehaviour
{
    private const string k_category = "Cards";

    /// <summary>
    /// The entry lists are static and filled only once, so titles and their deck asterisks reflect
    /// the player's deck at that first build.
    /// </summary>
    private static List<CardEntry<CompanionCard>> m_companionCardEntries;
    private static List<CardEntry<EquipmentCard>> m_weaponCardEntries;
    private static List<CardEntry<EquipmentCard>> m_shieldCardEntries;
    private static List<CardEntry<EquipmentCard>> m_armourCardEntries;
    private static List<CardEntry<EquipmentCard>> m_helmCardEntries;
    private static List<CardEntry<EquipmentCard>> m_artifactCardEntries;
    private static List<CardEntry<EquipmentCard>> m_ringCardEntries;
    private static List<CardEntry<ModifierCard>> m_blessingCardEntries;
    private static List<CardEntry<ModifierCard>> m_curseCardEntries;

    /// <summary>
    /// DiscardExisting sets this when an unequip is pending, so it skips its own immediate
    /// callback; BuildCard clears it.
    /// </summary>
    private static bool m_yield;
    private static bool m_hasInitialized;

    [DynamicDebugMethodSupplier(k_category)]
    public static List<DynamicDebugMethod> GetCards()
    {
        List<DynamicDebugMethod> methods = new List<DynamicDebugMethod>();

        // Outside the map state no actions are offered, and the entry lists are not built.
        if (!(Game.Instance.ActiveGameState is GameState_Map))
            return methods;

        // Construction waits until both DeckManager and Player exist, because CreateCardEntries
        // reads Player.Instance.DeckCardSet; until then each call returns the empty list.
        if (!m_hasInitialized && DeckManager.Instance != null && Player.Instance != null)
        {
            DeckManager deckManager = DeckManager.Instance;

            m_companionCardEntries = CreateCardEntries<CompanionCard>(deckManager.PlayerCompanionHand.Container);

            // Equipment is split by category, and every category uses the equipment deck as its
            // target container; blessings and curses use their own decks.
            m_weaponCardEntries = CreateCardEntries<EquipmentCard>(c => c.EquipmentCategory == Equipment.EquipmentType.Weapon, deckManager.EquipmentDeck);
            m_shieldCardEntries = CreateCardEntries<EquipmentCard>(c => c.EquipmentCategory == Equipment.EquipmentType.Shield, deckManager.EquipmentDeck);
            m_armourCardEntries = CreateCardEntries<EquipmentCard>(c => c.EquipmentCategory == Equipment.EquipmentType.Armour, deckManager.EquipmentDeck);
            m_helmCardEntries = CreateCardEntries<EquipmentCard>(c => c.EquipmentCategory == Equipment.EquipmentType.Helm, deckManager.EquipmentDeck);
            m_artifactCardEntries = CreateCardEntries<EquipmentCard>(c => c.EquipmentCategory == Equipment.EquipmentType.Artifact, deckManager.EquipmentDeck);
            m_ringCardEntries = CreateCardEntries<EquipmentCard>(c => c.EquipmentCategory == Equipment.EquipmentType.Ring, deckManager.EquipmentDeck);

            m_blessingCardEntries = CreateCardEntries<ModifierCard>(c => c.Type == ModifierCard.ModifierType.Blessing, deckManager.BlessingDeck);
            m_curseCardEntries = CreateCardEntries<ModifierCard>(c => c.Type == ModifierCard.ModifierType.Curse, deckManager.CurseDeck);

            m_hasInitialized = true;
        }

        if (!m_hasInitialized)
            return methods;

        // Labels are recomputed on each call from the current contents of the target containers,
        // while the entries themselves stay cached.
        DrawCardList(methods, m_companionCardEntries, "Companion");

        DrawCardList(methods, m_weaponCardEntries, "Weapons");
        DrawCardList(methods, m_shieldCardEntries, "Shields");
        DrawCardList(methods, m_armourCardEntries, "Armour");
        DrawCardList(methods, m_helmCardEntries, "Helms");
        DrawCardList(methods, m_artifactCardEntries, "Artifacts");
        // Rings, blessings and curses pass a_replace false, so they get separate Add and Discard
        // actions instead of replacing what occupies the slot.
        DrawCardList(methods, m_ringCardEntries, "Rings", false);

        DrawCardList(methods, m_blessingCardEntries, "Blessings", false);
        DrawCardList(methods, m_curseCardEntries, "Curses", false);

        return methods;
    }

    /// <summary>
    /// Scans every card asset, keeps those of type T that pass a_cardConditions, and wraps each one
    /// in a CardEntry titled with its localized title. For example, an asset titled "Sword" whose
    /// Id matches a card in the player's deck becomes "Sword*". A null DeckCardSet just means no
    /// asterisks.
    /// </summary>
    private static List<CardEntry<T>> CreateCardEntries<T>(System.Func<T, bool> a_cardConditions, CardContainer a_targetContainer) where T : Card
    {
        List<CardEntry<T>> entries = new List<CardEntry<T>>();

        IEnumerable<Card> a = AssetManager.Instance.Cards.Assets.Where(c => c is T && a_cardConditions(c as T));
        PlayerCardSet playerCardSet = Player.Instance.DeckCardSet;
        List<Card> playerCards = (playerCardSet != null) ? playerCardSet.Cards : null;

        foreach (Card card in a)
        {
            string cardTitle = card.Title.GetValue(card.StringLibrary);

            // Flag card titles that exist in the player's deck with an asterisk
            if (playerCards != null && playerCards.Any(c => c.CardData.Id == card.CardData.Id))
                cardTitle += "*";

            var cardEntry = new CardEntry<T>(card, a_targetContainer, cardTitle);
            entries.Add(cardEntry);
        }

        return entries;
    }

    /// <summary>
    /// Works like the filtered overload but with no condition beyond type T; it is used for
    /// companions.
    /// </summary>
    private static List<CardEntry<T>> CreateCardEntries<T>(CardContainer a_targetContainer) where T : Card
    {
        List<CardEntry<T>> entries = new List<CardEntry<T>>();

        IEnumerable<Card> a = AssetManager.Instance.Cards.Assets.Where(c => c is T);

        foreach (Card card in a)
        {
            // Display cards per title
            string cardTitle = card.Title.GetValue(card.StringLibrary);

            if (Player.Instance.DeckCardSet.Cards.Any(c => c.CardData.Id == card.CardData.Id))
                cardTitle += "*";

            var cardEntry = new CardEntry<T>(card, a_targetContainer, cardTitle);
            entries.Add(cardEntry);
        }

        return entries;
    }

    /// <summary>
    /// With a_replace true, a card absent from the target container gets an Add action that first
    /// clears its slot through DiscardExisting, and a present card gets no action. With a_replace
    /// false, an absent card gets an Add action that calls BuildCard directly, and a present card
    /// gets a Discard action.
    /// </summary>
    private static void DrawCardList<T>(List<DynamicDebugMethod> a_methods, List<CardEntry<T>> a_entries, string a_title, bool a_replace = true) where T : Card
    {
        foreach (var entry in a_entries)
        {
            bool cardExists = entry.TargetContainer.Cards.Any(c => entry.Card.CardData.Id == c.CardData.Id);

            string addLabel = (!cardExists) ? "Add" : "Discard";
            string addPart = entry.Title + " (" + entry.Card + ")";

            if (!cardExists)
            {
                // Build/Add
                if (a_replace)
                {
                    a_methods.Add(new DynamicDebugMethod(() =>
                    {
                        DiscardExisting<T>(entry, BuildCard);
                    }, addLabel, addPart));
                }
                else
                {
                    a_methods.Add(new DynamicDebugMethod(() =>
                    {
                        BuildCard<T>(entry);
                    }, addLabel, addPart));
                }
            }
            else if (!a_replace)
            {
                // Discard
                a_methods.Add(new DynamicDebugMethod(() =>
                {
                    Discard<T>(entry);
                }, addLabel, addPart));
            }
        }
    }

    /// <summary>
    /// Finds the matching card in the target container by Id and does nothing when there is no
    /// match. Equipment and modifiers are unequipped into the discard deck returned for that card;
    /// any other card is discarded directly.
    /// </summary>
    private static void Discard<T>(CardEntry<T> a_entry) where T : Card
    {
        Card targetCard = a_entry.TargetContainer.Cards.FirstOrDefault(c => a_entry.Card.CardData.Id == c.CardData.Id);

        if (targetCard != null)
        {
            if (targetCard is EquipmentCard)
                PlayerEquipment.Unequip(targetCard as EquipmentCard, DeckManager.Instance.GetDiscardDeck(targetCard), false, null, 0.5f);
            else if (targetCard is ModifierCard)
                PlayerModifiers.Unequip(targetCard as ModifierCard, DeckManager.Instance.GetDiscardDeck(targetCard), null);
            else
                Card.Discard(targetCard);
        }
    }

    /// <summary>
    /// Clears the slot the entry would fill, then runs a_callback. If equipment of the same
    /// category is already equipped, m_yield is set and the callback runs from Unequip's completion
    /// callback instead. For a companion, every card in the companion hand is discarded, top card
    /// first. Other card types go straight to the callback.
    /// </summary>
    private static void DiscardExisting<T>(CardEntry<T> a_entry, System.Action<CardEntry<T>> a_callback) where T : Card
    {
        EquipmentCard entryCard = a_entry.Card as EquipmentCard;

        if (entryCard != null)
        {
            EquipmentCard equippedCard = Inventory.GetEquippedCard(Player.Instance.InventoryData, entryCard.EquipmentCategory);

            if (equippedCard != null)
            {
                m_yield = true;
                PlayerEquipment.Unequip(equippedCard,
                    DeckManager.Instance.GetDiscardDeck(equippedCard), false, (Card c, CardContainer cc) =>
                    {
                        a_callback(a_entry);
                    }, 0.5f);
            }
        }
        else
        {
            var companionCard = a_entry.Card as CompanionCard;

            if (companionCard != null)
            {
                // Discard all companions
                while (DeckManager.Instance.PlayerCompanionHand.Container.TopCard != null)
                { Card.Discard(DeckManager.Instance.PlayerCompanionHand.Container.TopCard); }
            }
        }

        // Runs the callback now unless an unequip above set m_yield and will call it on
        // completion.
        if (!m_yield)
            a_callback(a_entry);
    }

    /// <summary>
    /// Clears m_yield, creates a new card from the entry's asset in the off-screen container and
    /// builds its template. Equipment and modifiers are then equipped, and any other card is dealt
    /// into the target container.
    /// </summary>
    private static void BuildCard<T>(CardEntry<T> a_entry) where T : Card
    {
        m_yield = false;

        Card card = Card.Create(a_entry.Card, DeckManager.Instance.OffscreenContainer);
        card.BuildCardTemplate();

        if (card is EquipmentCard)
            PlayerEquipment.Equip(card as EquipmentCard, null, 0.5f);
        else if (card is ModifierCard)
            PlayerModifiers.Equip(card as ModifierCard, null);
        else
            Card.Deal(card, a_entry.TargetContainer);
    }

    /// <summary>
    /// Holds the asset to copy, the container whose contents decide between Add and Discard (and
    /// where other cards are dealt), and the menu title; the card is stored as the base Card type.
    /// </summary>
    private class CardEntry<T> where T : Card
    {
        public Card Card;
        public CardContainer TargetContainer;
        public string Title;

        public CardEntry(Card a_card, CardContainer a_targetContainer, string a_title)
        {
            Card = a_card;
            TargetContainer = a_targetContainer;
            Title = a_title;
        }
    }
}
