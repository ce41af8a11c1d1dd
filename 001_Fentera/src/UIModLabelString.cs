using UnityEngine;

public class UIModLabelString : MonoBehaviour
{
    [SerializeField]
    StringLink m_stringWithModSupport = null;
    [SerializeField]
    StringLink m_stringWithoutModSupport = null;

    UILabel Label
    {
        get
        {
            return GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Set in both Awake and OnEnable so the label text is refreshed each time the object is
    /// re-enabled.
    /// </summary>
    void Awake()
    {
        SetLabelString();
    }

    void OnEnable()
    {
        SetLabelString();
    }

    void SetLabelString()
    {
        var library = m_stringWithModSupport;
        UIUtils.SetLabelText(Label, library);
    }
}
