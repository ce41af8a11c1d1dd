using UnityEngine;

/// <summary>
/// A variable string kept on an object, so dialogues and menus can point at a text whose variables
/// are filled in where it is shown.
/// </summary>
public class VariableStringComponent : MonoBehaviour, IStringLibraryReader
{
    [SerializeField]
    private VariableString m_variableString = new VariableString();

    public string Key
    {
        get { return m_variableString.Key; }
    }

    public bool HasKey
    {
        get { return m_variableString.HasKey; }
    }

    public void SetKey(string a_key, StringLibrary a_stringLibrary)
    {
        m_variableString.SetKey(a_key, a_stringLibrary);
    }

    public void SetKey(IStringLibraryReader a_reader, StringLibrary a_stringLibrary)
    {
        m_variableString.SetKey(a_reader, a_stringLibrary);
    }

    public string GetValue(StringLibrary a_stringLibrary)
    {
        return m_variableString.GetValue(a_stringLibrary);
    }
}
