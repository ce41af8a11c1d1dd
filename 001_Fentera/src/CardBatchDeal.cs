using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deals a list of cards one after another, spaced by an interval that can speed up as it goes, and
/// finishes when every card has arrived. It is stepped from Update until Done.
/// </summary>
public class CardBatchDeal
{
    public enum Direction
    {
        FrontToBack,
        BackToFront
    }

    public delegate CardContainer GetContainerDelegate(Card a_card);

    public class Data
    {
        public List<Card> Cards = new List<Card>();

        /// <summary>
        /// Where every card goes, unless GetContainer picks a container per card.
        /// </summary>
        public CardContainer ToContainer;
        public GetContainerDelegate GetContainer;

        /// <summary>
        /// The index in the target's cards a card lands at; appended when not set.
        /// </summary>
        public Func<Card, List<Card>, int> GetIndex;

        public float Duration = Card.DefaultDealDuration;
        public float Interval = 0.1f;
        public float StartDelay;

        /// <summary>
        /// The spread of the deal is capped at this many seconds by shortening the interval; zero or
        /// less means no cap.
        /// </summary>
        public float MaxTotalDuration;

        /// <summary>
        /// Each interval is the previous one times this rate, e.g. 0.98 deals a little faster each
        /// card.
        /// </summary>
        public float AccelerationRate = 1.0f;

        public Direction Direction = Direction.FrontToBack;
        public bool Arrange = true;
        public ITransition Transition;

        /// <summary>
        /// Runs for each card as it is sent, before it moves.
        /// </summary>
        public Action<Card> OnDealAction;

        /// <summary>
        /// Runs before each card is dealt; the deal goes on from its callback.
        /// </summary>
        public Action<Card, CardContainer, Action<Card>> PreDealAction;

        /// <summary>
        /// Runs once every card has been sent on its way.
        /// </summary>
        public Action<Data> QueueCallback;

        /// <summary>
        /// Runs once every card has arrived.
        /// </summary>
        public Action<Data> Callback;
    }

    private Data m_data;
    private List<Card> m_queue;
    private float m_timer;
    private float m_interval;
    private int m_pendingArrivals;
    private bool m_queued;
    private bool m_done;

    public CardBatchDeal(Data a_data)
    {
        m_data = a_data;

        m_queue = new List<Card>();
        for (int i = 0; i < a_data.Cards.Count; i++)
        {
            if (a_data.Cards[i] != null)
            {
                m_queue.Add(a_data.Cards[i]);
            }
        }
        if (a_data.Direction == Direction.BackToFront)
        {
            m_queue.Reverse();
        }

        bool skip = a_data.Transition != null && a_data.Transition.Skip;
        if (skip)
        {
            a_data.Duration = 0.0f;
            a_data.Interval = 0.0f;
            a_data.StartDelay = 0.0f;
        }

        m_interval = Mathf.Max(0.0f, a_data.Interval);
        if (a_data.MaxTotalDuration > 0.0f && m_queue.Count > 1)
        {
            float total = TotalSpread(m_interval, a_data.AccelerationRate, m_queue.Count - 1);
            if (total > a_data.MaxTotalDuration)
            {
                m_interval *= a_data.MaxTotalDuration / total;
            }
        }

        m_timer = Mathf.Max(0.0f, a_data.StartDelay);

        // The cards whose turn has come are sent as the deal is made: a batch with neither delay nor interval deals
        // them all, so they are in their containers as soon as the deal returns (as the quick deals that draw from
        // those containers straight after expect), and one without a delay its first card (as the inventory, which
        // makes a slot selectable when it holds a card, expects).
        SendDue();

        // A deal that does not arrange its target (a ring the cards pass through on their way) holds its cards from the
        // start: those still waiting their turn leave the containers they are dealt from, so a caller that clears those
        // containers once the deal has begun (the deck builder's decks, as the challenge's deal begins) keeps them.
        if (!a_data.Arrange)
        {
            for (int i = 0; i < m_queue.Count; i++)
            {
                Card card = m_queue[i];
                if (card.Container != null && card.Container != a_data.ToContainer)
                {
                    card.Container.RemoveCard(card);
                }
            }
        }
    }

    /// <summary>
    /// Sends the queued cards whose turn has come, each pushing the next one's turn back by the interval.
    /// </summary>
    private void SendDue()
    {
        while (m_queue.Count > 0 && m_timer <= 0.0f)
        {
            Card card = m_queue[0];
            m_queue.RemoveAt(0);
            Send(card);

            m_timer += m_interval;
            m_interval *= m_data.AccelerationRate > 0.0f ? m_data.AccelerationRate : 1.0f;
        }
    }

    public Data DealData
    {
        get { return m_data; }
    }

    /// <summary>
    /// True once every card has arrived and the callback has run.
    /// </summary>
    public bool Done
    {
        get { return m_done; }
    }

    /// <summary>
    /// Sends every card whose turn has come; returns true once all of them have arrived.
    /// </summary>
    public bool Update()
    {
        if (m_done)
        {
            return true;
        }

        m_timer -= Time.deltaTime;
        SendDue();

        if (m_queue.Count == 0 && !m_queued)
        {
            m_queued = true;
            if (m_data.QueueCallback != null)
            {
                m_data.QueueCallback(m_data);
            }
        }

        return m_queued && m_pendingArrivals == 0;
    }

    public void Complete()
    {
        if (m_done)
        {
            return;
        }
        m_done = true;
        if (m_data.Callback != null)
        {
            m_data.Callback(m_data);
        }
    }

    private void Send(Card a_card)
    {
        if (a_card == null)
        {
            return;
        }

        CardContainer target = m_data.GetContainer != null ? m_data.GetContainer(a_card) : m_data.ToContainer;
        if (target == null)
        {
            Debug.LogError("CardBatchDeal: no container for " + a_card);
            return;
        }

        m_pendingArrivals++;
        if (m_data.OnDealAction != null)
        {
            m_data.OnDealAction(a_card);
        }

        if (m_data.PreDealAction != null)
        {
            m_data.PreDealAction(a_card, target, c => Deal(c, target));
        }
        else
        {
            Deal(a_card, target);
        }
    }

    private void Deal(Card a_card, CardContainer a_target)
    {
        int index = m_data.GetIndex != null ? m_data.GetIndex(a_card, a_target.Cards) : -1;
        Card.DealData dealData = new Card.DealData
        {
            Card = a_card,
            ToContainer = a_target,
            Index = index,
            Duration = m_data.Duration,
            Arrange = m_data.Arrange,
            Transition = m_data.Transition,
            Callback = OnCardArrived
        };
        Card.Deal(dealData);
    }

    private void OnCardArrived(Card a_card, CardContainer a_container)
    {
        m_pendingArrivals = Mathf.Max(0, m_pendingArrivals - 1);
    }

    private static float TotalSpread(float a_interval, float a_rate, int a_steps)
    {
        float rate = a_rate > 0.0f ? a_rate : 1.0f;
        float total = 0.0f;
        float interval = a_interval;
        for (int i = 0; i < a_steps; i++)
        {
            total += interval;
            interval *= rate;
        }
        return total;
    }
}
