using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the lighting presets that are on, latest last, and applies the latest: its ambient colour
/// and its lights. With none on, the lighting found at start is back.
/// </summary>
public class LightingManager : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField]
    private LightingPreset m_presetCaravanOff;

    #endregion

    #region Member Variables

    private List<LightingPreset.Settings> m_active = new List<LightingPreset.Settings>();
    private Dictionary<Light, bool> m_defaultLightStates = new Dictionary<Light, bool>();
    private Color m_defaultAmbientLight;

    #endregion

    #region Properties

    public static LightingManager Instance { get; private set; }

    /// <summary>
    /// Turns the caravan's lights off while the player is away from it.
    /// </summary>
    public LightingPreset Preset_CaravanOff
    {
        get { return m_presetCaravanOff; }
    }

    #endregion

    #region Unity Functions

    private void Awake()
    {
        Instance = this;
        m_defaultAmbientLight = RenderSettings.ambientLight;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    #endregion

    #region Public Functions

    public void Add(LightingPreset.Settings a_settings)
    {
        if (a_settings == null)
        {
            return;
        }

        m_active.Remove(a_settings);
        m_active.Add(a_settings);
        Apply();
    }

    public void Remove(LightingPreset.Settings a_settings)
    {
        if (a_settings != null && m_active.Remove(a_settings))
        {
            Apply();
        }
    }

    #endregion

    #region Private Functions

    private void Apply()
    {
        // Lights go back to how they were before any preset touched them
        foreach (KeyValuePair<Light, bool> state in m_defaultLightStates)
        {
            if (state.Key != null)
            {
                state.Key.enabled = state.Value;
            }
        }
        m_defaultLightStates.Clear();

        if (m_active.Count == 0)
        {
            RenderSettings.ambientLight = m_defaultAmbientLight;
            return;
        }

        LightingPreset.Settings settings = m_active[m_active.Count - 1];
        RenderSettings.ambientLight = settings.AmbientLight;
        SetLights(settings.LightsOn, true);
        SetLights(settings.LightsOff, false);
    }

    private void SetLights(Light[] a_lights, bool a_enabled)
    {
        if (a_lights == null)
        {
            return;
        }

        for (int i = 0; i < a_lights.Length; ++i)
        {
            Light light = a_lights[i];
            if (light == null)
            {
                continue;
            }

            if (!m_defaultLightStates.ContainsKey(light))
            {
                m_defaultLightStates[light] = light.enabled;
            }
            light.enabled = a_enabled;
        }
    }

    #endregion
}
