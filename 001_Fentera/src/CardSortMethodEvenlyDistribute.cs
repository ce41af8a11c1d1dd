/*
 * Reorders a card list so that cards tagged with the same group id are spread across it. The
 * public Sort first pulls every tagged card out of a copy of the list and buckets them by group
 * id. The private Sort then reinserts each group into its own spaced slot range. Config and Load
 * both route through Set, and Save writes the same two fields back out.
 */
using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;
using Random = UnityEngine.Random;


public class CardSortMethodEvenlyDistribute : CardSortMethod
{
    /// <summary>
    /// Holds one group: its cards in list order, and whether any member asked for random ordering.
    /// </summary>
    class SortData
    {
        public bool Random;
        public List<Card> Cards = new List<Card>();
    }

    [SerializeField]
    string m_groupId;

    [SerializeField]
    bool m_random = true;

    public override void Config(CardSortConfig a_config)
    {
        base.Config(a_config);
        var config = a_config as CardSortConfigEvenlyDistribute;
        if (config != null)
        {
            Set(config.GroupId,config.Random);
        }
    }

    protected override void Load (CardSortMethodData a_data)
    {
        base.Load(a_data);
        var data = a_data as CardSortMethodEvenlyDistributeData;
        if (data != null)
        {
            Set(data.GroupId, data.Random);
        }
    }

    public override CardSortMethodData Save ()
    {
        var data = new CardSortMethodEvenlyDistributeData();
        data.GroupId = m_groupId;
        data.Random = m_random;
        return data;
    }

    public void Set (string a_groupId, bool a_random)
    {
        m_groupId = a_groupId;
        m_random = a_random;
    }

    public static List<Card> Sort (List<Card> a_cards)
    {
        // The input list is copied and left unchanged. Untagged cards keep their relative order.
        var result = new List<Card>(a_cards);
        var groups = new Dictionary<string, SortData>();

        foreach (Card card in a_cards)
        {
            var sortMethod = card.GetComponent<CardSortMethodEvenlyDistribute>();
            if (sortMethod != null)
            {
                if (!groups.ContainsKey(sortMethod.m_groupId))
                {
                    groups.Add(sortMethod.m_groupId, new SortData());
                }

                var sortData = groups[sortMethod.m_groupId];
                // One card with m_random set makes the whole group random. Otherwise the group
                // keeps its list order.
                if (sortMethod.m_random)
                {
                    sortData.Random = true;
                }
                sortData.Cards.Add(card);

                result.RemoveRef(card);
            }
        }

        foreach (string key in groups.Keys)
        {
            // Groups are inserted one after another, so later groups spread across a list that
            // already holds the earlier groups.
            result = Sort(groups[key], result);
        }

        return result;
    }

    private static List<Card> Sort (SortData a_sortData, List<Card> a_into)
    {
        var result = new List<Card>(a_into);

        int resultCount = result.Count;
        // Example: 6 remaining cards and a group of 2 gives a spacing of floor(6/2) = 3.
        int cardSpacing = Mathf.FloorToInt(resultCount / (float)a_sortData.Cards.Count);

        List<Card> cardsToSort = new List<Card>(a_sortData.Cards);

        while (cardsToSort.Count > 0)
        {
            int cardIndex = a_sortData.Cards.Count - cardsToSort.Count;
            // Adding cardIndex accounts for the group cards already inserted. With spacing 3, card
            // 0 goes in 0..2 and card 1 in 4..6, since the integer Random.Range excludes maxIndex.
            int minIndex = cardIndex * cardSpacing + cardIndex;
            int maxIndex = minIndex + cardSpacing;
            int newIndex = Random.Range(minIndex, maxIndex);

            int sortIndex = 0;
            if (a_sortData.Random)
            {
                // With random ordering, the card placed in each slot range is picked at random
                // from those left. Otherwise the first remaining card is used.
                sortIndex = Random.Range(0, cardsToSort.Count);
            }

            Card sortCard = cardsToSort[sortIndex];
            cardsToSort.RemoveAt(sortIndex);

            result.Insert(newIndex, sortCard);
        }

        return result;
    }
}
