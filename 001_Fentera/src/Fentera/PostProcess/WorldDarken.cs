namespace Fentera.PostProcess
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Darkens the world seen by this camera, except around the WorldDarkenLights. While enabled
    /// the darkening eases towards FadeIntensity; FadeOut brings it back to none. The intensity
    /// and the lights are handed to the shaders as globals each frame. The static instance is the
    /// enabled component.
    /// </summary>
    public class WorldDarken : MonoBehaviour
    {
        private const string k_intensityProperty = "_WorldDarkenIntensity";
        private const string k_lightCountProperty = "_WorldDarkenLightCount";
        private const string k_lightPrefix = "_WorldDarkenLight";

        /// <summary>
        /// The most lights handed to the shaders; further lights are left out.
        /// </summary>
        private const int k_maxLights = 8;

        /// <summary>
        /// Seconds the darkening takes to reach FadeIntensity after the component is enabled.
        /// </summary>
        [SerializeField]
        private float m_fadeInTime = 1.0f;

        [SerializeField]
        private float m_fadeIntensity = 1.0f;

        private static WorldDarken s_instance = null;
        private static readonly List<WorldDarkenLight> s_lights = new List<WorldDarkenLight>();

        private float m_intensity = 0.0f;
        private bool m_fadingOut = false;

        public static WorldDarken Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// The darkening the world eases to while enabled, 0 for none and 1 for full.
        /// </summary>
        public float FadeIntensity
        {
            get { return m_fadeIntensity; }
            set { m_fadeIntensity = Mathf.Clamp01(value); }
        }

        internal static void Register(WorldDarkenLight a_light)
        {
            if (!s_lights.Contains(a_light))
            {
                s_lights.Add(a_light);
            }
        }

        internal static void Unregister(WorldDarkenLight a_light)
        {
            s_lights.Remove(a_light);
        }

        private void OnEnable()
        {
            s_instance = this;
            m_intensity = 0.0f;
            m_fadingOut = false;
        }

        private void OnDisable()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }

            m_intensity = 0.0f;
            ApplyGlobals();
        }

        private void Update()
        {
            if (!m_fadingOut)
            {
                float step = m_fadeInTime > 0.0f ? Time.deltaTime / m_fadeInTime : 1.0f;
                m_intensity = Mathf.MoveTowards(m_intensity, m_fadeIntensity, step);
            }

            ApplyGlobals();
        }

        /// <summary>
        /// Brings the darkening to none over a_time seconds, then disables the component when
        /// a_disable is set.
        /// </summary>
        public IEnumerator FadeOut(float a_time, bool a_disable)
        {
            m_fadingOut = true;

            float start = m_intensity;
            float time = 0.0f;
            while (time < a_time)
            {
                time += Time.deltaTime;
                m_intensity = Mathf.Lerp(start, 0.0f, time / a_time);
                yield return null;
            }

            m_intensity = 0.0f;
            ApplyGlobals();

            if (a_disable)
            {
                enabled = false;
            }
        }

        private void ApplyGlobals()
        {
            Shader.SetGlobalFloat(k_intensityProperty, m_intensity);

            int count = 0;
            for (int i = 0; i < s_lights.Count && count < k_maxLights; ++i)
            {
                WorldDarkenLight light = s_lights[i];
                if (light == null || !light.isActiveAndEnabled)
                {
                    continue;
                }

                Vector3 position = light.transform.position;
                string prefix = k_lightPrefix + count;
                Shader.SetGlobalFloat(prefix + "X", position.x);
                Shader.SetGlobalFloat(prefix + "Y", position.y);
                Shader.SetGlobalFloat(prefix + "Z", position.z);
                Shader.SetGlobalFloat(prefix + "Strength", light.Strength);
                ++count;
            }

            Shader.SetGlobalFloat(k_lightCountProperty, count);
        }
    }
}
