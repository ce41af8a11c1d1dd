/*
 * Settings screen that shows the panels matching the active device's class and style, and toggles
 * vibration stored in the player profile. Each time the screen is shown, Refresh repeats the panel
 * match and updates the labels. The vibration item flips the stored value, updates its label and
 * saves.
 */
using System;
using UnityEngine;
using InControl;
using Fentera.Data;

public class ControllerScreen : SettingsScreen
{
    [Serializable]
    public class PanelBinding
    {
        public InputDeviceClass Class;
		public InputDeviceStyle[] Style;
        public GameObject Panel;
    }

    [SerializeField]
    private PanelBinding[] m_panelBindings;

    [SerializeField]
    private PauseMenuButton m_controllerItem;

    [SerializeField]
    private UILabel m_controllerLabel;

    [SerializeField]
    private PauseMenuButton m_vibrationItem;

    [SerializeField]
    private UILabel m_vibrationLabel;

    [SerializeField]
    private StringLink m_controllerEnabledString;

    [SerializeField]
    private StringLink m_controllerDisabledString;

    [SerializeField]
    private StringLink m_vibrationEnabledString;

    [SerializeField]
    private StringLink m_vibrationDisabledString;

    protected override void Awake()
    {
        base.Awake();

        if (m_controllerItem)
        {
            m_controllerItem.OverrideOnClick = (b) => { this.OnController(); };
        }

        if (m_vibrationItem)
        {
            m_vibrationItem.OverrideOnClick = (b) => { this.OnVibration(); };
        }
    }

    public override void OnTransitionStart(Menu a_menu, bool a_showing)
    {
        base.OnTransitionStart(a_menu, a_showing);

        if (a_showing)
        {
            this.Refresh();
        }
    }

    public void Refresh()
    {
        var activeDevice = InputManager.ActiveDevice;

        for (var i = 0; i < m_panelBindings.Length; ++i)
        {
            var panel = m_panelBindings[i];

            // A panel is active only when the device class matches and the device style is in its
            // Style list. Several panels can be active at once if their bindings overlap, and none
            // if nothing matches.
            var active = false;

            // check device class
            if (activeDevice.DeviceClass == panel.Class)
            {
                // check device style
                foreach (InputDeviceStyle style in panel.Style)
                {
                    if (style == activeDevice.DeviceStyle)
                    {
                        active = true;
                    }
                }
            }

            panel.Panel.SetActive(active);
        }

        this.UpdateControllerLabel();
        this.UpdateVibrationLabel();
    }

    
    private void OnController()
    {
        this.Refresh();
    }

    public void UpdateControllerLabel()
    {
        if (m_controllerLabel)
        {
        }
    }

    private void OnVibration()
    {
        var profile = ProfileManager.Instance.Profile.KeyData;

        // A missing key reads as 1, so vibration counts as on by default; 1 becomes 0 and any
        // other stored value becomes 1. For example, a fresh profile reads 1 and stores 0.
        int vibrate = profile.GetInt("VIBRATION", 1);

        profile.SetInt("VIBRATION", vibrate == 1 ? 0 : 1);

        this.UpdateVibrationLabel();

        // The label is updated before the save, so it shows the new value straight away.
        ProfileManager.Instance.SaveAsync(true);
    }

    private void UpdateVibrationLabel()
    {
        // Only a stored value of exactly 1 shows the enabled text.
        bool vibrate = ProfileManager.Instance.Profile.KeyData.GetInt("VIBRATION", 1) == 1;

        StringLink l = vibrate ? m_vibrationEnabledString : m_vibrationDisabledString;

        UIUtils.SetLabelText(m_vibrationLabel, l, UIManager.StringLibrary);
    }
}
