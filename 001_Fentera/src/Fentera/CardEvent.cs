/*
 * Base card event that shows failed triggers. For each dispatch it builds a new
 * CardEventProcessQueue carrying the event's serialized m_config.
 */
namespace Fentera
{
    using NodeCanvas.Framework;
    using System.Collections.Generic;
    using UnityEngine;

    public class CardEvent : Event<CardEventProcessQueue>
    {
        [SerializeField]private CardEventConfig m_config;
        protected override bool ShowFailedTriggers { get { return true; } }

        public class ProcessInfo
        {
            public List<ProcessesByCard> ProcessesByCard = new List<ProcessesByCard>();
            public List<Card> UniqueCards = new List<Card>();
        }

        /// <summary>
        /// NextProcess returns the last entry of Processes, so the getter throws if the list is
        /// empty.
        /// </summary>
        public class ProcessesByCard
        {
            public Card Card;
            public List<CardEventProcess> Processes = new List<CardEventProcess>();

            public CardEventProcess NextProcess
            {
                get { return Processes[Processes.Count - 1]; }
            }
        }

        /// <summary>
        /// Every call creates a new queue, and all of them share the same serialized config object.
        /// </summary>
        protected override CardEventProcessQueue CreateProcessQueue(Agent a_agent, List<IEventListener> a_listeners, System.Action<Agent> a_callback)
        {
            return new CardEventProcessQueue(this, a_agent, a_listeners, m_config, a_callback);
        }
    }
}
