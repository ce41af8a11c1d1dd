/*
 * An objective channel holds an ordered list of objectives and an index pointing at the current
 * one. Save and Load convert both to and from Fentera.Data records. Each objective tracks its own
 * state and picks singular or plural text from a blackboard integer. Listeners learn of changes
 * through OnObjectiveSet on the channel and OnSetState on each objective, and both fire only when
 * the value actually changes. Load expects the channel's objectives to exist already and restores
 * their states by position.
 */
using System;
using System.Collections.Generic;
using Fentera.Data;
using NodeCanvas.Framework;
using ParadoxNotion.Serialization;
using UnityEngine;

[Serializable]
public class ObjectiveChannel
{
    public delegate void ObjectiveDelegate(ObjectiveChannel a_channel, ObjectiveChannel.Objective a_objective);

    public enum VariableBehaviourType
    {
        Incremental,
        Decremental
    }

    [Serializable]
    public class Objective : ISerializationCallbackReceiver
    {
        public delegate void StateDelegate(StateType a_state);

        public enum StateType
        {
            InProgress,
            Failed,
            Complete
        }

        [IncludeParseVariables, SerializeField]
        private VariableString m_text = new VariableString();

        [IncludeParseVariables, SerializeField, HideInInspector]
        private VariableString m_pluralText = new VariableString();

        /// <summary>
        /// When m_pluralVarString holds JSON, OnAfterDeserialize replaces this parameter with one
        /// parsed from it.
        /// </summary>
        [SerializeField, HideInInspector]
        public BBParameter<int> m_pluralVar = new BBParameter<int>();

        [SerializeField, HideInInspector]
        public string m_pluralVarString;

        [SerializeField]
        private string m_spriteName;

        public VariableString SingleText
        {
            get { return m_text; }
        }

        public VariableString PluralText
        {
            get { return m_pluralText; }
        }

        public BBParameter<int> PluralVar
        {
            get { return m_pluralVar; }
            set { m_pluralVar = value; }
        }

        public string SpriteName
        {
            get { return m_spriteName; }
            set { m_spriteName = value; }
        }

        public StateType State
        {
            get { return m_state; }
        }

        private StateType m_state = StateType.InProgress;

        public StateDelegate OnSetState;

        public VariableString Text
        {
            get
            {
                // Example: the plural text is used when it has a key and the variable is set with
                // a value of 0 or 3. A value of 1, or an unset variable, gives the single text.
                return PluralText.HasKey && !PluralVar.isNull && !PluralVar.isNone && PluralVar.value != 1 ? PluralText : SingleText;
            }
        }

        public Fentera.Data.ObjectiveData Save()
        {
            var data = new Fentera.Data.ObjectiveData();
            // Only the state is saved, as its enum integer.
            data.State = (int) State;

            return data;
        }

        public void Load(Fentera.Data.ObjectiveData a_data)
        {
            // Sets the state directly without raising OnSetState.
            m_state = (StateType) a_data.State;
        }

        public void SetState(StateType a_state)
        {
            if (m_state != a_state)
            {
                m_state = a_state;
                if (OnSetState != null)
                {
                    OnSetState(m_state);
                }
            }
        }

        public void OnAfterDeserialize()
        {
            if (!string.IsNullOrEmpty(m_pluralVarString)) {
                m_pluralVar = JSONSerializer.Deserialize<BBParameter<int>>(m_pluralVarString);
            }
        }

        public void OnBeforeSerialize()
        {
        }
    }

    public List<Objective> Objectives
    {
        get { return m_objectives; }
    }

    public int Index
    {
        get { return m_index; }
    }

    public VariableBehaviourType VariableBehaviour
    {
        get { return m_variableBehaviour; }
        set { m_variableBehaviour = value; }
    }

    public StringLibrary StringLibrary
    {
        get { return m_stringLibrary; }
        set { m_stringLibrary = value; }
    }

    private StringLibrary m_stringLibrary;
    public Objective CurrentObjective
    {
        // The index starts at -1, so no objective is current until SetIndex moves it into range.
        // Out-of-range indexes also give null.
        get { return (m_index < 0 || m_index >= m_objectives.Count) ? null : Objectives[m_index]; }
    }

    [IncludeParseVariables, SerializeField]
    private List<Objective> m_objectives = new List<Objective>();

    public ObjectiveDelegate OnObjectiveSet;

    [SerializeField]
    private VariableBehaviourType m_variableBehaviour;

    private int m_index = -1;

    public ObjectiveChannel()
    {
        // A new channel always starts with one empty objective.
        m_objectives.Add(new Objective());
    }

    public Fentera.Data.ObjectiveChannelData Save()
    {
        var data = new Fentera.Data.ObjectiveChannelData();
        data.Index = m_index;

        for (int i = 0; i < Objectives.Count; i++)
        {
            data.ObjectiveData.Add(Objectives[i].Save());
        }

        return data;
    }

    public void Load(ObjectiveChannelData a_data)
    {
        // States are applied by position, so saved data with more entries than Objectives throws.
        for (int i = 0; i < a_data.ObjectiveData.Count; i++)
        {
            Objectives[i].Load(a_data.ObjectiveData[i]);
        }

        // The index is set after the states are loaded, so OnObjectiveSet listeners see the
        // restored states. If the saved index equals the current one, no event fires.
        SetIndex(a_data.Index);
    }

    public void SetIndex(int a_targetIndex)
    {
        if (m_index != a_targetIndex)
        {
            m_index = a_targetIndex;
            if (OnObjectiveSet != null)
            {
                OnObjectiveSet( this, CurrentObjective );
            }
        }
    }
}
