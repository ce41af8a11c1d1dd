// Stand-in for Cinematic Effects' DepthOfField: its focus, blur and quality settings kept as plain state; nothing is drawn.
using System;
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
    public class DepthOfField : MonoBehaviour
    {
        public enum QualityPreset
        {
            Simple,
            Low,
            Medium,
            High,
            VeryHigh,
            Ultra,
            Custom
        }

        [Serializable]
        public class GlobalSettings
        {
            public QualityPreset quality;
        }

        [Serializable]
        public class FocusSettings
        {
            public Transform transform;
            public float fStops;
        }

        [Serializable]
        public class BlurSettings
        {
            public float nearRadius;
            public float farRadius;
        }

        public GlobalSettings settings = new GlobalSettings();
        public FocusSettings focus = new FocusSettings();
        public BlurSettings blur = new BlurSettings();
    }
}
