using System;
using UnityEngine;

/// <summary>
/// A lighting set-up that can be switched on over the current lighting and off again: the ambient
/// colour and the lights it turns on and off. The lighting manager applies the latest one on.
/// </summary>
public class LightingPreset : MonoBehaviour
{
    [Serializable]
    public class Settings
    {
        public Color AmbientLight = Color.gray;
        public Light[] LightsOn = new Light[0];
        public Light[] LightsOff = new Light[0];
    }

    [SerializeField]
    private Settings m_lightSettings = new Settings();

    public Settings LightSettings
    {
        get { return m_lightSettings; }
    }

    public void TriggerOn()
    {
        LightingManager.Instance.Add(m_lightSettings);
    }

    public void TriggerOff()
    {
        LightingManager.Instance.Remove(m_lightSettings);
    }
}
