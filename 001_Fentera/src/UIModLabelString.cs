/*
 * Picks one of two localized strings for the attached UILabel, depending on whether the game runs
 * on the Steam platform. The choice is reapplied in Awake and every time the component is enabled.
 */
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
        // Mods are installed only through the Steam platform.
        var library = Game.GetPlatform() == Game.Platform.Steam ? m_stringWithModSupport : m_stringWithoutModSupport;
        UIUtils.SetLabelText(Label, library);
    }
}
