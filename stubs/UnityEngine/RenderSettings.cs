// Stand-in for the engine's UnityEngine.RenderSettings, FogMode and DynamicGI: scene lighting and fog settings kept as plain state.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
        public static Color ambientLight { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static float ambientIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
        public static float flareFadeSpeed { get; set; } = 3f;
        public static float flareStrength { get; set; } = 1f;
        public static float haloStrength { get; set; } = 0.5f;
        public static DefaultReflectionMode defaultReflectionMode { get; set; } = DefaultReflectionMode.Skybox;
        public static float reflectionIntensity { get; set; } = 1f;
        public static Cubemap customReflection { get; set; }
    }

    public static class DynamicGI
    {
        public static float updateThreshold { get; set; }
        public static bool synchronousMode { get; set; }

        /// <summary>
        /// Empty body in this stub, so calling it has no effect; in Unity it schedules an update of
        /// the environment lighting.
        /// </summary>
        public static void UpdateEnvironment()
        {
        }
    }
}
