/*
 * Action task that, in Apply mode, hooks every event listener on the player's companion card that
 * binds a minigame event, and in Revert mode unhooks them. Hooking adds an external condition to
 * each such listener and subscribes a proxy Listener with the event manager. The proxies are kept
 * in an AloneTaskHelper component on the tree owner's object so a later Revert run can find them.
 * The added condition passes only while the proxy's own CanTrigger is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fentera;
using NodeCanvas.Framework;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion.Design;

[System.Serializable]
[Name("Alone")]
[Category("Bespoke")]
public class AloneTask : ActionTask
{
    public enum Mode
    {
        Apply,
        Revert
    }

    [SerializeField] [HideInInspector] 
    public Mode m_mode;

    /// <summary>
    /// Proxy registered with the event manager for a companion listener; it reports the wrapped
    /// listener's bindings and silence, and its Trigger only reports success without running the
    /// wrapped listener.
    /// </summary>
    public class Listener : IEventListener
    {
        public Listener(AloneTask a_owner, EventListener a_eventListener,  EventListener.ConditionDelegate a_condition)
        {
            m_owner = a_owner;
            m_eventListener = a_eventListener;
            m_condition = a_condition;
        }

        public EventListener EventListener { get { return m_eventListener; } }

        public bool IgnoreCondition { get { return m_ignoreCondition; } }

        public void Subscribe()
        {
            m_eventListener.ExternalConditions.Add(m_condition);

            EventManager.Instance.Subscribe(this);
        }

        public void Unsubscribe()
        {
            m_eventListener.ExternalConditions.Remove(m_condition);

            EventManager.Unsubscribe(this);
        }

        #region IEventListener

        public GameObject GameObject
        {
            get { return m_owner.ownerSystem.agent.gameObject; }
        }

        public List<EventListener.EventBinding> EventBindings
        {
            get { return m_eventListener.EventBindings; }
        }

        public bool IsSilent(NodeCanvas.Framework.Agent a_agent)
        {
            return m_eventListener.IsSilent(a_agent);
        }

        /// <summary>
        /// Raises m_ignoreCondition around the wrapped CanTrigger so CheckCondition lets this one
        /// check pass, then lowers it again.
        /// </summary>
        public bool CanTrigger(NodeCanvas.Framework.Agent a_agent)
        {
            m_ignoreCondition = true;
            bool result = m_eventListener.CanTrigger(a_agent);
            m_ignoreCondition = false;
            return result;
        }

        public void Trigger(NodeCanvas.Framework.Agent a_agent, IEventTriggerContext a_context, System.Action<bool> a_callback)
        {
            a_callback.Invoke(true);
        }

        #endregion

        private AloneTask m_owner = null;
        private EventListener m_eventListener = null;
        private EventListener.ConditionDelegate m_condition = null;
        private bool m_ignoreCondition = false;
    }

    public AloneTask()
    {

    }

    /// <summary>
    /// Game object of the component that owns the tree, or null when the owner system is missing or
    /// not a Component.
    /// </summary>
    private GameObject OwnerGameObject
    {
        get
        {
            if(ownerSystem != null)
            {
                Component component = ownerSystem.baseObject as Component;
                if(component != null)
                {
                    return component.gameObject;
                }
            }

            return null;
        }
    }

    protected override void OnExecute()
    {
        switch (m_mode)
        {
            case Mode.Apply:
                Apply();
                break;
            case Mode.Revert:
                Revert();
                break;
            default:
                // Only the two modes are handled; any other value throws before EndAction.
                throw new System.NotSupportedException();
        }
            
        EndAction();
    }

    private void Apply()
    {
        CompanionCard card = Player.Instance.CompanionCard;
        if(card == null)
        {
            return;
        }

        GameObject gameObject = OwnerGameObject;
        if(gameObject == null)
        {
            return;
        }

        // The helper is created on first Apply and reused, so repeated Apply runs add further
        // proxies to the same list.
        AloneTaskHelper helper = gameObject.GetComponent<AloneTaskHelper>();
        if(helper == null)
        {
            helper = gameObject.AddComponent<AloneTaskHelper>();
        }

        Type minigameEventType = typeof(IMinigameEvent);

        List<EventListener> eventListeners = card.EventListeners;
        for(int i=0; i<eventListeners.Count; ++i)
        {
            EventListener eventListener = eventListeners[i];
            // Only listeners with at least one binding whose event type implements IMinigameEvent
            // are wrapped.
            if(eventListener.EventBindings.Any(b => minigameEventType.IsAssignableFrom(b.EventType)))
            {
                Listener listener = new Listener(this, eventListener, CheckCondition);
                listener.Subscribe();
                helper.Listeners.Add(listener);
            }
        }
    }

    private void Revert()
    {
        GameObject gameObject = OwnerGameObject;
        if (gameObject != null)
        {
            AloneTaskHelper helper = gameObject.GetComponent<AloneTaskHelper>();
            if (helper != null)
            {
                List<Listener> listeners = helper.Listeners;
                for (int i = 0; i < listeners.Count; ++i)
                {
                    Listener listener = listeners[i];
                    listener.Unsubscribe();
                }
                // The list is cleared after unsubscribing, so a second Revert does nothing.
                listeners.Clear();
            }
        }
    }

    /// <summary>
    /// Returns the matching proxy's IgnoreCondition, which is true only during its CanTrigger; with
    /// no owner object or helper it returns false, and for a listener with no proxy it returns
    /// true.
    /// </summary>
    private bool CheckCondition(EventListener a_eventListener)
    {
        GameObject gameObject = OwnerGameObject;
        if (gameObject == null)
        {
            return false;
        }

        AloneTaskHelper helper = gameObject.GetComponent<AloneTaskHelper>();
        if (helper == null)
        {
            return false;
        }

        List<Listener> listeners = helper.Listeners;
        for (int i = 0; i < listeners.Count; ++i)
        {
            Listener listener = listeners[i];
            if (listener.EventListener == a_eventListener)
            {
                return listener.IgnoreCondition;
            }
        }

        return true;
    }
}

/// <summary>
/// Holds the proxies made by Apply on the owner object, so Apply and Revert runs share them.
/// </summary>
public class AloneTaskHelper : MonoBehaviour
{
    private List<AloneTask.Listener> m_listeners = new List<AloneTask.Listener>();
    public List<AloneTask.Listener> Listeners { get { return m_listeners; } }
}
