/*
 * Runs a card event's processes while animating their cards onto a shared node. Construction
 * registers every non-silent process with CardEventProcessRegistry under the config's node, then
 * arranges each card registered there, darkening those that cannot trigger. The queue is not ready
 * until its own cards finish flying in. As each process completes it is unregistered, and its card
 * returns to its container once no process left on the node uses it. The remaining cards are then
 * rearranged. Silent processes skip all card motion. When the final process's card returns, base
 * completion waits for that return motion's callback.
 */
namespace Fentera
{
    using NodeCanvas.Framework;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Object = UnityEngine.Object;

    public class CardEventProcessQueue : EventProcessQueue<CardEventProcess>
    {
        CardEventConfig m_config = null;
        /// <summary>
        /// Set when the agent's card is found in a discard container. It is never cleared, so
        /// AgentIsValid stays false from then on.
        /// </summary>
        private bool m_invalid = false;
        /// <summary>
        /// Motions of this queue's own cards still flying onto the node. Ready stays false until
        /// each one has called OnAddMotionComplete.
        /// </summary>
        private List<MotionTarget> m_motionTargets = new List<MotionTarget>();
        protected override bool Ready {
            get
            {
                return m_motionTargets.Count == 0;
            }
        }

        protected override bool AgentIsValid
        {
            get
            {
                return !m_invalid;
            }
        }

