namespace Fentera
{
    using NodeCanvas.Framework;
    using ParadoxNotion.Serialization;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Listens to the events named by its bindings. When one is triggered it can trigger if every
    /// external condition and its own condition task pass for the agent; triggering runs
    /// OnHandleTrigger when one is set, otherwise its action task, and reports the result through
    /// the callback.
    /// </summary>
    public class EventListener : MonoBehaviour, IEventListener, ITaskSystem, ITaskHolder, IKeywordOwner, ISerializationCallbackReceiver
    {
        public delegate bool ConditionDelegate(EventListener a_listener);

        public delegate void HandleTriggerDelegate(EventListener a_listener, Agent a_agent, Action<bool> a_callback);

        /// <summary>
        /// One event the listener listens to: that event type or any event derived from it.
        /// </summary>
        [Serializable]
        public class EventBinding
        {
            /// <summary>
            /// Full name of the event type.
            /// </summary>
            [SerializeField]
            private string m_eventType = null;

            private Type m_type = null;

            public EventBinding()
            {
            }

            public EventBinding(Type a_eventType)
            {
                m_type = a_eventType;
                m_eventType = a_eventType != null ? a_eventType.FullName : null;
            }

            public Type EventType
            {
                get
                {
                    if (m_type == null && !string.IsNullOrEmpty(m_eventType))
                    {
                        m_type = typeof(EventListener).Assembly.GetType(m_eventType) ?? Type.GetType(m_eventType);
                    }
                    return m_type;
                }
            }

            public bool Matches(Type a_eventType)
            {
                Type type = EventType;
                return type != null && type.IsAssignableFrom(a_eventType);
            }
        }

        [SerializeField]
        private List<EventBinding> m_eventBindings = new List<EventBinding>();

        [SerializeField]
        private ConditionTask m_condition = null;
        [SerializeField, HideInInspector]
        private string m_conditionString = null;

        [SerializeField]
        private ActionTask m_action = null;
        [SerializeField, HideInInspector]
        private string m_actionString = null;

        [SerializeField]
        private Blackboard _blackboard = null;

        /// <summary>
        /// A silent listener runs without presenting itself.
        /// </summary>
        [SerializeField]
        private bool m_silent = false;

        private List<ConditionDelegate> m_externalConditions = new List<ConditionDelegate>();
        private float m_timeStarted = 0.0f;

        /// <summary>
        /// Replaces the action task when set.
        /// </summary>
        public HandleTriggerDelegate OnHandleTrigger;

        /// <summary>
        /// Conditions added by the owners of the listener; all must pass for it to trigger.
        /// </summary>
        public List<ConditionDelegate> ExternalConditions
        {
            get { return m_externalConditions; }
        }

        /// <summary>
        /// Prepares the blackboard and binds the tasks to this listener. Called before the listener
        /// is subscribed.
        /// </summary>
        public virtual void Init()
        {
            if (_blackboard == null)
            {
                _blackboard = gameObject.GetComponent<Blackboard>();
                if (_blackboard == null)
                {
                    _blackboard = gameObject.AddComponent<Blackboard>();
                }
            }

            m_timeStarted = Time.time;
            SendTaskOwnerDefaults();
        }

        #region IEventListener

        public GameObject GameObject
        {
            get { return gameObject; }
        }

        public List<EventBinding> EventBindings
        {
            get { return m_eventBindings; }
        }

        public bool CanTrigger(Agent a_agent)
        {
            for (int i = 0; i < m_externalConditions.Count; ++i)
            {
                if (!m_externalConditions[i](this))
                {
                    return false;
                }
            }

            if (m_condition != null)
            {
                return m_condition.CheckCondition(a_agent, blackboard, nestedBlackboards);
            }

            return true;
        }

        public bool IsSilent(Agent a_agent)
        {
            return m_silent;
        }

