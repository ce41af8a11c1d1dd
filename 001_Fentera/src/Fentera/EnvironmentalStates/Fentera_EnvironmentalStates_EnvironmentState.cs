/*
 * Defines data for environment states. EnvironmentStateScene pairs a named scene entry with a
 * state type, caravan flags and an additive scene reference. EnvironmentState is a
 * ScriptableObject holding one state's settings for lighting, sky, colour grading, fog, water,
 * wetness, snow and wind. Other code reads these fields when a state is applied. The Range
 * attributes only limit the editor sliders, not values assigned from code.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;

namespace Fentera.EnvironmentalStates
{
    /// <summary>
    /// A scene that belongs to an environment state.
    /// </summary>
    [Serializable]
    public class EnvironmentStateScene
    {
        [SerializeField]
        private string m_name;

        [SerializeField]
        public EnvironmentStateType Type;

        [SerializeField]
        public EnvironmentStateCaravanType CaravanType;

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

		[SerializeField]
		public string AdditiveScene;

		public string SceneName
		{
			// Returns the file name, without folder or extension, of whatever RefToAsset gives for
			// AdditiveScene: a result of Scenes/Forest.unity yields Forest.
			get { return Path.GetFileNameWithoutExtension(AssetBundleManager.RefToAsset(AdditiveScene)); }
		}
	}

    /// <summary>
    /// An environmental state that can be applied to an environment.
    /// </summary>
    public class EnvironmentState : ScriptableObject
    {
        [Header("General Settings")]

        public string Name;

        public Fentera.EnvironmentalStates.EnvironmentStateType Type;

        public EnvironmentStateRegion Region;

        /// <summary>
        /// Flags that EnvironmentStateCaravanTypeDependency tests with a bitwise AND against its
        /// required type.
        /// </summary>
        public EnvironmentStateCaravanType CaravanType;

        [Space(10), Header("Atmosphere Settings")]
        //Specifies a sunlight to use outside of the profile load, reverts back to any found light in the scene upon OnProfileUnloaded
        public GameObject SunLight;

        public Material Skybox;

        public Texture2D GradingLUT;

        public bool SunShafts;

        public EnvironmentShaderSecondaryMapVertexColor SecondaryChannel;

        public AmbientMode AmbientMode;

        public Color AmbientSkyColor = Color.white;

        public Color AmbientEquatorColor = Color.blue;

        public Color AmbientGroundColor = Color.black;

        [Range(0, 1)]
        public float SunShaftsIntensity = 0.1f;

        public Color SunShaftsColor = Color.white;

        public bool Lightning;

        [Range(0, 1)]
        public float LightningAmount = 0.25f;

        public bool UseFogDensityCurve = false;

        [Space(10), Header("Material Settings")]
        public bool EnableSnow = false;

        public bool UseWaterCurve = false;

        public EnvironmentStateWindAmount WindAmount = EnvironmentStateWindAmount.Medium;

        [Range(0, 1)]
        public float WaterLevel;

        [Range(0, 1)]
        public float WaterDropRippleStrength;

        [Range(0, 360)]
        public float WaterWaveDirection;

        [Range(0, 1)]
        public float Wetness;

        [Range(0, 1)]
        public float SecondaryLevel;

        public Texture2D GlobalWaterWaveNormaMap;

        public Texture2D GlobalWaterDropRippleMap;

        public Texture2D GlobalSecondaryMap;

        public Texture2D GlobalSecondaryMetallicMap;

        public Texture2D GlobalSecondaryNormalMap;

        [Space(10), Header("Fog Settings")]
        public bool UseDistanceFog = true;

        public bool UseHeightFog = true;

        /// <summary>
        /// The default EaseInOut(0,1,1,1) stays flat at 1 from time 0 to time 1.
        /// </summary>
        [Space(10)]
        public AnimationCurve FogDensityCurve = AnimationCurve.EaseInOut(0, 1, 1, 1);

        [Space(10)]
        public Color FogDistanceColor = Color.white;

        public float FogDistanceDensity = 0.01f;

        public bool SunContribution = true;

        /// <summary>
        /// Two height-fog layers follow, each with its own colour, height density, height and start
        /// distance.
        /// </summary>
        [Space(10)]
        public Color FogColor0 = Color.white;

        public float FogHeightDensity0 = 0.01f;

        public float FogHeight0 = 0.01f;

        public float FogStartDistance0 = 5;

        [Space(10)]
        public Color FogColor1 = Color.white;

        public float FogHeightDensity1 = 0.01f;

        public float FogHeight1 = 0.01f;

        public float FogStartDistance1 = 5;

        public Color GlobalTint = Color.white;

        /// <summary>
        /// The default rises from 0 at time 0 to 1 at time 10, with eased ends.
        /// </summary>
        public AnimationCurve GlobalWaterCurve = AnimationCurve.EaseInOut(0, 0, 10, 1);

        [Range(0, 10)]
        public float WaterTiling = 1;

        [Range(0, 10)]
        public float WaterRippleTiling = 1;

        [Range(0, 20)]
        public float WaterWaveSpeed = 1;

        [Range(0, 1)]
        public float WaterWaveStrength = 1;

        public Color WaterColor = Color.white;

        [Range(0, 10)]
        public float SecondaryTiling = 1;
    }
}