        public CardEventProcessQueue(
                Event a_event
            , Agent a_agent
            , List<IEventListener> a_listeners
			, CardEventConfig a_config
            , Action<Agent> a_callback
        )
        {
			// m_config is assigned before Init so that CreateProcess, which reads it, sees it if
			// Init calls it.
			m_config = a_config;
            Init(a_event, a_agent, a_listeners, a_callback);

            // Only these cards, belonging to this queue's processes, get the flight path and
            // arrival callback. Cards already on the node from other queues are just rearranged.
            List<Card> uniqueProcessCards = CardEventProcessRegistry.GetUniqueProcessCards<CardEventProcess>(this);
            // j counts only non-silent processes and serves as each one's default insertion index.
            // Example: processes [A, silent B, C] register A at 0 and C at 1.
            int j = 0;
            foreach (CardEventProcess proc in Processes)
            {
                // Silent processes should not be added to the node
                if (proc is SilentCardEventProcess)
                {
                    continue;
                }

                CardEventProcessRegistry.Register(proc, m_config.Node, j);
                ++j;
            }

            // Reads back the whole node, including processes that other queues sharing the node
            // have registered.
            CardEventProcessRegistry.CardProcessInfo info = CardEventProcessRegistry.GetProcessInfo(m_config.Node);
            for (int i = 0; i < info.ProcessesByCard.Count; ++i)
            {
                CardEventProcessRegistry.ProcessesByCard cardProcInfo = info.ProcessesByCard[i];
                Card card = cardProcInfo.Card;
                // Builds the template on demand because TriggerIdleAnim below needs one.
                if (card.CardTemplate == null)
                {
                    card.BuildCardTemplate();
                }

                EventProcessQueue queue = cardProcInfo.NextProcess.Event.ProcessQueue;
                // Checks triggering against the agent of the next process's own queue when it has
                // one, and against this queue's agent otherwise.
                NodeCanvas.Framework.Agent agent = (queue == null) ? m_agent : queue.Agent;
                bool canTrigger = cardProcInfo.NextProcess.Listener.CanTrigger(agent);
                card.Darken(!canTrigger);
                card.CardTemplate.TriggerIdleAnim(CardTemplate.IdleAnim.Float);
                card.TriggerEffect("event_reveal_start");

                CardContainer.ArrangeData arrangeData = new CardContainer.ArrangeData();
                arrangeData.Card = card;
                arrangeData.Cards = info.UniqueCards;
                arrangeData.Parent = m_config.Node;
                arrangeData.Layout = m_config.Layout;
                arrangeData.Duration = m_config.AddDuration;

                bool isUniqueProcessCard = uniqueProcessCards.ContainsRef(card);
                if (isUniqueProcessCard)
                {
                    arrangeData.FlightPath = m_config.FlightPath;
                    arrangeData.Callback = OnAddMotionComplete;
                }

                MotionTarget target = CardContainer.ArrangeCard(arrangeData);
                // A null target means no motion was started, so nothing is tracked and Ready is
                // not held back by this card.
                if(target != null)
                {
                    if (isUniqueProcessCard)
                    {
                        m_motionTargets.Add(target);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the process type per listener. Silent processes are later skipped for
        /// registration, motion and effects.
        /// </summary>
        protected override CardEventProcess CreateProcess(
			Event a_event
			, IEventListener a_listener
			, List<IEventListener> a_sourceList
		)
        {
			if (IsSilent(a_listener))
			{
				return new SilentCardEventProcess(a_event, a_listener, m_config);
			}
			else
			{
				return new BasicCardEventProcess(a_event, a_listener, m_config);
			}
        }

        protected override void OnCurrentProcessComplete(EventProcess a_eventProcess, bool a_success)
        {
            // Unregistering first means the uniqueness check and layout below see the node without
            // the finished process.
            CardEventProcessRegistry.Unregister(a_eventProcess as CardEventProcess, m_config.Node);

            // The discard check runs after every completion, including silent ones, before the
            // silent early return.
            var card = m_agent.Component as Card;
            if(card != null && DeckManager.Instance.IsDiscardContainer(card.Container))
            {
                m_invalid = true;
            }

            // Silent processes were never placed on the node, so they complete at once with no
            // card motion.
            if (CurrentProcess is SilentCardEventProcess)
            {
                base.OnCurrentProcessComplete(a_eventProcess, a_success);
                return;
            }

            var completedCard = CurrentProcess.Listener.GameObject.GetComponent<Card>();
            // isUnique stays true only if no process still registered on the node belongs to the
            // finished card. Example: if card X had two processes, finishing the first leaves X on
            // the node and it is not sent back.
            bool isUnique = true;
            CardEventProcessRegistry.CardProcessInfo cardInfo = CardEventProcessRegistry.GetProcessInfo(m_config.Node);
            for(int i = 0; i < cardInfo.ProcessesByCard.Count; ++i)
            {
                if(completedCard == cardInfo.ProcessesByCard[i].Card)
                {
                    isUnique = false;
                    break;
                }
            }

            bool isEndRevealComplete = false;
            if (isUnique)
            {
                CardContainer.RepositionData repositionData = new CardContainer.RepositionData();
                repositionData.Card = completedCard;
                repositionData.Callback = (MotionController m, MotionTarget t) => { OnCardReturned(m, t, a_success); };

                // An empty Processes list marks the final process. Its completion is deferred to
                // OnLastCardReturned, which runs after the card's return motion.
                isEndRevealComplete = Processes.Count == 0;
                if (isEndRevealComplete)
                {
                    repositionData.Callback = (MotionController m, MotionTarget t) => { OnLastCardReturned(m, t, a_success); };
                }

                // Any motion still running on the card is completed before the return motion
                // starts.
                if (completedCard.MotionController.HasTarget)
                {
                    completedCard.MotionController.CompleteTarget();
                }
                completedCard.Container.RepositionCard(repositionData);
            }

            if (completedCard.CardTemplate != null)
            {
                completedCard.CardTemplate.TriggerIdleAnim(CardTemplate.IdleAnim.Idle);
            }

            // Reposition cards
            for (int i = 0; i < cardInfo.ProcessesByCard.Count; ++i)
            {
                CardEventProcessRegistry.ProcessesByCard cardProcInfo = cardInfo.ProcessesByCard[i];

                // Each remaining card is laid out with the layout and reposition duration of its
                // own next process's config, which may belong to another queue's event.
                CardEventProcess next = cardProcInfo.NextProcess;

                CardContainer.ArrangeData arrangeData = new CardContainer.ArrangeData();
                arrangeData.Card = cardProcInfo.Card;
                arrangeData.Cards = cardInfo.UniqueCards;
                arrangeData.Parent = m_config.Node;
                arrangeData.Layout = next.Config.Layout;
                arrangeData.Duration = next.Config.RepositionDuration;

                CardContainer.ArrangeCard(arrangeData);
            }

            // For the final unique card, base completion has already been handed to the return
            // callback and must not run twice.
            if (!isEndRevealComplete)
            {
                base.OnCurrentProcessComplete(a_eventProcess, a_success);
            }
        }

        /// <summary>
        /// Unregisters every remaining process and sends its card back without waiting for motions
        /// or undarkening, then lets the base class abort.
        /// </summary>
        protected override void Abort()
        {
            foreach (CardEventProcess proc in Processes)
            {
                CardEventProcessRegistry.Unregister(proc, m_config.Node);

                // Reposition card
                var card = proc.Listener.GameObject.GetComponent<Card>();
                if (card != null)
                {
                    if (card.CardTemplate != null)
                    {
                        card.CardTemplate.TriggerIdleAnim(CardTemplate.IdleAnim.Idle);
                    }

                    CardContainer.RepositionData repositionData = new CardContainer.RepositionData();
                    repositionData.Card = card;
                    card.Container.RepositionCard(repositionData);
                }
            }

            base.Abort();
        }

        /// <summary>
        /// Stops the reveal effect and drops the motion from the pending set, so Ready turns true
        /// when the last card arrives.
        /// </summary>
        private void OnAddMotionComplete(Card a_card, CardContainer a_container, MotionTarget a_motionTarget)
        {
            a_card.TriggerEffect("event_reveal_stop");
            if(a_motionTarget != null)
            {
                m_motionTargets.Remove(a_motionTarget);
            }
        }

        /// <summary>
        /// Lights the card again once it is back in its container.
        /// </summary>
        private void OnCardReturned(MotionController a_motionController, MotionTarget a_motionTarget, bool a_success)
        {
            Card card = a_motionController.GetComponent<Card>();
            card.Darken(false);
        }

        private void OnLastCardReturned(MotionController a_motionController, MotionTarget a_motionTarget, bool a_success)
        {
            OnCardReturned(a_motionController, a_motionTarget, a_success);
            // Finishes the completion that was deferred until the last card came home.
            base.OnCurrentProcessComplete(CurrentProcess, a_success);
        }

        /// <summary>
        /// Checked in order: the global EventManager flag, then the config flag, then the
        /// listener's own answer for this agent.
        /// </summary>
        private bool IsSilent(IEventListener a_listener)
        {
            if (EventManager.Silent)
                return true;

            if (m_config.Silent)
                return true;

            return a_listener.IsSilent(m_agent);
        }
    }
}
