/*
 * Switches a proxy UI atlas to the sprite set for the active controller's style, so button icons
 * match the controller in use. It listens for active device changes while enabled, and Instance
 * returns the most recently awakened component.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;

public class ControllerAtlasManager : MonoBehaviour
{
    [System.Serializable]
    public class AtlasMapping
    {
        public UIAtlas atlas;
        /// <summary>
        /// The device styles that should use this mapping's atlas.
        /// </summary>
        public InputDeviceStyle[] ids;
    }

    [SerializeField]
    private UIAtlas m_proxyAtlas;
    [SerializeField]
    private List<AtlasMapping> m_atlasMappings;

    private static ControllerAtlasManager m_instance;
    public static ControllerAtlasManager Instance { get { return m_instance; } }

    private void Awake()
    {
        m_instance = this;
    }

    private void OnDestroy()
    {
        InputManager.OnActiveDeviceChanged -= InputManagerOnOnActiveDeviceChanged;
        m_instance = null;
    }

    private void OnEnable()
    {
        // Removing the handler first stops it from being subscribed twice when the component is
        // enabled again.
        InputManager.OnActiveDeviceChanged -= InputManagerOnOnActiveDeviceChanged;
        InputManager.OnActiveDeviceChanged += InputManagerOnOnActiveDeviceChanged;
    }

    private bool SetAtlas(InputDeviceStyle a_inputDeviceStyle)
    {
        Fentera.Settings.SettingsManager settingsManager = Fentera.Settings.SettingsManager.Instance;
        if (settingsManager != null)
        {
            // When settings exist, a style override from the control settings replaces the
            // detected style.
            a_inputDeviceStyle = settingsManager.ControlSettings.GetOverrideInputDeviceStyle( a_inputDeviceStyle );
        }

        // The first mapping that lists the style wins. A false result means none did, and the
        // atlas is left unchanged.
        for ( int i = 0; i < m_atlasMappings.Count; i++ )
        {
            AtlasMapping mapping = m_atlasMappings[i];

            for ( int j = 0; j < mapping.ids.Length; j++ )
            {
                if (mapping.ids[j] != a_inputDeviceStyle)
                    continue;

                m_proxyAtlas.replacement = mapping.atlas;
                return true;
            }
        }

        return false;
    }

    public void InputManagerOnOnActiveDeviceChanged(InputDevice a_inputDevice)
    {
        // Non-controller devices, such as a keyboard, leave the atlas as it is.
        if ( a_inputDevice.DeviceClass != InputDeviceClass.Controller )
            return;
        
        if (!SetAtlas( a_inputDevice.DeviceStyle ))
        {
            // Falls back to the mapping for Unknown; if that also fails, the previous atlas stays.
            SetAtlas(InputDeviceStyle.Unknown);
        }
    }
}
