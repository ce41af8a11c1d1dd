/*
 * Holds a serialized set of fog, ambient, flare, halo, shadow-distance and reflection values, and
 * writes them into Unity's global RenderSettings and QualitySettings when Apply is called. Nothing
 * here calls Apply, so the values take effect only when another caller invokes it. Instance points
 * at the component that awoke most recently.
 */
using UnityEngine;

[System.Serializable]
public class UserRenderSettings {
    public bool fog;
    public Color fogColor = Color.black;
    public float fogDensity = 0.0f;
    public float fogStartDistance = 1.0f;
    public float fogEndDistance = 10.0f;
    public FogMode fogMode = FogMode.ExponentialSquared;

    public Color ambientLight = Color.black;
    public float flareFadeSpeed = 0.5f;
    public float flareStrength = 0.5f;
    public float haloStrength = 1.0f;
    public float shadowDistance = 40.0f;

    public bool useCustomReflection = false;
    public UnityEngine.Rendering.DefaultReflectionMode reflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Custom;
    public float reflectionIntensity = 1.0f;
    public Cubemap customReflection;
}

//---------------------------------
//---------------------------------
public class RenderSettingsOverride : MonoBehaviour, IGlobalSingleton {
    public static RenderSettingsOverride Instance { get; private set; }

    [SerializeField]
    private UserRenderSettings renderSettings;

    void Awake() {
        Instance = this;
    }

    void OnDestroy() {
        Instance = null;
    }

    public bool HasInstance {
        // Reads the shared static, so it is true whenever any instance is alive, not only this
        // one.
        get { return Instance != null; }
    }

    public void Apply() {
        RenderSettings.fog = renderSettings.fog;
        RenderSettings.fogColor = renderSettings.fogColor;
        RenderSettings.fogDensity = renderSettings.fogDensity;
        RenderSettings.fogStartDistance = renderSettings.fogStartDistance;
        RenderSettings.fogEndDistance = renderSettings.fogEndDistance;
        RenderSettings.fogMode = renderSettings.fogMode;

        RenderSettings.ambientLight = renderSettings.ambientLight;

        RenderSettings.flareFadeSpeed = renderSettings.flareFadeSpeed;
        RenderSettings.flareStrength = renderSettings.flareStrength;
        RenderSettings.haloStrength = renderSettings.haloStrength;

        // This writes to QualitySettings, so it changes shadow distance for the active quality
        // level everywhere.
        QualitySettings.shadowDistance = renderSettings.shadowDistance;
        
        // When this flag is off, the reflection mode, intensity and cubemap are left as they
        // already are globally.
        if (renderSettings.useCustomReflection) {
            RenderSettings.defaultReflectionMode = renderSettings.reflectionMode;
            RenderSettings.reflectionIntensity = renderSettings.reflectionIntensity;
            RenderSettings.customReflection = renderSettings.customReflection;
        }
    }
}
