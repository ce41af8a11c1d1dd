/*
 * Holds one dialogue page: its text variants, the choices shown with it, and whether the inventory
 * may be shown. GetNextText hands out variants according to TextMode from a working pool that
 * refills from the content list whenever it runs dry. OnEnter resets only the call counter behind
 * AnyContentRemaining. Each option is checked against an optional condition, and a chosen option
 * is reported by index through OnExecuteOption.
 */
using UnityEngine;
using System.Collections.Generic;
using NodeCanvas.Framework;

[System.Serializable]
public class Page
{
    public enum TextVariationMode
    {
        Sequential,
        RandomExhaustive,
        Random
    }

    public delegate void OnExecuteOptionDelegate(int a_index);

    #region Option
    [System.Serializable]
    public class Option
    {
        public ConditionTask ConditionTask;

        [IncludeParseVariables]
        public VariableString UtilityText;

        public Option()
        {

        }

        /// <summary>
        /// With a library, the default Content is replaced by a new string whose key is registered
        /// in the library, and that entry is named a_contentName; with a null library, Content
        /// keeps its field default.
        /// </summary>
        public Option(StringLibrary a_stringLibrary, string a_contentName)
        {
            if (a_stringLibrary != null)
            {
                Content = new VariableString();
                a_stringLibrary.AddKey(Content);

                StringLibraryEntryInfo entryInfo = StringLibrary.GetEntryInfoByKey(Content.Key, a_stringLibrary);
                if( entryInfo != null )
                {
                    entryInfo.Entry.Name = a_contentName;
                }
            }
        }

        public Option(IStringLibraryReader a_reader)
        {
            Content = new VariableString(a_reader);
        }

        public bool Evaluate(Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards)
        {
            if( ConditionTask == null )
            {
                return true;
            }

            return ConditionTask.CheckCondition(a_agent, a_blackboard, a_nestedBlackboards);
        }

        public bool HideOnFailure;
        public bool IsUnfolded = true;

        [IncludeParseVariables]
        public VariableString Content = new VariableString();
    }
    #endregion

    #region Fields
    [SerializeField]
    public TextVariationMode m_textMode;

    [SerializeField]
    public bool m_useAllContent = false;

    [SerializeField]
    [IncludeParseVariables]
    public List<VariableString> m_contentList = new List<VariableString>();

    [SerializeField]
    [IncludeParseVariables]
    public List<Option> m_options = new List<Option>();

    [SerializeField]
    public bool m_canShowInventory = true;
    #endregion

    #region Properties
    public List<VariableString> ContentList
    {
        get { return m_contentList; }
        set { m_contentList = value; }
    }

    public TextVariationMode TextMode
    {
        get { return m_textMode; }
        set { m_textMode = value; }
    }

    public bool UseAllContent
    {
        get { return m_useAllContent; }
        set { m_useAllContent = value; }
    }

    public List<Option> Options
    {
        get { return m_options; }
    }

    public bool CanShowInventory
    {
        get { return m_canShowInventory; }
        set { m_canShowInventory = value; }
    }

    public OnExecuteOptionDelegate OnExecuteOption
    {
        get { return m_onExecuteOption; }
        set { m_onExecuteOption = value; }
    }

    public string SummaryKey
    {
        // Uses the key of the first content entry, or an empty string when there is none;
        // Encounter builds its summary from this.
        get { return m_contentList.Count <= 0 ? string.Empty : m_contentList[0].Key; }
    }
    #endregion

    List<VariableString> m_possibleText = new List<VariableString>();
    OnExecuteOptionDelegate m_onExecuteOption = null;
    int m_textCount = 0;
    /// <summary>
    /// Counts calls, not distinct texts: in Random mode it turns false after as many calls as there
    /// are entries, even if some texts repeated.
    /// </summary>
    public bool AnyContentRemaining { get { return m_textCount < m_contentList.Count; } }

    public void OnEnter()
    {
        // The pool of unused texts is kept, so a Sequential page with A, B, C that gave A before
        // re-entry gives B next.
        m_textCount = 0;
    }

    public VariableString GetNextText()
    {
        if (m_possibleText.Count == 0)
        {
            // Refilling copies the list, so the removals below never change m_contentList.
            m_possibleText = new List<VariableString>(m_contentList);
        }

        if(m_possibleText.Count == 0)
        {
            // Empty content gives null without counting a call.
            return null;
        }

        ++m_textCount;
        switch(m_textMode)
        {
            case TextVariationMode.Sequential:
            {
                VariableString nextPage = m_possibleText[0];
                m_possibleText.RemoveAt(0);
                return nextPage;
            }

            case TextVariationMode.RandomExhaustive:
            {
                // Unity's integer Range excludes the upper bound, so the index is always valid;
                // removing the pick means each text appears once before the pool refills.
                int index = UnityEngine.Random.Range(0, m_possibleText.Count);
                VariableString nextPage = m_possibleText[index];
                m_possibleText.RemoveAt(index);
                return nextPage;
            }

            case TextVariationMode.Random:
            {
                int index = UnityEngine.Random.Range(0, m_possibleText.Count);
                // Nothing is removed here, so texts can repeat and the pool never empties.
                return m_possibleText[index];
            }
        }

        return null;
    }

    public void ExecuteOption(int a_index)
    {
        if(OnExecuteOption != null)
        {
            OnExecuteOption(a_index);
        }
    }
}
