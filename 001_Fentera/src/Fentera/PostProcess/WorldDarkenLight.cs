namespace Fentera.PostProcess
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Keeps the world lit around this object while WorldDarken darkens the rest. Strength runs
    /// from 0 (no light) to 1 (fully lit).
    /// </summary>
    public class WorldDarkenLight : MonoBehaviour
    {
        [SerializeField]
        private float m_strength = 1.0f;

        public float Strength
        {
            get { return m_strength; }
            set { m_strength = Mathf.Clamp01(value); }
        }

        private void OnEnable()
        {
            WorldDarken.Register(this);
        }

        private void OnDisable()
        {
            WorldDarken.Unregister(this);
        }

        /// <summary>
        /// Moves Strength to a_strength over a_time seconds.
        /// </summary>
        public IEnumerator FadeTo(float a_strength, float a_time)
        {
            float start = m_strength;
            float time = 0.0f;
            while (time < a_time)
            {
                time += Time.deltaTime;
                Strength = Mathf.Lerp(start, a_strength, time / a_time);
                yield return null;
            }

            Strength = a_strength;
        }
    }
}
