using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Serialization;
using UnityEngine;

/// <summary>
/// What a fortune card does: an action task run on the card's object, usually a stat task that
/// also names and describes the card (an IFortuneTask).
/// </summary>
public class Fortune : MonoBehaviour, ITaskSystem, ITaskHolder, IKeywordOwner, ISerializationCallbackReceiver
{
    [SerializeField]
    private ActionTask m_actionTask = null;
    [SerializeField, HideInInspector]
    private string m_actionTaskString = null;
    [SerializeField]
    private Blackboard _blackboard = null;

    private float m_timeStarted = 0.0f;

    private void OnEnable()
    {
        SendTaskOwnerDefaults();
    }

    /// <summary>
    /// Runs the task; the callback comes when it ends, at once when there is no task.
    /// </summary>
    public void Execute(Action a_callback)
    {
        if (m_actionTask == null)
        {
            if (a_callback != null)
            {
                a_callback();
            }
            return;
        }

        m_timeStarted = Time.time;
        SendTaskOwnerDefaults();

        m_actionTask.ExecuteAction(agent, blackboard, nestedBlackboards, (bool a_success) =>
        {
            if (a_callback != null)
            {
                a_callback();
            }
        });
    }

    /// <summary>
    /// The first task, the action task or one nested in it, that describes the fortune; null when
    /// none does.
    /// </summary>
    public IFortuneTask GetIFortuneTask()
    {
        foreach (Task task in Tasks)
        {
            IFortuneTask fortuneTask = task as IFortuneTask;
            if (fortuneTask != null)
            {
                return fortuneTask;
            }
        }

        return null;
    }

    #region ITaskHolder

    /// <summary>
    /// The action task and then its subtasks; nothing when no task is set.
    /// </summary>
    public IEnumerable<Task> Tasks
    {
        get
        {
            if (m_actionTask != null)
            {
                yield return m_actionTask;

                foreach (Task task in Task.GetTasks(m_actionTask))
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

    /// <summary>
    /// The card the fortune sits on, else the fortune itself.
    /// </summary>
    public Agent agent
    {
        get
        {
            Card card = GetComponent<Card>();
            return card != null ? Agent.Make(card) : Agent.Make(this);
        }
    }

    /// <summary>
    /// Its own blackboard when one is set, else the card's.
    /// </summary>
    public IBlackboard blackboard
    {
        get
        {
            if (_blackboard != null)
            {
                return _blackboard;
            }

            Card card = GetComponent<Card>();
            return card != null ? card.Blackboard : null;
        }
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
    /// Binds the action task and every nested task to this fortune as their owner.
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
    /// The action task is rebuilt from its JSON string; with runtime optimisations on, objects with
    /// a positive instance id skip this.
    /// </summary>
    public void OnAfterDeserialize()
    {
        if (string.IsNullOrEmpty(m_actionTaskString))
        {
            return;
        }

        if (JSONSerializer.RuntimeOptimisations && GetInstanceID() > 0)
        {
            return;
        }

        m_actionTask = JSONSerializer.Deserialize<ActionTask>(m_actionTaskString);
    }

    #endregion
}
