/*
 * Keeps a set of table-wide lighting values editable in the Inspector and publishes them as global
 * shader properties, so every shader reading those globals picks up a change at once. Each
 * property setter stores its value and then writes the matching global. SetLighting replays the
 * stored fields through those setters whenever the component is enabled. The static Instance
 * points at the last awakened component and is cleared only when that same component is destroyed.
 */
using UnityEngine;

/// <summary>
/// Makes OnEnable, and with it SetLighting, run in the editor too, so the shader globals match the
/// Inspector values outside Play mode.
/// </summary>
[ExecuteInEditMode]
public class CardTableLighting : MonoBehaviour {

    #region Editor exposed properties
    [SerializeField]
    private Light m_mapLight;

    [SerializeField]
    [Range(0, 2)]
    private float m_globalSpecular = 1f;

    [SerializeField]
    private Color m_globalSpecColor = Color.white;

    [SerializeField]
    private Color m_globalTint = Color.white;
    [SerializeField]
    [Range(0, 2)]
    private float m_globalRimMultiplier;

    [SerializeField]
    [Range(0, 1)]
    private float m_globalLightScale = 1f;
    #endregion

    #region Private properties
    private static CardTableLighting m_instance;
    #endregion

    #region Properties
    public static CardTableLighting Instance
    {
        get
        {
            return m_instance;
        }
    }

    public Light MapLight
    {
        get
        {
            return m_mapLight;
        }
    }

    public float GlobalSpecular
    {
        set
        {
            m_globalSpecular = value;
            Shader.SetGlobalFloat("_GlobalSpecular", m_globalSpecular);
        }
    }

    public Color GlobalTint
    {
        set
        {
            m_globalTint = value;
            Shader.SetGlobalColor("_GlobalTint", m_globalTint);
        }
    }

    public Color GlobalSpecColor
    {
        set
        {
            m_globalSpecColor = value;
            Shader.SetGlobalColor("_GlobalSpecularColor", m_globalSpecColor);
        }
    }

    public float GlobalRimMultiplier
    {
        set
        {
            m_globalRimMultiplier = value;
            // One multiplier drives three globals at different scales: a value of 0.5 gives front
            // rim strength 100, back rim strength 0.5 and rim power 25.
            Shader.SetGlobalFloat("_FrontRimStrength", m_globalRimMultiplier * 200);
            Shader.SetGlobalFloat("_BackRimStrength",  m_globalRimMultiplier);
            Shader.SetGlobalFloat("_RimPower",         m_globalRimMultiplier * 50);
        }
    }

    public float GlobalLightScale
    {
        set
        {
            m_globalLightScale = value;
            Shader.SetGlobalFloat("_LightScale", m_globalLightScale);
        }
    }
    #endregion

    #region Unity methods
    void Awake()
    {
        m_instance = this;
    }

    void OnDestroy()
    {
        // The check stops a component that is not the current instance from clearing the reference
        // when it is destroyed.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    void OnEnable()
    {
        SetLighting();
    }
    #endregion

    #region Private methods
    private void SetLighting()
    {
        GlobalSpecular = m_globalSpecular;
        GlobalTint = m_globalTint;
        GlobalSpecColor = m_globalSpecColor;
        GlobalRimMultiplier = m_globalRimMultiplier;
        GlobalLightScale = m_globalLightScale;
    }
    #endregion
}
