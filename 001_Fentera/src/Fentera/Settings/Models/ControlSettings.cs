/*
 * Holds controller and mouse options: a button-icon override, vibration, and confining the cursor
 * to the window. Applying sets the cursor lock mode and passes the active input device to
 * ControllerAtlasManager's device-change handler. GetOverrideInputDeviceStyle swaps a detected
 * device style for a forced one.
 */
using System;
using UnityEngine;
using Fentera.Settings;
using Fentera.Cameras;
using Fentera.UI;
using InControl;
using Fentera.Quality;

namespace Fentera.Settings.Models
{
	[Serializable]
	public class ControlSettings : BaseSettings
	{
		public ControlSettings() {}

		public override void OnApply()
        {
			// The flag is read from SettingsManager's ControlSettings instance, not from this
			// object's field, so applying a different instance still uses the manager's value.
			Cursor.lockState = (SettingsManager.Instance.ControlSettings.ConfineCursorToWindow == false) ? CursorLockMode.None : CursorLockMode.Confined;

            //in case these have been changed via the in game config controls screen (rebind)
            ControllerAtlasManager.Instance.InputManagerOnOnActiveDeviceChanged(InputManager.ActiveDevice);
        }

        public override string Name
        {
            get { return "8d2cd542-bdcb-4c4d-91d9-c06fa62d6ba3"; }
        }

        public override string Icon
        {
            get { return "gui_settings_controls_icon"; }
        }

        /// <summary>
        /// The field has no initializer, so it starts at Auto, the first enum member; its five
        /// option name keys match the five members in count.
        /// </summary>
        [SettingName("cc4516a4-d5b8-4c49-95bb-8f04616dd2e1"), SettingPCOnly]
        [SettingOptionNames("413a32cf-c8c4-49a4-a31c-f84bc2c23f97", "7e76dd6d-85bf-4a47-8260-56fc45233cca", "4bf42c9a-b14f-49ce-88da-6807f466fd30", "512d962b-fd84-48e9-91bb-6f8ace947eab", "87522d61-15b0-4b4d-8354-f44b59629e1a")]
        public ButtonIcons ButtonIconsOverride;

        public enum ButtonIcons
        {
            Auto,
            DS3,
            DS4,
            X360,
            XONE
        }

        [SettingName("6a89d858-9885-4bcc-8ea2-3bd09ef8d4dc"), SettingStoredInProfile]
        public bool Vibration = true;

        [SettingName("8f9b1bd6-0b8b-4505-be2b-39176a9aafeb"), SettingStoredInProfile, SettingPCOnly]
        public bool ConfineCursorToWindow = true;

        /// <summary>
        /// Auto returns the given style unchanged; any other value replaces it, so DS4 with an Xbox
        /// 360 pad gives PlayStation4. A value outside the enum also falls through unchanged.
        /// </summary>
        public InputDeviceStyle GetOverrideInputDeviceStyle(InputDeviceStyle a_inputDeviceStyle)
        {
            switch (ButtonIconsOverride)
            {
                case ButtonIcons.Auto:
                    break;
                case ButtonIcons.DS3:
                    a_inputDeviceStyle = InputDeviceStyle.PlayStation3;
                    break;
                case ButtonIcons.DS4:
                    a_inputDeviceStyle = InputDeviceStyle.PlayStation4;
                    break;
                case ButtonIcons.X360:
                    a_inputDeviceStyle = InputDeviceStyle.Xbox360;
                    break;
                case ButtonIcons.XONE:
                    a_inputDeviceStyle = InputDeviceStyle.XboxOne;
                    break;
            }

            return a_inputDeviceStyle;
        }
    }
}
