/*
 * Shows and flips a boolean setting that is stored as an integer (0 or 1) under a key in the
 * player profile. Start hooks left, right and select to Toggle, then loads the value, writing and
 * saving the default first if the key is absent. Each toggle updates the on/off label, writes the
 * new value and requests an async save.
 */
using System;

using UnityEngine;

public class UIProfileKeyDataToggle : MonoBehaviour
{
    [SerializeField]
    private string m_valueKey = "SETTING_ENABLED";
    [SerializeField]
    private bool m_defaultValue = true;
    [SerializeField]
    private UILabel m_valueLabel = null;
    [SerializeField]
    private StringLink m_onString = null;
    [SerializeField]
    private StringLink m_offString = null;

    private bool m_value = false;

    public UISelectable Selectable
    {
        get
        {
            return GetComponent<UISelectable>();
        }
    }

    void Start()
    {
        Selectable.OnNavigateEvent += Navigate;
        Selectable.SelectAction += (s) => this.Toggle();
        UpdateValue();
    }

    void OnEnable()
    {

    }

    private void UpdateValue()
    {
        if (!ProfileManager.Instance.Profile.KeyData.HasIntKey(m_valueKey))
        {
            Debug.Log("Profile data does not exist for key [" + m_valueKey + "], saving default: " + m_defaultValue);
            ProfileManager.Instance.Profile.KeyData.SetInt(m_valueKey, Convert.ToInt16(m_defaultValue));
            ProfileManager.Instance.SaveAsync();
        }

        // The default also serves as GetInt's fallback. Convert.ToBoolean maps any nonzero stored
        // integer to true.
        m_value = Convert.ToBoolean(ProfileManager.Instance.Profile.KeyData.GetInt(m_valueKey, Convert.ToInt16(m_defaultValue)));
        UpdateValueText();
    }

    private void UpdateValueText()
    {
        UIUtils.SetLabelText(m_valueLabel, m_value ? m_onString : m_offString);
    }

    private void Navigate(InputButton a_inputButton)
    {
        switch (a_inputButton)
        {
            case InputButton.Left:
            // With only two states, both directions do the same thing.
            case InputButton.Right:
                Toggle();
                break;
        }
    }

    private void Toggle()
    {
        m_value = !m_value;
        UpdateValueText();
        ProfileManager.Instance.Profile.KeyData.SetInt(m_valueKey, Convert.ToInt16(m_value));
        ProfileManager.Instance.SaveAsync();
    }
}
