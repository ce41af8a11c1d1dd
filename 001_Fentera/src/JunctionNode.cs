/*
 * Chooses the next branch of an encounter tree: after the base entry step it stops the tree if the
 * node failed, otherwise it takes the first out connection whose condition is null or passes and
 * continues there. The m_conditions list is kept index-aligned with out connections by the connect
 * and disconnect hooks, and an optional blackboard index brackets that step by adjusting the
 * inherited ignoreChecked counter.
 */
using System;
using System.Collections.Generic;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;
using NodeCanvas.Framework;

[Serializable]
[Name( "Junction" )]
[Icon( "Selector" )]
public class JunctionNode : ConditionNode
{
    [SerializeField, HideInInspector]
    public List<ConditionTask> m_conditions = new List<ConditionTask>();

    /// <summary>
    /// Only read when it names a blackboard variable; with no variable bound, the min and max
    /// bounds are ignored.
    /// </summary>
    [SerializeField,HideInInspector]
    public BBParameter<int> m_index = 0;
    [SerializeField, HideInInspector]
    public int m_minIndex = 0;
    [SerializeField, HideInInspector]
    public int m_maxIndex = 50;

    int m_lastIndex = -1;
    GUIStyle m_junctionTextStyle;

    /// <summary>
    /// Built on first use by copying the skin's label style, so the centring and word wrap do not
    /// alter the shared label style.
    /// </summary>
    GUIStyle JunctionTextStyle
    {
        get
        {
            if( m_junctionTextStyle == null )
            {
                m_junctionTextStyle = new GUIStyle( GUI.skin.GetStyle( "label" ) );
                m_junctionTextStyle.alignment = TextAnchor.UpperCenter;
                m_junctionTextStyle.wordWrap = true;
            }

            return m_junctionTextStyle;
        }
    }

    public override string DebugValidate( Encounter a_encounterPrefab )
    {
        string errors = base.DebugValidate( a_encounterPrefab );

        for( int i = 0; i < m_conditions.Count; i++ )
        {
            if( m_conditions[i] == null && i < m_conditions.Count - 1 )
                break; // There is a connection without a condition and it is not at the end

            if( m_conditions[i] != null && i == m_conditions.Count - 1 )
                break; //All connections have conditions and this is the last one
        }

        return errors;
    }

    public override List<ConditionTask> Conditions
    {
        get { return m_conditions; }
    }

    /// <summary>
    /// A null placeholder keeps conditions aligned with connections by index and counts as always
    /// passing; it is only inserted when the list is shorter, so no duplicate is added.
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
        if( m_index != null && !m_index.isNone && !String.IsNullOrEmpty( m_index.name ) )
        {
            m_lastIndex = m_index.value;
            ignoreChecked++;
            // Values outside m_minIndex..m_maxIndex reset the counter; with the defaults 0 and 50,
            // a value of 51 sets ignoreChecked to 0.
            if( m_lastIndex > m_maxIndex || m_lastIndex < m_minIndex )
            {
                ignoreChecked = 0;
            }
        }

        base.OnEnter( a_agent, a_blackboard, a_nestedBlackboards );

        //If action failed, junction cannot proceed
        if( status == Status.Failure )
        {
            EncounterTree.Stop();
            return;
        }

        // Can be -1 when no condition passes, and that value is still passed on to Continue.
        int outConnectionIndex = GetOutConnectionIndex( a_agent, a_blackboard, a_nestedBlackboards );
        OnConditionSuccess( outConnectionIndex );

        if( m_index != null && !m_index.isNone && !String.IsNullOrEmpty( m_index.name ) )
        {
            if( m_lastIndex != m_index.value )
            {
                m_lastIndex = m_index.value;
            }
            // Undoes the earlier increment, clamped so the counter never goes below zero.
            ignoreChecked = Mathf.Clamp( ignoreChecked - 1, 0, int.MaxValue );
        }

        return;
    }
}
