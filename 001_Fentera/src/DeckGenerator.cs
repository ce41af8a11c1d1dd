using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;

/// <summary>
/// Fills a saved deck from a pool of player cards. The passes run in order; each offers cards to
/// the deck, and a card goes in only while the deck has room (DeckLimit) and the card passes the
/// deck's requirements. Cards already in the deck stay, and no card is added twice.
/// </summary>
public abstract class DeckGenerator<T> where T : Card
{
    /// <summary>
    /// What a generator works on. DeckData is written to; the other fields are read only.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Names the generator in the log.
        /// </summary>
        public string Title;
        public ProfileData ProfileData;
        public List<Card> SourceCards;
        public List<CardData> DeckData;
        public int DeckLimit;
        public Challenge.DeckRecommendationConfig DeckRecommendationConfig;
        public List<Dungeon.CardRarityRule> RarityRules;
    }

    /// <summary>
    /// One step of the generation: it offers cards to the deck through TryAdd.
    /// </summary>
    public abstract class Pass
    {
        public abstract void Run(DeckGenerator<T> a_generator);
    }

    /// <summary>
    /// Adds every pinned card. Pinned cards cannot leave the deck, so they go in whatever the limit
    /// and the requirements say.
    /// </summary>
    public class PinnedPass : Pass
    {
        public override void Run(DeckGenerator<T> a_generator)
        {
            foreach (T card in a_generator.Candidates)
            {
                if (card.CardData.Pinned)
                {
                    a_generator.Add(card);
                }
            }
        }
    }

    /// <summary>
    /// Adds the config's recommended cards, in the config's order; a recommended card is matched
    /// by its card id.
    /// </summary>
    public class RecommendedPass : Pass
    {
        public override void Run(DeckGenerator<T> a_generator)
        {
            Challenge.DeckRecommendationConfig config = a_generator.m_data.DeckRecommendationConfig;
            if (config == null)
            {
                return;
            }

            foreach (Card recommended in config.RecommendedCards)
            {
                if (recommended == null)
                {
                    continue;
                }
                T card = a_generator.Candidates.Find(c => c.CardData.Id == recommended.CardData.Id);
                if (card != null)
                {
                    a_generator.TryAdd(card);
                }
            }
        }
    }

    /// <summary>
    /// Adds up to the config's new card quota of cards the player has not seen yet.
    /// </summary>
    public class NewCardPass : Pass
    {
        public override void Run(DeckGenerator<T> a_generator)
        {
            Challenge.DeckRecommendationConfig config = a_generator.m_data.DeckRecommendationConfig;
            ProfileData profile = a_generator.m_data.ProfileData;
            if (config == null || profile == null)
            {
                return;
            }

            a_generator.AddUpTo(config.NewCardQuota, c => !Card.IsSeen(c, profile));
        }
    }

    /// <summary>
    /// Adds up to the config's token card quota of cards that can still win the player a token.
    /// </summary>
    public class TokenCardPass : Pass
    {
        public override void Run(DeckGenerator<T> a_generator)
        {
            Challenge.DeckRecommendationConfig config = a_generator.m_data.DeckRecommendationConfig;
            ProfileData profile = a_generator.m_data.ProfileData;
            if (config == null || profile == null)
            {
                return;
            }

            a_generator.AddUpTo(config.TokenCardQuota, c => c.TokenOwner != null && TokenOwner.CanGiveTokens(c.TokenOwner, profile));
        }
    }

    /// <summary>
    /// Fills what room is left with the remaining cards in random order. Deprecated cards go last,
    /// so they are only taken when nothing else fits.
    /// </summary>
    public class FillPass : Pass
    {
        public override void Run(DeckGenerator<T> a_generator)
        {
            List<T> cards = new List<T>(a_generator.Candidates);
            cards.Shuffle();

            List<T> deprecated = new List<T>();
            foreach (T card in cards)
            {
                if (a_generator.IsDeprecated(card))
                {
                    deprecated.Add(card);
                }
                else
                {
                    a_generator.TryAdd(card);
                }
            }

            foreach (T card in deprecated)
            {
                a_generator.TryAdd(card);
            }
        }
    }

    private Data m_data;
    private List<T> m_candidates;
    private List<Card> m_added;

    protected DeckGenerator(Data a_data)
    {
        m_data = a_data;
        InitPasses(a_data);
    }

    /// <summary>
    /// The passes in the order they run.
    /// </summary>
    protected abstract IEnumerable<Pass> AllPasses { get; }

    /// <summary>
    /// Creates the passes; called from the constructor.
    /// </summary>
    protected abstract void InitPasses(Data a_data);

    /// <summary>
    /// The source cards of type T that are not in the deck yet.
    /// </summary>
    private List<T> Candidates
    {
        get { return m_candidates; }
    }

    /// <summary>
    /// A deck limit of zero or less leaves no room at all.
    /// </summary>
    private bool IsFull
    {
        get { return m_data.DeckData.Count >= m_data.DeckLimit; }
    }

    /// <summary>
    /// Runs every pass and returns the cards added, in the order they went in; an empty list when
    /// nothing was added.
    /// </summary>
    public List<Card> Generate()
    {
        m_added = new List<Card>();
        m_candidates = new List<T>();

        if (m_data.SourceCards != null && m_data.DeckData != null)
        {
            for (int i = 0; i < m_data.SourceCards.Count; i++)
            {
                T card = m_data.SourceCards[i] as T;
                if (card != null && !PlayerDeckUtils.ContainsCard(m_data.DeckData, card) && !m_candidates.Contains(card))
                {
                    m_candidates.Add(card);
                }
            }

            foreach (Pass pass in AllPasses)
            {
                if (pass != null)
                {
                    pass.Run(this);
                }
            }
        }

        Debug.Log(m_data.Title + " deck: " + m_added.Count + " cards added");
        return m_added;
    }

    /// <summary>
    /// Adds a_card when the deck has room and the card meets the deck's requirements.
    /// </summary>
    private bool TryAdd(T a_card)
    {
        if (IsFull || !m_candidates.Contains(a_card))
        {
            return false;
        }
        if (PlayerDeckUtils.CheckRequirements(a_card, m_data.DeckData, m_data.RarityRules) != null)
        {
            return false;
        }
        Add(a_card);
        return true;
    }

    private void Add(T a_card)
    {
        if (m_candidates.Remove(a_card))
        {
            PlayerDeckUtils.AddCardData(a_card.CardData, m_data.DeckData);
            m_added.Add(a_card);
        }
    }

    /// <summary>
    /// Offers the candidates that match a_match, in random order, until a_quota of them went in.
    /// </summary>
    private void AddUpTo(int a_quota, System.Predicate<T> a_match)
    {
        List<T> cards = m_candidates.FindAll(a_match);
        cards.Shuffle();

        int added = 0;
        for (int i = 0; i < cards.Count && added < a_quota; i++)
        {
            if (TryAdd(cards[i]))
            {
                ++added;
            }
        }
    }

    private bool IsDeprecated(T a_card)
    {
        Challenge.DeckRecommendationConfig config = m_data.DeckRecommendationConfig;
        if (config == null)
        {
            return false;
        }
        foreach (Card deprecated in config.DeprecatedCards)
        {
            if (deprecated != null && deprecated.CardData.Id == a_card.CardData.Id)
            {
                return true;
            }
        }
        return false;
    }
}
