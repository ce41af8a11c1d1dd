/*
 * Holds a rule's title and description as variable strings, resolved through a StringLibrary
 * component on the same GameObject. On enable it binds its blackboard parameters to the
 * IBlackboard component found there, via BBParameter.SetBBFields.
 */
using NodeCanvas.Framework;
using UnityEngine;

public class RuleSummary : MonoBehaviour
{
    [IncludeParseVariables, SerializeField]
    private VariableString m_titleVariableString = new VariableString();

    [IncludeParseVariables, SerializeField]
    private VariableString m_descriptionVariableString = new VariableString();

    private StringLibrary m_stringLibrary;

    private IBlackboard m_blackboard;

    public VariableString TitleVariableString
    {
        get { return m_titleVariableString; }
    }

    public VariableString DescriptionVariableString
    {
        get { return m_descriptionVariableString; }
    }

    public string Title { get { return TitleVariableString.GetValue(StringLibrary); } }

    public string Description { get { return DescriptionVariableString.GetValue(StringLibrary); } }

    public StringLibrary StringLibrary
    {
        get
        {
            // Cached after the first successful lookup. When the component is missing, each access
            // searches again.
            if (m_stringLibrary == null)
            {
                m_stringLibrary = GetComponent<StringLibrary>();
            }
            return m_stringLibrary;
        }
    }

    public IBlackboard Blackboard
    {
        get
        {
            if (m_blackboard == null)
            {
                m_blackboard = GetComponent<IBlackboard>();
            }
            return m_blackboard;
        }
    }

    private void OnEnable()
    {
        // Rebinding on every enable refreshes the fields against the blackboard each time the
        // object is activated.
        UpdateBBFields();
    }

    public void UpdateBBFields()
    {
        BBParameter.SetBBFields(this, Blackboard);
    }

}
