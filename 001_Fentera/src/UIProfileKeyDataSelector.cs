/*
 * Lets the player cycle through a labelled list of options whose chosen value is stored as a
 * string under one key in the player profile. Start wires three inputs to Rotate: left/right
 * navigation, the optional rotate buttons and, when enabled, a click on the value. UpdateValue
 * then turns the stored string into an index, and UpdateLabel shows that option's text. Each
 * rotation writes the new option's Value to the profile and requests an async save. With an empty
 * option list the component disables itself before wiring anything, so the label is left
 * untouched.
 */
using System;

using UnityEngine;

public class UIProfileKeyDataSelector : MonoBehaviour
{
    [SerializeField]
    private int m_defaultIndex = 0;
    [SerializeField]
    private string m_valueKey = "SETTING_STATE";
    [SerializeField]
    private bool m_loopOptions = true;
    [SerializeField]
    private bool m_acceptClickOnValue = true;
    [SerializeField]
    private KeyValueOption[] m_options = new KeyValueOption[0];
    [SerializeField]
    private UILabel m_label = null;
    [SerializeField]
    private UIButton m_rotateLeft = null;
    [SerializeField]
    private UIButton m_rotateRight = null;

    /// <summary>
    /// Index into m_options of the option being shown. UpdateValue and Rotate set it, and
    /// ClampCurrentIndex wraps or clamps it.
    /// </summary>
    private int m_currentIndex = 0;

    public UISelectable Selectable
    {
        get
        {
            return GetComponent<UISelectable>();
        }
    }

    void Start()
    {
        if (m_options.Length == 0)
        {
            enabled = false;
            return;
        }

        Selectable.OnNavigateEvent += Navigate;

        if (m_rotateLeft != null)
        {
            m_rotateLeft.onClick.Add(new EventDelegate(RotateLeft));
        }

        if (m_rotateRight != null)
        {
            m_rotateRight.onClick.Add(new EventDelegate(RotateRight));
        }

        if (m_acceptClickOnValue)
        {
            // A click on the value always moves to the next option, the same as the right button.
            this.Selectable.SelectAction += (s) => this.RotateRight();
        }

        UpdateValue();
        UpdateLabel();
    }

    private void UpdateValue()
    {
        // When the key is missing, the default option's value is written and saved, so later reads
        // find a stored value.
        if (!ProfileManager.Instance.Profile.KeyData.HasStringKey(m_valueKey))
        {
            m_currentIndex = m_defaultIndex;
            string value = m_options[m_currentIndex].Value;
            Debug.Log("Profile data does not exist for key [" + m_valueKey + "], saving default: " + value);
            ProfileManager.Instance.Profile.KeyData.SetString(m_valueKey, value);
            ProfileManager.Instance.SaveAsync();
        }
        else
        {
            string profileValue = ProfileManager.Instance.Profile.KeyData.GetString(m_valueKey);
            bool keyFound = false;
            // Linear search for the stored string. If several options share a Value, the first
            // matching index wins.
            for (int index = 0; index < m_options.Length; ++index)
            {
                if (m_options[index].Value == profileValue)
                {
                    m_currentIndex = index;
                    keyFound = true;
                    break;
                }
            }

            // The stored string matches no current option. The index falls back to the default,
            // and the profile is overwritten only when the default index lies inside the list.
            if (!keyFound)
            {
                Debug.LogError("Key saved in player data not found in current UI options. Using default key instead.");
                m_currentIndex = m_defaultIndex;
                if (m_currentIndex >= 0 && m_currentIndex < m_options.Length)
                {
                    ProfileManager.Instance.Profile.KeyData.SetString(m_valueKey, m_options[m_currentIndex].Value);
                    ProfileManager.Instance.SaveAsync();
                }
            }
        }
    }

    private void UpdateLabel()
    {
        if (m_options.Length == 0)
            return;

        ClampCurrentIndex();
        // Clamping before indexing keeps the lookup in range even if m_currentIndex came from an
        // out-of-range default.
        UIUtils.SetLabelText(m_label, m_options[m_currentIndex].StringLink);
    }

    private void Navigate(InputButton a_inputButton)
    {
        switch (a_inputButton)
        {
            case InputButton.Left:
                RotateLeft();
                break;

            case InputButton.Right:
                RotateRight();
                break;
        }
    }

    private void RotateRight()
    {
        Rotate(1);
    }

    private void RotateLeft()
    {
        Rotate(-1);
    }

    private void Rotate(int a_direction)
    {
        m_currentIndex += a_direction;
        ClampCurrentIndex();

        // The value is written and saved before the label refreshes, so the profile always holds
        // the option being displayed.
        ProfileManager.Instance.Profile.KeyData.SetString(m_valueKey, m_options[m_currentIndex].Value);
        ProfileManager.Instance.SaveAsync();

        UpdateLabel();
    }

    private void ClampCurrentIndex()
    {
        // Wrapping example with 3 options: index 2 + 1 = 3 becomes 0, and 0 - 1 = -1 becomes 2.
        // Clicking on the value forces wrapping, because clicks only rotate right and would
        // otherwise stop at the last option.
        if (m_loopOptions || m_acceptClickOnValue)
        {
            if (m_currentIndex < 0)
            {
                m_currentIndex = m_options.Length - 1;
            }
            else if (m_currentIndex > m_options.Length - 1)
            {
                m_currentIndex = 0;
            }
        }
        else
        {
            // Without wrapping the index stays at the ends. With 3 options, 3 clamps to 2 and -1
            // clamps to 0.
            m_currentIndex = Mathf.Clamp(m_currentIndex, 0, m_options.Length - 1);
        }
    }

    /// <summary>
    /// One selectable option. Value is the string saved in the profile, and StringLink is the text
    /// shown on the label.
    /// </summary>
    [Serializable]
    private class KeyValueOption
    {
        public string Value = string.Empty;
        public StringLink StringLink = new StringLink();
    }
}
