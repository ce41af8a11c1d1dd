namespace Fentera
{
    using NodeCanvas.Framework;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Keeps the subscribed listeners and the event instances, and triggers events: each trigger
    /// hands the listeners bound to the event, in subscription order, to the event's process
    /// queue. The event instances are the Event components under this object; a kind not found
    /// there is added on first use. The static instance is set in Awake and cleared in OnDestroy.
    /// </summary>
    public class EventManager : MonoBehaviour
    {
        public enum EventSuppressionMode
        {
            /// <summary>
            /// Only the listeners of meta modifiers are triggered, e.g. while a saved run is
            /// restored.
            /// </summary>
            AllButMeta,

            /// <summary>
            /// Events run without presenting themselves.
            /// </summary>
            Silent
        }

        private static EventManager s_instance = null;

        private static int s_allButMetaCount = 0;
        private static int s_silentCount = 0;

        private readonly List<IEventListener> m_listeners = new List<IEventListener>();
        private readonly Dictionary<Type, Event> m_events = new Dictionary<Type, Event>();

        public static EventManager Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// True while the Silent suppression is on.
        /// </summary>
        public static bool Silent
        {
            get { return s_silentCount > 0; }
        }

        private void Awake()
        {
            s_instance = this;
        }

        private void OnDestroy()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }
        }

        /// <summary>
        /// Suppressions nest: each SuppressEvents needs its UnsuppressEvents.
        /// </summary>
        public static void SuppressEvents(EventSuppressionMode a_mode)
        {
            switch (a_mode)
            {
                case EventSuppressionMode.AllButMeta:
                    ++s_allButMetaCount;
                    break;
                case EventSuppressionMode.Silent:
                    ++s_silentCount;
                    break;
            }
        }

        public static void UnsuppressEvents(EventSuppressionMode a_mode)
        {
            switch (a_mode)
            {
                case EventSuppressionMode.AllButMeta:
                    s_allButMetaCount = Mathf.Max(0, s_allButMetaCount - 1);
                    break;
                case EventSuppressionMode.Silent:
                    s_silentCount = Mathf.Max(0, s_silentCount - 1);
                    break;
            }
        }

        /// <summary>
        /// A new agent object of type T for an event to carry and its listeners to modify.
        /// </summary>
        public static T GetAgent<T>() where T : class
        {
            return (T)Activator.CreateInstance(typeof(T));
        }

        /// <summary>
        /// Adds the listener; a listener already subscribed is not added twice.
        /// </summary>
        public void Subscribe(IEventListener a_listener)
        {
            if (a_listener != null && !m_listeners.Contains(a_listener))
            {
                m_listeners.Add(a_listener);
            }
        }

        public static void Unsubscribe(IEventListener a_listener)
        {
            if (s_instance != null)
            {
                s_instance.m_listeners.Remove(a_listener);
            }
        }

        /// <summary>
        /// Triggers the event of type T with no agent.
        /// </summary>
        public static void Trigger<T>(Action<Agent> a_callback) where T : Event
        {
            Trigger<T>(Agent.Null, a_callback);
        }

        /// <summary>
        /// Triggers the event of type T for the agent; the callback gets the agent once every
        /// listener is done. With no listener to run, the callback comes on the next frame.
        /// </summary>
        public static void Trigger<T>(Agent a_agent, Action<Agent> a_callback) where T : Event
        {
            Agent agent = a_agent != null ? a_agent : Agent.Null;

            EventManager eventManager = s_instance;
            if (eventManager == null)
            {
                Debug.LogWarning("EventManager: no instance, " + typeof(T).Name + " not triggered");
                if (a_callback != null)
                {
                    a_callback(agent);
                }
                return;
            }

            List<IEventListener> listeners = eventManager.GetListeners(typeof(T));
            if (listeners.Count == 0)
            {
                eventManager.StartCoroutine(eventManager.CallbackNextFrame(agent, a_callback));
                return;
            }

            Event triggeredEvent = eventManager.GetEvent<T>();
            triggeredEvent.Trigger(agent, listeners, a_callback);
        }

        /// <summary>
        /// The listeners bound to the event type, in subscription order; while AllButMeta is on,
        /// only those of meta modifiers.
        /// </summary>
        private List<IEventListener> GetListeners(Type a_eventType)
        {
            List<IEventListener> listeners = new List<IEventListener>();
            bool metaOnly = s_allButMetaCount > 0;

            for (int i = 0; i < m_listeners.Count; ++i)
            {
                IEventListener listener = m_listeners[i];
                if (listener == null || !IsBound(listener, a_eventType))
                {
                    continue;
                }

                if (metaOnly && !IsMeta(listener))
                {
                    continue;
                }

                listeners.Add(listener);
            }

            return listeners;
        }

        private static bool IsBound(IEventListener a_listener, Type a_eventType)
        {
            List<EventListener.EventBinding> bindings = a_listener.EventBindings;
            if (bindings == null)
            {
                return false;
            }

            for (int i = 0; i < bindings.Count; ++i)
            {
                if (bindings[i] != null && bindings[i].Matches(a_eventType))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsMeta(IEventListener a_listener)
        {
            GameObject gameObject = a_listener.GameObject;
            return gameObject != null && gameObject.GetComponentInParent<MetaModifier>() != null;
        }

        private T GetEvent<T>() where T : Event
        {
            Event found;
            if (m_events.TryGetValue(typeof(T), out found) && found != null)
            {
                return (T)found;
            }

            T instance = GetComponentInChildren<T>(true);
            if (instance == null)
            {
                instance = gameObject.AddComponent<T>();
            }

            m_events[typeof(T)] = instance;
            return instance;
        }

        private IEnumerator CallbackNextFrame(Agent a_agent, Action<Agent> a_callback)
        {
            yield return null;

            if (a_callback != null)
            {
                a_callback(a_agent);
            }
        }
    }
}
