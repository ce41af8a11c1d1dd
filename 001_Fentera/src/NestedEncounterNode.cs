/*
 * Runs a separate encounter inside this tree and then branches on its own conditions. The prefab
 * is resolved from its asset bundle link on first use and cached, while the running copy is
 * supplied from outside through SetEncounterInstance. OnEnter points the copy at the calling
 * encounter, applies the blackboard primer and starts it; when it finishes, OnNestedComplete marks
 * the node successful, unsubscribes choices, moves the nested tree's queued announcements into
 * this tree and continues along the first out connection whose condition is null or passes. Task
 * holders, cards and card holders are forwarded from the prefab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ParadoxNotion;
using NodeCanvas.Framework;
using ParadoxNotion.Design;


/// <summary>
/// Encounter type node that allows running an encounter as a conditional node.
/// </summary>
[Name( "Nested Encounter" )]
[Icon( "BT" )]
public class NestedEncounterNode : ConditionNode, ITaskHolderProxy, ICardHolder, ICardHolderProxy
{
    [SerializeField, HideInInspector]
    [AssetBundleLink( typeof( Encounter ), "encounters", true )]
    public AssetBundleLinkContainer m_encounterPrefab = new AssetBundleLinkContainer();

    [SerializeField, HideInInspector]
    public List<ConditionTask> m_conditions = new List<ConditionTask>();

    /// <summary>
    /// Values written into the running copy's blackboard on each entry, just before it starts.
    /// </summary>
    [SerializeField, HideInInspector, IncludeParseVariables]
    public BlackboardPrimer m_bbPrimer = new BlackboardPrimer();

    Encounter               m_loadedEncounterPrefab     = null;
    /// <summary>
    /// Set through SetEncounterInstance; OnEnter dereferences it without
    /// checking for null.
    /// </summary>
    Encounter               m_encounter                 = null;              //our instanced copy of the encounter to allow for reentrancy


    public Encounter Encounter
    {
        get { return m_encounter; }
    }

    public override List<ConditionTask> Conditions
    {
        get { return m_conditions; }
    }

    public Encounter EncounterPrefab
    {
        get
        {
            // Only a non-null result is cached; if resolving gives null, the link is resolved
            // again on the next read.
            if( m_loadedEncounterPrefab == null )
            {
                m_loadedEncounterPrefab = m_encounterPrefab.Resolve<Encounter>();
            }

            return m_loadedEncounterPrefab;
        }
    }
    
    /// <summary>
    /// Prefers the running copy's blackboard, falls back to the prefab's when no copy has been set,
    /// and gives null when neither exists.
    /// </summary>
    public IBlackboard NestedBlackboard
    {
        get
        {
            return Encounter != null ? Encounter.blackboard : (EncounterPrefab != null ? EncounterPrefab.blackboard : null);
        }
    }

    /// <summary>
    /// A null condition placeholder is inserted at the new connection's index only when the list is
    /// shorter than the connections, keeping both aligned by index.
    /// </summary>
    public override void OnChildConnected( int a_index )
    {
        if( m_conditions.Count < outConnections.Count )
        {
            m_conditions.Insert( a_index, null );
        }
    }

    public override void OnChildDisconnected( int a_index )
    {
        m_conditions.RemoveAt( a_index );
    }

    protected override void OnEnter( Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards )
    {
        Encounter encounterPrefab = EncounterPrefab;
        //If the prefab isn't valid early out
        if( encounterPrefab == null || encounterPrefab.graph == null )
        {
            // With no usable prefab the node completes at once as a success and still branches on
            // its conditions, so the tree is not left waiting.
            OnNestedComplete( a_agent, a_blackboard, a_nestedBlackboards );
            return;
        }

        status = Status.Running;

        //Now start the newly created encounter
        Encounter parentEncounter = a_agent.Component as Encounter;
        // Parent and primed values are in place before StartBehaviour, so the nested encounter
        // starts with them; its completion callback is what later reaches OnNestedComplete.
        Encounter.ParentEncounter = parentEncounter;
        m_bbPrimer.Apply( Encounter.blackboard );
        Encounter.StartBehaviour( parentEncounter, parentEncounter.Source, () => OnNestedComplete( a_agent, a_blackboard, a_nestedBlackboards ) );
    }

    public void SetEncounterInstance( Encounter a_instance )
    {
        m_encounter = a_instance;
    }

    private void OnNestedComplete( Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards )
    {
        // Success is set whatever the nested encounter did; only this node's conditions decide the
        // branch.
        status = Status.Success;

        if( Encounter != null )
        {
            Encounter.UnsubscribeToChoices( a_agent.Component as Encounter, Encounter.graph );
        }

        EncounterTree encounter = Encounter != null ? Encounter.graph as EncounterTree : null;
        if( encounter != null )
        {
            // Announcements keep their order in this tree's queue; clearing the nested queue
            // afterwards stops a later run of the same copy from passing them on again.
            foreach( Announcement announcement in encounter.AnnouncementQueue )
            {
                EncounterTree.QueueAnnouncement( announcement );
            }
            encounter.ClearAnnouncements();
        }

        //Now get the tree to move to the next page;
        int outConnectionIndex = GetOutConnectionIndex( a_agent, a_blackboard, a_nestedBlackboards );
        // A -1 index from GetOutConnectionIndex is passed through when no condition matches.
        EncounterTree.Continue( outConnectionIndex );
    }

    /// <summary>
    /// Enumerates lazily, so the prefab is resolved only when iteration starts, and yields nothing
    /// when it cannot be resolved; GetCards and GetCardHolders follow the same pattern.
    /// </summary>
    public IEnumerable<ITaskHolder> GetTaskHolders()
    {
        Encounter encounterPrefab = EncounterPrefab;
        if( encounterPrefab != null )
        {
            foreach( ITaskHolder taskHolder in encounterPrefab.GetTaskHolders() )
            {
                yield return taskHolder;
            }
        }
    }

    public override string DebugValidate( Encounter a_encounterPrefab )
    {
        string errors = base.DebugValidate( a_encounterPrefab );

        Encounter encounter = EncounterPrefab;
        if( encounter == null )
        {
            // Reported when the link cannot be resolved, the case in which OnEnter skips the
            // nested run.
            errors += " " + ToString() + " ID: " + ID + " NestedEncounterNode m_encounterPrefab is null!";
        }

        return errors;
    }

    public IEnumerable<Card> GetCards()
    {
        Encounter encounterPrefab = EncounterPrefab;
        if( encounterPrefab != null )
        {
            foreach( Card card in encounterPrefab.GetCards() )
            {
                yield return card;
            }
        }
    }

    public IEnumerable<ICardHolder> GetCardHolders()
    {
        Encounter encounterPrefab = EncounterPrefab;

        if( encounterPrefab != null )
        {
            foreach( ICardHolder cardHolder in encounterPrefab.GetCardHolders() )
            {
                yield return cardHolder;
            }
        }
    }
}
