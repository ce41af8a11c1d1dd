using System;
using System.IO;
using UnityEngine;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using ParadoxNotion.Serialization;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// A Page Node represents a collection of Options and Pieces of content, displayed to the player as a panel of information.
/// Previously each page node was separate. Now the functionality has moved to here.
/// </summary>
[Name( "Page" )]
[Icon( "Condition" )]
public class PageNode : ConditionNode, ISerializationCallbackReceiver
{
    [SerializeField, HideInInspector]
    [IncludeParseVariables]
    public Page m_page = new Page();


    public delegate void PageNodeDelegate( EncounterTree a_tree, PageNode a_pageNode );

    [HideInInspector]
    public PageNodeDelegate OnEntered;

    [SerializeField, HideInInspector]
    public int m_pageNodeId = -1;
    private int m_pageContentIndex;
    private int m_pageContentStartingIndex;
    private int m_optionIndex;
    private int m_optionStartingIndex;
    private string m_pageName;
    private int m_pageNameNodeId = -1;

    public Page Page { get { return m_page; } }
    public int PageNodeId { get { return m_pageNodeId; } set { m_pageNodeId = value; } }

    public override List<ConditionTask> Conditions
    {
        get
        {
            // Built freshly on each access from the options, so index i is option i's condition.
            // Editing the returned list does not change the page.
            return m_page.Options.Select( o => o.ConditionTask ).ToList();
        }
    }

    public override int maxOutConnections
    {
        get { return -1; } //infinite
    }

    /// <summary>
    /// Each new connection gets an Option whose key is named after the connection index, and then
    /// all option keys are renumbered.
    /// </summary>
    public override void OnChildConnected( int a_index )
    {
        if( m_page.Options.Count < outConnections.Count )
        {
            //Add new Option
            Page.Option pageOption = new Page.Option( StringLibrary, GetOptionName( a_index ) );
            m_page.Options.Insert( a_index, pageOption );
            UpdateOptionNames( StringLibrary );
        }
    }

    public override void OnChildDisconnected( int a_index )
    {
        // The option's strings are removed from the library before the option itself is dropped so
        // no keys are orphaned.
        Page.Option pageOption = m_page.Options[a_index];
        //Remove option strings
        StringLibrary.RemoveKey( pageOption.Content, false );
        StringLibrary.RemoveKey( pageOption.UtilityText, false );
        //Remove option
        m_page.Options.RemoveAt( a_index );
        //Resort keys
        UpdateOptionNames( StringLibrary );
    }

    public override void OnDuplicate( Node a_sourceNode, bool[] a_outInfo )
    {
        PageNode sourcePageNode = a_sourceNode as PageNode;

        // The duplicate takes a fresh page id so its string keys do not clash with the source's.
        m_pageNodeId = EncounterTree.LastPageNodeId = EncounterTree.LastPageNodeId + 1;

        //Duplicate content before Options
        for( int i = 0; i < m_page.ContentList.Count; i++ )
        {
            VariableString content = m_page.ContentList[i];
            content.Duplicate( sourcePageNode.StringLibrary, StringLibrary );
            StringLibrary.Rename( content.Key, GetContentName( i ) );
        }

        //Duplicate Options and remove ones of the same key that aren't connected
        //We must also iterate backwards here to make sure simple options are removed before those with the same key
        for( int i = m_page.Options.Count - 1; i >= 0; i-- )
        {
            Page.Option option = m_page.Options[i];

            option.Content.Duplicate( sourcePageNode.StringLibrary, StringLibrary );
            if( option.UtilityText != null )
            {
                option.UtilityText.Duplicate( sourcePageNode.StringLibrary, StringLibrary );
            }

            // Options not flagged in a_outInfo, or all options when it is null, are dropped along
            // with their duplicated strings.
            if( a_outInfo == null || !a_outInfo[i] )        //If this connection's condition pass then this is the LAST option!
            {
                StringLibrary.RemoveKey( option.Content, true );
                if( option.UtilityText != null )
                {
                    StringLibrary.RemoveKey( option.UtilityText, true );
                }

                m_page.Options.RemoveAt( i );
            }
        }

        UpdateOptionNames( StringLibrary );
    }

