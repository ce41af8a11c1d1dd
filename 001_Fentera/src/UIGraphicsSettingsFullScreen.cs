/*
 * A fullscreen on/off setting row. Left, right or select on the selectable flips fullscreen at the
 * current resolution, and the label shows the on or off string.
 */
using UnityEngine;

[RequireComponent(typeof(UISelectable))]
public class UIGraphicsSettingsFullScreen : MonoBehaviour
{
    [SerializeField]
    UILabel m_valueLabel;

    [SerializeField]
    StringLink m_onString;

    [SerializeField]
    StringLink m_offString;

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
        Selectable.SelectAction += (s) => Toggle();

        UpdateValueText();
    }

    void Update()
    {
        // Read every frame because Screen.fullScreen can change outside this control and may not
        // report the new mode right after SetResolution.
        UpdateValueText();
    }

    public static void Apply(bool value)
    {
        Screen.SetResolution(Screen.width, Screen.height, value);
        // The chosen mode is stored as 1 or 0 under this player prefs key.
        PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", value ? 1 : 0);
    }

    void UpdateValueText()
    {
        var actualString = !Screen.fullScreen ? m_offString : m_onString;
        UIUtils.SetLabelText(m_valueLabel, actualString);
    }

    void Navigate(InputButton a_inputButton)
    {
        switch (a_inputButton)
        {
            case InputButton.Left:
            case InputButton.Right:
                Toggle();
                break;
        }
    }

    void Toggle()
    {
        Apply(!Screen.fullScreen);
    }
}
