using UnityEngine;

namespace Sapphire.PostProcess
{
    /// <summary>
    /// The game's combined image effect on the player camera; the glory camera narrows its vignette
    /// and the screen recorder turns its chromatic aberration off while recording.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class HoFUberPostProcessing : MonoBehaviour
    {
        [SerializeField]
        private float m_vignetteRadius = 1.0f;
        [SerializeField]
        private bool m_enableChromaticAberration = true;

        /// <summary>
        /// Radius of the clear middle of the screen; the vignette darkens beyond it.
        /// </summary>
        public float VignetteRadius
        {
            get { return m_vignetteRadius; }
            set { m_vignetteRadius = Mathf.Max(0.0f, value); }
        }

        public bool EnableChromaticAberration
        {
            get { return m_enableChromaticAberration; }
            set { m_enableChromaticAberration = value; }
        }
    }
}