    //We need to set the pages correctly
    protected override void OnEnter( Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards )
    {
        m_page.OnEnter();

        if( OnEntered != null )
        {
            OnEntered( EncounterTree, this );
        }

        // Choices drive the transition; the node stays Running until an option executes.
        m_page.OnExecuteOption += OnConditionSuccess;
        status = Status.Running;
    }

    /// <summary>
    /// While UseAllContent is set and content remains, the page re-enters instead of leaving.
    /// </summary>
    protected override void OnConditionSuccess( int a_index )
    {
        //If the first group Option was completed loop back to the content
        if( m_page.UseAllContent && m_page.AnyContentRemaining )
        {
            if( OnEntered != null )
            {
                OnEntered( EncounterTree, this );
            }
        }
        else //All options and content were completed move us on
        {
            // Unsubscribes before leaving so a later entry does not add a second handler.
            m_page.OnExecuteOption -= OnConditionSuccess;
            base.OnConditionSuccess( a_index );
        }
    }

    #region Cleanup
    public override void OnDestroy()
    {
        base.OnDestroy();

        StringLibrary stringLibrary = StringLibrary;

        if( stringLibrary != null )
        {
            foreach( VariableString content in m_page.ContentList )
            {
                stringLibrary.RemoveKey( content, false );
            }

            foreach( Page.Option option in m_page.Options )
            {
                stringLibrary.RemoveKey( option.Content, false );
                stringLibrary.RemoveKey( option.UtilityText, false );
            }
        }
    }

    /// <summary>
    /// Renames each option key to its index name, such as P007.A for index 0 when
    /// MathUtils.IntToChar(0) is "A". A key that is already renamed is skipped so shared keys are
    /// only renamed once.
    /// </summary>
    void UpdateOptionNames( StringLibrary a_stringLibrary )
    {
        List<string> renamedList = new List<string>();
        List<VariableString> contentList = new List<VariableString>( m_page.Options.Select( o => o.Content ) );

        for( int i = 0; i < contentList.Count; i++ )
        {
            VariableString content = contentList[ i ];
            if( !renamedList.Contains( content.Key ) )
            {
                string key = GetOptionName( i );
                a_stringLibrary.Rename( contentList[ i ].Key, key );
                renamedList.Add( content.Key );
            }
        }
        a_stringLibrary.Refresh();
    }

    /// <summary>
    /// For example, with page id 7 and index 2 the name is "P007." followed by
    /// MathUtils.IntToChar(2).
    /// </summary>
    string GetOptionName( int a_index )
    {
        return GetPageName() + "." + MathUtils.IntToChar( a_index );
    }

    /// <summary>
    /// For example, with page id 7 and index 3 the name is "P007.3".
    /// </summary>
    string GetContentName( int a_index )
    {
        return GetPageName() + "." + a_index;
    }

    /// <summary>
    /// The name is cached and rebuilt only when m_pageNodeId changes; ids below 1000 are zero
    /// padded to three digits.
    /// </summary>
    string GetPageName()
    {
        if( m_pageNameNodeId != m_pageNodeId )
        {
            m_pageNameNodeId = m_pageNodeId;
            m_pageName = "P" + m_pageNodeId.ToString( "000" );
        }

        return m_pageName;
    }

    #endregion

    #region File Serialization
    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        //If we've deserialized an old tree assign some ids here
        if( m_pageNodeId < 0 )
        {
            m_pageNodeId = EncounterTree.LastPageNodeId = EncounterTree.LastPageNodeId + 1;
        }
    }
    #endregion

    public override string DebugValidate( Encounter a_encounterPrefab )
    {
        string errors = base.DebugValidate( a_encounterPrefab );

        return errors;
    }
}
