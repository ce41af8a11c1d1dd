namespace Fentera
{
    using NodeCanvas.Framework;
    using UnityEngine;

    /// <summary>
    /// One listener's part in a triggered event. The queue starts it, it triggers its listener (or
    /// fails it when the listener cannot trigger), and it reports back to the queue once the
    /// listener is done and at least MinDuration seconds have passed.
    /// </summary>
    public abstract class EventProcess : IEventTriggerContext
    {
        private Event m_event = null;
        private IEventListener m_listener = null;
        private EventProcessQueue m_queue = null;
        private float m_startTime = 0.0f;
        private bool m_started = false;
        private bool m_complete = false;

        protected EventProcess(Event a_event, IEventListener a_listener)
        {
            m_event = a_event;
            m_listener = a_listener;
        }

        public Event Event
        {
            get { return m_event; }
        }

        public IEventListener Listener
        {
            get { return m_listener; }
        }

        /// <summary>
        /// The shortest time in seconds the process takes, however quickly its listener finishes.
        /// </summary>
        public float MinDuration { get; protected set; }

        /// <summary>
        /// The event is the context its listeners are triggered in.
        /// </summary>
        public Object Object
        {
            get { return (object)m_event as Object; }
        }

        internal void Start(EventProcessQueue a_queue, Agent a_agent)
        {
            if (m_started)
            {
                return;
            }

            m_started = true;
            m_queue = a_queue;
            m_startTime = Time.time;
            Setup(a_agent);
        }

        /// <summary>
        /// Triggers the listener when it can trigger for the agent, otherwise fails it. Subclasses
        /// that present themselves first call this once they are ready.
        /// </summary>
        protected virtual void Setup(Agent a_agent)
        {
            if (m_listener != null && m_listener.CanTrigger(a_agent))
            {
                TriggerListener(a_agent);
            }
            else
            {
                FailTriggerListener(a_agent);
            }
        }

        protected virtual void TriggerListener(Agent a_agent)
        {
            m_listener.Trigger(a_agent, this, Complete);
        }

        protected virtual void FailTriggerListener(Agent a_agent)
        {
            Complete(false);
        }

        /// <summary>
        /// Reports the result to the queue, after waiting out what is left of MinDuration. Only
        /// the first report counts.
        /// </summary>
        protected void Complete(bool a_success)
        {
            if (m_complete)
            {
                return;
            }

            m_complete = true;

            float remaining = MinDuration - (Time.time - m_startTime);
            if (m_queue != null)
            {
                m_queue.OnProcessComplete(this, a_success, remaining);
            }
        }
    }

    /// <summary>
    /// A process with the settings of the event that made it.
    /// </summary>
    public abstract class EventProcess<TConfig> : EventProcess where TConfig : EventConfig
    {
        private TConfig m_config = null;

        protected EventProcess(Event a_event, IEventListener a_listener, TConfig a_config)
            : base(a_event, a_listener)
        {
            m_config = a_config;
        }

        public TConfig Config
        {
            get { return m_config; }
        }
    }
}