        public void Trigger(Agent a_agent, IEventTriggerContext a_context, Action<bool> a_callback)
        {
            if (OnHandleTrigger != null)
            {
                OnHandleTrigger(this, a_agent, a_callback);
            }
            else if (m_action != null)
            {
                m_action.ExecuteAction(a_agent, blackboard, nestedBlackboards, (bool a_success) =>
                {
                    if (a_callback != null)
                    {
                        a_callback(a_success);
                    }
                });
            }
            else if (a_callback != null)
            {
                a_callback(true);
            }
        }

        #endregion

        #region ITaskHolder

        public IEnumerable<Task> Tasks
        {
            get
            {
                if (m_condition != null)
                {
                    yield return m_condition;
                    foreach (Task task in Task.GetTasks(m_condition))
                    {
                        yield return task;
                    }
                }

                if (m_action != null)
                {
                    yield return m_action;
                    foreach (Task task in Task.GetTasks(m_action))
                    {
                        yield return task;
                    }
                }
            }
        }

        #endregion

        #region IKeywordOwner

        /// <summary>
        /// The keywords of every task that has any.
        /// </summary>
        public IEnumerable<Keyword> Keywords
        {
            get
            {
                foreach (Task task in Tasks)
                {
                    IKeywordOwner keywordOwner = task as IKeywordOwner;
                    if (keywordOwner != null)
                    {
                        foreach (Keyword keyword in keywordOwner.Keywords)
                        {
                            yield return keyword;
                        }
                    }
                }
            }
        }

        #endregion

        #region ITaskSystem

        public Agent agent
        {
            get { return Agent.Make(this); }
        }

        public IBlackboard blackboard
        {
            get { return _blackboard; }
            set
            {
                if (!object.ReferenceEquals(_blackboard, value))
                {
                    _blackboard = (Blackboard)value;
                }
            }
        }

        public List<IBlackboard> nestedBlackboards
        {
            get { return null; }
        }

        public float elapsedTime
        {
            get { return Time.time - m_timeStarted; }
        }

        public UnityEngine.Object baseObject
        {
            get { return this; }
        }

        /// <summary>
        /// Binds every task to this listener as their owner.
        /// </summary>
        public void SendTaskOwnerDefaults()
        {
            foreach (Task task in Tasks)
            {
                task.SetOwnerSystem(this);
            }
        }

        public void SendEvent(EventData a_eventData)
        {
            if (a_eventData != null)
            {
                gameObject.SendMessage("OnCustomEvent", a_eventData, SendMessageOptions.DontRequireReceiver);
            }
        }

        #endregion

        #region ISerializationCallbackReceiver

        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// The tasks are rebuilt from their JSON strings; with runtime optimisations on, objects
        /// with a positive instance id skip this.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if (JSONSerializer.RuntimeOptimisations && GetInstanceID() > 0)
            {
                return;
            }

            if (!string.IsNullOrEmpty(m_conditionString))
            {
                m_condition = JSONSerializer.Deserialize<ConditionTask>(m_conditionString);
            }

            if (!string.IsNullOrEmpty(m_actionString))
            {
                m_action = JSONSerializer.Deserialize<ActionTask>(m_actionString);
            }
        }

        #endregion
    }

    /// <summary>
    /// A listener to events of kind TEvent; Init drops bindings to other events.
    /// </summary>
    public class EventListener<TEvent> : EventListener where TEvent : Event
    {
        public override void Init()
        {
            List<EventBinding> bindings = EventBindings;
            for (int i = bindings.Count - 1; i >= 0; --i)
            {
                Type eventType = bindings[i].EventType;
                if (eventType == null || !typeof(TEvent).IsAssignableFrom(eventType))
                {
                    Debug.LogWarning(name + ": binding to " + (eventType != null ? eventType.Name : "(unknown)") + " is not a " + typeof(TEvent).Name);
                    bindings.RemoveAt(i);
                }
            }

            base.Init();
        }
    }
}
