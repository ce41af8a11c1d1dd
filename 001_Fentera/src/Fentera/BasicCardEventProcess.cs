/*
 * Card event process that lays out every card registered on the config's node before doing its own
 * setup. Cards that cannot trigger are darkened and the others are lit. The base setup is deferred
 * until every arrange motion has called back. Triggering and failing each play an effect on the
 * listener's card before deferring to the base class.
 */
namespace Fentera
{
    using NodeCanvas.Framework;
    using System.Collections.Generic;
    using UnityEngine;

    public class BasicCardEventProcess : CardEventProcess 
    {
        /// <summary>
        /// Cards still moving into place on the node. OnArrangeComplete removes each one as it
        /// arrives, and base setup runs once the list is empty.
        /// </summary>
        private List<Card> m_yieldOnCards = new List<Card>();

        public BasicCardEventProcess(
                Event a_event
            ,   IEventListener a_listener
            ,   CardEventConfig a_eventConfig
        )
            :   base(a_event, a_listener, a_eventConfig)
        {
            // Unlike the group variant, the minimum duration is read from the config instead of
            // being passed in.
            MinDuration = a_eventConfig.MinDuration;
        }

        protected override void Setup(NodeCanvas.Framework.Agent a_agent)
        {
            // Cleared so that leftovers from an earlier setup cannot hold back the new one.
            m_yieldOnCards.Clear();

            // Reads the node's whole registry, so cards from every queue that targets this node
            // are darkened and rearranged, not just this process's card.
            CardEventProcessRegistry.CardProcessInfo info = CardEventProcessRegistry.GetProcessInfo(Config.Node);
            for (int i = 0; i < info.ProcessesByCard.Count; ++i)
            {
                CardEventProcessRegistry.ProcessesByCard cardProcInfo = info.ProcessesByCard[i];
                EventProcessQueue queue = cardProcInfo.NextProcess.Event.ProcessQueue;
                // The trigger check uses the agent of the next process's own event queue when
                // there is one, and falls back to this setup's agent otherwise.
                NodeCanvas.Framework.Agent agent = (queue == null) ? a_agent : queue.Agent;
                bool canTrigger = cardProcInfo.NextProcess.Listener.CanTrigger(agent);
                cardProcInfo.Card.Darken(!canTrigger);
                m_yieldOnCards.Add(cardProcInfo.Card);
            }

            // Iterates over a copy, so the loop is unaffected if an arrange callback removes cards
            // from m_yieldOnCards while ArrangeCard is running.
            List<Card> yieldOnCardsCopy = new List<Card>(m_yieldOnCards);

            for (int i = 0; i < yieldOnCardsCopy.Count; ++i)
            {
                Card card = yieldOnCardsCopy[i];

                CardContainer.ArrangeData arrangeData = new CardContainer.ArrangeData();
                arrangeData.Card = card;
                arrangeData.Cards = info.UniqueCards;
                arrangeData.Parent = Config.Node;
                arrangeData.Layout = Config.Layout;
                arrangeData.Duration = Config.RepositionDuration;
                // The lambda captures a_agent, so the deferred base.Setup receives the same agent
                // this setup was given.
                arrangeData.Callback = (Card c, CardContainer cc, MotionTarget t) => { OnArrangeComplete(a_agent, c, cc, t); };
                arrangeData.ContainerArriveEffect = string.Empty;

                CardContainer.ArrangeCard(arrangeData);
            }
        }

        private void OnArrangeComplete(NodeCanvas.Framework.Agent a_agent, Card a_card, CardContainer a_container, MotionTarget a_target)
        {
            m_yieldOnCards.Remove(a_card);
            if (m_yieldOnCards.Count == 0)
            {
                // Runs only when the last pending card reports in, so the base setup never starts
                // while cards are still moving.
                base.Setup(a_agent);
            }
        }

        /// <summary>
        /// Plays the "event_trigger" effect on the listener's card, then hands off to the base
        /// trigger.
        /// </summary>
        protected override void TriggerListener(NodeCanvas.Framework.Agent a_agent)
        {
            Card card = Listener.GameObject.GetComponent<Card>();
            card.TriggerEffect("event_trigger");

            base.TriggerListener(a_agent);
        }

        /// <summary>
        /// Failed triggers play "event_trigger_fail" on the listener's card before the base failure
        /// handling runs.
        /// </summary>
        protected override void FailTriggerListener(NodeCanvas.Framework.Agent a_agent)
        {
            Card card = Listener.GameObject.GetComponent<Card>();
            card.TriggerEffect("event_trigger_fail");

            base.FailTriggerListener(a_agent);
        }
    }
}
