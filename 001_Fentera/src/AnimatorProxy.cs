/*
 * Wraps a Mecanim Animator so that game code sets triggers and parameters and registers per-state
 * enter and exit callbacks through one object. Callbacks are keyed by the hash of a state name or
 * tag and are matched against the hashes that AnimatorEvents reports. Triggers set through Trigger
 * are remembered in a two-slot ring, and any still pending are reset on the second LateUpdate
 * after being set. This is a plain class, so Unity does not call LateUpdate or OnGUI; the owner
 * must forward them every frame.
 */
using Fentera;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Object = UnityEngine.Object;

public class AnimatorProxy
{
    public delegate void AnimationEnteredDelegate();
    public delegate void AnimationExitedDelegate(AnimatorStateInfo? a_stateInfo);

    /// <summary>
    /// Requires an AnimatorEvents component on the animator's object, because both state handlers
    /// are attached to it here.
    /// </summary>
    public AnimatorProxy(Animator a_animator)
    {
        m_mecanimator = a_animator;

        AnimatorEvents animatorEvents = m_mecanimator.GetComponent<AnimatorEvents>();
        animatorEvents.OnStateEnter += OnStateEnter;
        animatorEvents.OnStateExit += OnStateExit;

        m_triggersSet = new HashSet<string>[TriggerFrames];
        for (int i = 0; i < TriggerFrames; ++i)
        {
            m_triggersSet[i] = new HashSet<string>();
        }
    }

    public Animator Animator { get { return m_mecanimator; } }
    public Transform transform { get { return m_mecanimator.transform; } }

    /// <summary>
    /// Compiled out, together with its call sites, unless PROXY_LOG is defined. When it is defined,
    /// it appends one frame-stamped line per message to a per-animator file named from the instance
    /// ID.
    /// </summary>
    [Conditional("PROXY_LOG")]
    public void LogFile(object message)
    {
        if (message == null)
            return;

        using (var file = System.IO.File.AppendText("proxy" + m_mecanimator.GetInstanceID() + ".log"))
        {
            file.WriteLine(Time.frameCount + " " + message);
        }
    }

    public AnimatorEvents GetAnimatorEvents()
    {
        return m_mecanimator.GetComponent<AnimatorEvents>();
    }

    /// <summary>
    /// Records the trigger in the current slot so LateUpdate can reset it later if the animator has
    /// not consumed it.
    /// </summary>
    public void Trigger(string a_value)
    {
        m_mecanimator.SetTrigger(a_value);
        m_triggersSet[m_triggersFrame].Add(a_value);
    }

    /// <summary>
    /// Cleans only the current slot, so a copy recorded in the other slot is still reset by
    /// LateUpdate.
    /// </summary>
    public void ResetTrigger(string a_value)
    {
        m_mecanimator.ResetTrigger(a_value);
        m_triggersSet[m_triggersFrame].Remove(a_value);
    }

    public void SetFloat(int a_variableId, float a_value)
    {
        m_mecanimator.SetFloat(a_variableId, a_value);
    }

    public void SetBool(string a_variableName, bool a_value)
    {
        m_mecanimator.SetBool(a_variableName, a_value);
    }

    public void SetBool(int a_variableId, bool a_value)
    {
        m_mecanimator.SetBool(a_variableId, a_value);
    }

    /// <summary>
    /// The key is the string's hash, which OnStateEnter compares with both state short names and
    /// tags. There is one delegate per key: a new one replaces the old, and null unregisters.
    /// </summary>
    public void SetStateEnteredDelegate(string a_state, AnimationEnteredDelegate a_enteredDelegate)
    {
        int stateHashId = Animator.StringToHash(a_state);
        if (a_enteredDelegate != null)
        {
            m_enteredDelegates[stateHashId] = a_enteredDelegate;
        }
        else
        {
            m_enteredDelegates.Remove(stateHashId);
        }
    }

    /// <summary>
    /// A state can fire two callbacks, one keyed by its short name and one keyed by its tag. The
    /// tag lookup is skipped when the state's tag is the empty string.
    /// </summary>
    private void OnStateEnter(AnimatorStateInfo a_stateInfo)
    {
        AnimationEnteredDelegate enteredDelegate;
        if (m_enteredDelegates.TryGetValue(a_stateInfo.shortNameHash, out enteredDelegate))
        {
            enteredDelegate();
        }

        if (!a_stateInfo.IsTag(String.Empty) && m_enteredDelegates.TryGetValue(a_stateInfo.tagHash, out enteredDelegate))
        {
            enteredDelegate();
        }
    }

    /// <summary>
    /// Mirrors OnStateEnter and hands the exiting state's info to each matched callback.
    /// </summary>
    private void OnStateExit(AnimatorStateInfo a_stateInfo)
    {
        AnimationExitedDelegate exitedDelegate;
        if (m_exitedDelegates.TryGetValue(a_stateInfo.shortNameHash, out exitedDelegate))
        {
            exitedDelegate(a_stateInfo);
        }

        if (!a_stateInfo.IsTag(String.Empty) && m_exitedDelegates.TryGetValue(a_stateInfo.tagHash, out exitedDelegate))
        {
            exitedDelegate(a_stateInfo);
        }
    }

    public void SetStateExitedDelegate(string a_state, AnimationExitedDelegate a_exitedDelegate)
    {
        int stateHashId = Animator.StringToHash(a_state);
        if (a_exitedDelegate != null)
        {
            m_exitedDelegates[stateHashId] = a_exitedDelegate;
        }
        else
        {
            m_exitedDelegates.Remove(stateHashId);
        }
    }

    public void SetGlobalSpeed(float a_f)
    {
        m_mecanimator.speed = a_f;
    }

    public float GetGlobalSpeed()
    {
        return m_mecanimator.speed;
    }

    public float GetFloat(string a_name)
    {
        return m_mecanimator.GetFloat(a_name);
    }

    public void OnGUI()
    {
    }

    /// <summary>
    /// Advances the slot, then resets and empties it. A trigger set in slot 0 survives the first
    /// call, which moves to slot 1, and is reset on the second, which returns to slot 0.
    /// </summary>
    public void LateUpdate()
    {
        m_triggersFrame = (m_triggersFrame + 1) % TriggerFrames;
        foreach (string trigger in m_triggersSet[m_triggersFrame])
        {
            m_mecanimator.ResetTrigger(trigger);
        }
        m_triggersSet[m_triggersFrame].Clear();
    }

    private Animator m_mecanimator;

    private Dictionary<int, AnimationExitedDelegate> m_exitedDelegates = new Dictionary<int, AnimationExitedDelegate>();
    private Dictionary<int, AnimationEnteredDelegate> m_enteredDelegates = new Dictionary<int, AnimationEnteredDelegate>();

    /// <summary>
    /// A trigger that is not consumed is reset on the TriggerFrames-th LateUpdate after it was set.
    /// </summary>
    private const int TriggerFrames = 2;

    private HashSet<string>[] m_triggersSet;
    private int m_triggersFrame;
}
