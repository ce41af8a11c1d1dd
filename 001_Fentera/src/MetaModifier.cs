using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// A lasting rule a card brings while the player holds it: its event listeners are subscribed when
/// the owning card is equipped and unsubscribed when it is unequipped.
/// </summary>
public abstract class MetaModifier : MonoBehaviour, ITaskHolder
{
    [SerializeField]
    private List<Fentera.EventListener> m_eventListeners = new List<Fentera.EventListener>();

    private Card m_owner;
    private bool m_attached;

    /// <summary>
    /// The card this modifier is attached through; null while detached.
    /// </summary>
    public Card Owner
    {
        get { return m_owner; }
    }


    /// <summary>
    /// The events that attach this modifier; a new list on every read, so overrides may add to it.
    /// </summary>
    public virtual List<Type> DefaultAttachEventTypes
    {
        get { return new List<Type>(); }
    }

    /// <summary>
    /// The events that detach this modifier; a new list on every read, so overrides may add to it.
    /// </summary>
    public virtual List<Type> DefaultDetachEventTypes
    {
        get { return new List<Type>(); }
    }

    public IEnumerable<Task> Tasks
    {
        get
        {
            for (int i = 0; i < m_eventListeners.Count; i++)
            {
                Fentera.EventListener listener = m_eventListeners[i];
                if (listener == null)
                {
                    continue;
                }
                foreach (Task task in listener.Tasks)
                {
                    yield return task;
                }
            }
        }
    }

    /// <summary>
    /// Attaches every meta modifier of a_card; cards without meta modifiers are ignored.
    /// </summary>
    public static void Subscribe(Card a_card)
    {
        IMetaModifierOwner owner = a_card as IMetaModifierOwner;
        if (owner == null || owner.MetaModifiers == null)
        {
            return;
        }
        for (int i = 0; i < owner.MetaModifiers.Count; i++)
        {
            MetaModifier metaModifier = owner.MetaModifiers[i];
            if (metaModifier != null)
            {
                metaModifier.Attach(a_card);
            }
        }
    }

    public static void Unsubscribe(Card a_card)
    {
        IMetaModifierOwner owner = a_card as IMetaModifierOwner;
        if (owner == null || owner.MetaModifiers == null)
        {
            return;
        }
        for (int i = 0; i < owner.MetaModifiers.Count; i++)
        {
            MetaModifier metaModifier = owner.MetaModifiers[i];
            if (metaModifier != null)
            {
                metaModifier.Detach();
            }
        }
    }

    /// <summary>
    /// Attaching twice does nothing.
    /// </summary>
    protected virtual void Attach(Card a_owner)
    {
        if (m_attached)
        {
            return;
        }
        m_owner = a_owner;
        m_attached = true;
        for (int i = 0; i < m_eventListeners.Count; i++)
        {
            Fentera.EventListener listener = m_eventListeners[i];
            if (listener != null)
            {
                listener.Init();
                Fentera.EventManager.Instance.Subscribe(listener);
            }
        }
    }

    protected virtual void Detach()
    {
        if (!m_attached)
        {
            return;
        }
        for (int i = 0; i < m_eventListeners.Count; i++)
        {
            Fentera.EventListener listener = m_eventListeners[i];
            if (listener != null)
            {
                Fentera.EventManager.Unsubscribe(listener);
            }
        }
        m_attached = false;
        m_owner = null;
    }

    protected virtual void OnDestroy()
    {
        Detach();
    }
}
