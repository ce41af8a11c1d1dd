/*
 * Runs a single ActionTask or an ActionList as the first step of a junction. OnEnter starts the
 * action with a completion callback, and OnComplete turns the reported success into the node
 * status before handing control to JunctionNode.OnEnter, which either stops the encounter tree on
 * failure or picks an out connection. Static and instance helpers search the held action and, when
 * it is an ActionList, its children for tasks of a given type or for one that is running. Keyword
 * icons for the graph view are gathered from every keyword-owning task, and validation appends the
 * action's blackboard string errors.
 */
using System;
using UnityEngine;
using ParadoxNotion.Design;
using ParadoxNotion.Serialization;
using NodeCanvas.Framework;
using System.Collections.Generic;


/// <summary>
/// A node that executes an ActionList and returns Sucess or Failure on JunctionNode exit.
/// </summary>
[Name("Action")]
[Icon("Action")]
public class ActionNode : JunctionNode, ITaskAssignable<ActionTask>
{
    /// <summary>
    /// Serialized backing field for Action; when null, OnEnter fails the node at once and
    /// DebugValidate skips the action check.
    /// </summary>
    [SerializeField, HideInInspector]
    public ActionTask m_action = null;

    //store the keyword associated with this action so we can show the relevant icon in graph view
    List<KeyValuePair<Texture2D, Color>> m_keywordIcons = new List<KeyValuePair<Texture2D, Color>>();

    public Task task
    {
        get { return Action; }
        set { Action = (ActionTask) value; }
    }

    ///<summary>The ActionTask that this node holds</summary>
    public ActionTask Action
    {
        get { return m_action; }
        set { m_action = value; }
    }

    /// <summary>
    /// Rebuilds the list on every read, so m_keywordIcons only holds the result of the latest read;
    /// an ActionList contributes the icons of each child in order, any other action contributes its
    /// own, and a null action yields an empty list.
    /// </summary>
    List<KeyValuePair<Texture2D, Color>> KeywordIcons
    {
        get
        {
            m_keywordIcons = new List<KeyValuePair<Texture2D, Color>>();

            if( m_action != null )
            {
                ActionList actionList = m_action as ActionList;

                if( actionList != null )
                {
                    foreach( ActionTask task in actionList.actions )
                    {
                        LoadKeywordIcons( task, m_keywordIcons );
                    }
                }
                else
                {
                    LoadKeywordIcons( m_action, m_keywordIcons );
                }
            }

            return m_keywordIcons;
        }
    }

    protected override void OnEnter( Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards )
    {
        // A missing action fails the node and returns without running the junction logic, so no
        // out connection is chosen here.
        if( Action == null )
        {
            status = Status.Failure;
            return;
        }

        // Running is set before the call so that, if the callback fires immediately, its Success
        // or Failure overwrites Running rather than the reverse.
        status = Status.Running;
        Action.ExecuteAction( a_agent, a_blackboard, a_nestedBlackboards, ( bool c ) => OnComplete( c, a_agent, a_blackboard, a_nestedBlackboards ) );
    }

    /// <summary>
    /// Yields matching children of an ActionList first, then the held action itself if it matches;
    /// for example with T = ActionTask and a list of two children, it yields both children and then
    /// the list.
    /// </summary>
    public static IEnumerable<T> GetActionsOfType<T>( ActionNode a_actionNode ) where T : ActionTask
    {
        if( a_actionNode.Action != null )
        {
            ActionList actionList = a_actionNode.Action as ActionList;
            if( actionList != null )
            {
                foreach( ActionTask action in actionList.actions )
                {
                    if( action is T )
                    {
                        yield return action as T;
                    }
                }
            }

            if( a_actionNode.Action is T )
            {
                yield return a_actionNode.Action as T;
            }
        }
    }
    
    /// <summary>
    /// Checks the held action before any list children and returns the first one that is of type T
    /// and running, or null when none is.
    /// </summary>
    public T GetRunningTask<T>() where T : ActionTask
    {
        //work out if an attached action is running
        T runningTask = Action as T;

        if( runningTask != null && runningTask.isRunning )
        {
            return runningTask;
        }

        ActionList actionList = Action as ActionList;

        if( actionList != null )
        {
            foreach( ActionTask action in actionList.actions )
            {
                runningTask = action as T;

                if( runningTask != null && runningTask.isRunning )
                {
                    return runningTask;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Calls JunctionNode.OnEnter directly rather than this class's override, so the action is not
    /// started again; that method stops the tree if the status is still Failure and otherwise
    /// continues along the first out connection whose condition passes.
    /// </summary>
    private void OnComplete( bool a_success, Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards )
    {
        status = a_success ? Status.Success : Status.Failure;
        //Send OnEnter again to let junction handle the JunctionNode transition
        base.OnEnter( a_agent, a_blackboard, a_nestedBlackboards );
    }

    protected override void OnPause()
    {
        if( Action != null )
        {
            Action.PauseAction();
        }
    }

    void LoadKeywordIcons( ActionTask a_actionTask, List<KeyValuePair<Texture2D, Color>> a_icons )
    {
        IKeywordOwner keywordOwner = a_actionTask as IKeywordOwner;

        if( keywordOwner != null )
        {
            IEnumerable<Keyword> distinctKeywords = Keywords.GetDistinctKeywords( keywordOwner );

            foreach( Keyword key in distinctKeywords )
            {
                KeywordData keywordData = Keywords.GetData( key );

                if( keywordData != null )
                {
                    // Resources.Load returns null when no texture exists at that path, so a pair
                    // can carry a null icon alongside its colour.
                    Texture2D icon = Resources.Load<Texture2D>( keywordData.EditorIcon );
                    a_icons.Add( new KeyValuePair<Texture2D, Color>( icon, keywordData.EditorIconColour ) );
                }
            }
        }
    }

    public override string DebugValidate( Encounter a_encounterPrefab )
    {
        string errors = base.DebugValidate( a_encounterPrefab );

        if( m_action != null )
        {
            string actionErrors = m_action.StringBBValidate( a_encounterPrefab );

            if( !string.IsNullOrEmpty( actionErrors ) )
            {
                // Errors are appended with a leading space after any from the base check, tagged
                // with this node's text and ID.
                errors += " " + ToString() + " ID: " + ID + " " + actionErrors;
            }
        }

        return errors;
    }
}
