/*
 * A quality-level setting row that steps through Unity's quality levels with left/right input or
 * the two rotate buttons. The chosen index is kept in m_level and shown through the binding whose
 * name matches that level's name. It is saved to player prefs after each step; QualitySettings
 * itself is never changed here.
 */
using System;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(UISelectable))]
public class UIGraphicsSettingsQuality : MonoBehaviour
{
    /// <summary>
    /// Maps a quality level name, compared case-insensitively, to the localized string shown for
    /// it.
    /// </summary>
    [Serializable]
    public class Binding
    {
        public string QualityLevelName;
        public StringLink StringLink;
    }

    [SerializeField]
    Binding[] m_bindings;

    [SerializeField]
    UILabel m_valueLabel;

    [SerializeField]
    UIButton m_rotateLeft;

    [SerializeField]
    UIButton m_rotateRight;

    int m_level;

    public int Level
    {
        get { return m_level; }
    }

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
        // Clicks on the rotate buttons take the same path as left/right navigation.
        m_rotateLeft.onClick.Add(new EventDelegate(RotateLeft));
        m_rotateRight.onClick.Add(new EventDelegate(RotateRight));
    }

    /// <summary>
    /// m_level is read from the saved preference, else from QualitySettings, so the display starts
    /// from the quality the next start uses.
    /// </summary>
    void OnEnable()
    {
        m_level = PlayerPrefs.GetInt("UnityGraphicsQuality", QualitySettings.GetQualityLevel());
        UpdateValueText();
    }

    void Apply()
    {
        PlayerPrefs.SetInt("UnityGraphicsQuality", m_level);
    }

    void UpdateValueText()
    {
        // A level with no matching binding shows "??" instead of a localized name.
        var binding = m_bindings.FirstOrDefault(b => b.QualityLevelName.ToUpper() == QualitySettings.names[m_level].ToUpper());
        if (binding != null)
        {
            UIUtils.SetLabelText(m_valueLabel, binding.StringLink);
        }
        else
        {
            m_valueLabel.text = "??";
        }
    }

    void UpdateButtons()
    {
        m_rotateLeft.enabled = m_level != 0;
        m_rotateRight.enabled = m_level < QualitySettings.names.Length - 1;
    }

    void Navigate(InputButton a_inputButton)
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

    void RotateRight()
    {
        UIManager.Instance.TriggerEffect("pause_item_click");
        // The index is clamped, so stepping right at the top level keeps it there while still
        // playing the click and saving again; with 6 levels, 5 stays 5.
        m_level = Mathf.Clamp(m_level + 1, 0, QualitySettings.names.Length - 1);
        UpdateValueText();
        Apply();
    }

    void RotateLeft()
    {
        UIManager.Instance.TriggerEffect("pause_item_click");
        m_level = Mathf.Clamp(m_level - 1, 0, QualitySettings.names.Length - 1);
        UpdateValueText();
        Apply();
    }
}
