namespace Fentera
{
    using NodeCanvas.Framework;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A kind of game event. The EventManager holds one instance of each kind; triggering it hands
    /// the subscribed listeners to a new process queue, which runs them in order for the agent.
    /// </summary>
    public abstract class Event : MonoBehaviour
    {
        private EventProcessQueue m_processQueue = null;

        /// <summary>
        /// The queue of the latest trigger while it runs; null otherwise.
        /// </summary>
        public EventProcessQueue ProcessQueue
        {
            get
            {
                if (m_processQueue != null && m_processQueue.IsComplete)
                {
                    m_processQueue = null;
                }
                return m_processQueue;
            }
        }

        /// <summary>
        /// When false, listeners that cannot trigger for the agent are left out instead of being
        /// shown failing.
        /// </summary>
        protected virtual bool ShowFailedTriggers
        {
            get { return true; }
        }

        /// <summary>
        /// Runs the listeners for the agent and calls back with the agent once they are all done.
        /// </summary>
        internal void Trigger(Agent a_agent, List<IEventListener> a_listeners, Action<Agent> a_callback)
        {
            List<IEventListener> listeners = a_listeners;
            if (!ShowFailedTriggers)
            {
                listeners = new List<IEventListener>();
                for (int i = 0; i < a_listeners.Count; ++i)
                {
                    if (a_listeners[i].CanTrigger(a_agent))
                    {
                        listeners.Add(a_listeners[i]);
                    }
                }
            }

            m_processQueue = CreateQueue(a_agent, listeners, a_callback);
        }

        protected abstract EventProcessQueue CreateQueue(Agent a_agent, List<IEventListener> a_listeners, Action<Agent> a_callback);
    }

    /// <summary>
    /// An event whose triggers run in queues of type TQueue.
    /// </summary>
    public abstract class Event<TQueue> : Event where TQueue : EventProcessQueue
    {
        protected abstract TQueue CreateProcessQueue(Agent a_agent, List<IEventListener> a_listeners, Action<Agent> a_callback);

        protected override EventProcessQueue CreateQueue(Agent a_agent, List<IEventListener> a_listeners, Action<Agent> a_callback)
        {
            return CreateProcessQueue(a_agent, a_listeners, a_callback);
        }
    }
}
