using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;

/// <summary>
/// A set of cards the player owns (deck, loadout or customisation), held as live card instances
/// under this object and saved into the profile.
/// </summary>
public class PlayerCardSet : MonoBehaviour
{
    private List<Card> m_cards = new List<Card>();

    public List<Card> Cards
    {
        get { return m_cards; }
    }

    /// <summary>
    /// Replaces the set with cards made from a_data; entries whose prefab no longer exists are
    /// skipped with an error.
    /// </summary>
    public void Load(CardSetData a_data)
    {
        Clear();
        if (a_data == null)
        {
            return;
        }

        for (int i = 0; i < a_data.CardData.Count; i++)
        {
            CardData cardData = a_data.CardData[i];
            Card prefab = cardData != null ? CardManager.Instance.GetCardById(cardData.Id) : null;
            if (prefab == null)
            {
                Debug.LogError("PlayerCardSet " + name + ": no card prefab for " + (cardData != null ? cardData.Id : "null"));
                continue;
            }
            AddInstance(prefab, cardData);
        }
    }

    public CardSetData Save()
    {
        CardSetData data = new CardSetData();
        for (int i = 0; i < m_cards.Count; i++)
        {
            data.CardData.Add(m_cards[i].Save());
        }
        return data;
    }

    /// <summary>
    /// Adds a new instance of a_cardPrefab. With a_addToDeck the player's challenge decks take the
    /// new card too.
    /// </summary>
    public Card AddCard(Card a_cardPrefab, bool addToDeck = true)
    {
        Card prefab = CardManager.Instance.GetCardById(a_cardPrefab.CardData.Id);
        CardData cardData = prefab.Save();
        cardData.InstanceId = System.Guid.NewGuid().ToString();
        Card card = AddInstance(prefab, cardData);

        if (addToDeck && Challenge.Instance != null)
        {
            List<CardData> deck = GetChallengeDeck(Challenge.Instance.PlayerDeckData, card);
            if (deck != null)
            {
                deck.Add(card.Save());
            }
        }
        return card;
    }

    public void RemoveCard(Card a_card)
    {
        if (a_card == null || !m_cards.Remove(a_card))
        {
            return;
        }
        Destroy(a_card.gameObject);
    }

    /// <summary>
    /// The owned cards are copies of their prefabs kept inactive under this object; they are never
    /// dealt themselves, the decks are made from them.
    /// </summary>
    private Card AddInstance(Card a_prefab, CardData a_data)
    {
        Card card = Instantiate(a_prefab, transform);
        card.name = a_prefab.name;
        card.transform.localPosition = Vector3.zero;
        card.Load(a_data);
        card.gameObject.SetActive(false);
        m_cards.Add(card);
        return card;
    }

    private void Clear()
    {
        for (int i = 0; i < m_cards.Count; i++)
        {
            if (m_cards[i] != null)
            {
                Destroy(m_cards[i].gameObject);
            }
        }
        m_cards.Clear();
    }

    private static List<CardData> GetChallengeDeck(PlayerDeckData a_deckData, Card a_card)
    {
        if (a_deckData == null)
        {
            return null;
        }
        switch (a_card.CardType)
        {
            case CardType.Equipment:
                return a_deckData.EquipmentCardData;
            case CardType.Companion:
                return a_deckData.CompanionCardData;
            case CardType.Encounter:
            case CardType.Trial:
            case CardType.Adventure:
                return a_deckData.EncounterCardData;
            default:
                return a_deckData.LoadoutCardData;
        }
    }
}
