/*
 * Selects an environment state and pushes its look into the engine: render settings, shader
 * globals, terrain grass waving, the camera's layered fog, a spawned sun light and lightning. A
 * state can come as an EnvironmentState data object applied directly through SetUpState, or as an
 * EnvironmentStateScene that a coroutine loads additively from an asset bundle after unloading the
 * previous one. Most public ChangeState overloads prefer scenes when any are configured and
 * otherwise pick from the state list, choosing randomly among several matches. Once a state object
 * is applied, listener components in the manager's own scene are gathered and told about the new
 * state. A static Instance field gives other code access to the most recently enabled manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fentera.Cameras;

// <summary>
// Manages environment states
//
// Environment states are defined by environment state scenes. This scene includes the body of the 
// environment state, a water mesh and a secondary terrain texture amongst other things.
// The scene manager is responsible for enabling and disabling these scenes based on a given state
// type.
// </summary>

namespace Fentera.EnvironmentalStates
{
    /// <summary>
    /// With this attribute, Awake, OnEnable, Update and OnGUI also run in the editor, so the
    /// singleton is assigned and the reflection probe component is removed outside play mode too.
    /// </summary>
    [ExecuteInEditMode]
    public class EnvironmentStateManager : MonoBehaviour
    {
        // Static singleton property

        private static EnvironmentStateManager s_instance;

        // Fields

        [SerializeField]
        private bool m_enableDebugUI;
        [SerializeField]
        private bool m_forceStateRefresh;
        /// <summary>
        /// The state data objects searched by the name, type, caravan type and region overloads of
        /// ChangeState; they are consulted only when no state scenes are configured, except in the
        /// name and region overloads.
        /// </summary>
        [SerializeField]
        private EnvironmentState[] m_environmentStates;
        /// <summary>
        /// Additively loaded state scenes; whenever this array is non-empty, the type, caravan,
        /// first and random selections all use it instead of m_environmentStates.
        /// </summary>
        [SerializeField]
        private EnvironmentStateScene[] m_environmentStateScenes;
        /// <summary>
        /// The live sun light instance; in play mode SetUpSunRealTime replaces it with a fresh
        /// clone of each state's SunLight, and RemoveCurrentState destroys it.
        /// </summary>
        [SerializeField]
        private GameObject m_sunLightGO;

        /// <summary>
        /// Not serialized, so it stays null until ChangeState(EnvironmentState) runs;
        /// ApplyWaterCurve, ApplyFogIntensityCurve and the listener notifications read it rather
        /// than their argument.
        /// </summary>
        private EnvironmentState m_currentState;
        /// <summary>
        /// Serialized, unlike m_currentState, so the faction chosen in the inspector persists and
        /// is only changed through ChangeFaction.
        /// </summary>
        [SerializeField]
        private EnvironmentStateFaction m_currentFaction;

        /// <summary>
        /// Raised synchronously after the new state has been applied, and raised with null by
        /// RemoveCurrentState, so handlers must accept null.
        /// </summary>
        public Action<EnvironmentState> OnCurrentStateChanged;
        public Action<EnvironmentStateFaction> OnCurrentFactionChanged;

        /// <summary>
        /// Reassigned by SetUpReflectionProbe to any ReflectionProbe on this object, which is then
        /// destroyed, so after that call the field holds no live probe.
        /// </summary>
        [SerializeField]
        private ReflectionProbe m_reflectionProbe;

        /// <summary>
        /// The scene ChangeStateSceneAsync last finished loading; it is cleared as soon as an
        /// unload starts rather than when the unload completes.
        /// </summary>
        private EnvironmentStateScene m_currentStateScene;
        /// <summary>
        /// Target of the load in flight, paired with m_pendingLoad; a coroutine that is waiting on
        /// that load uses it to commit the finished scene.
        /// </summary>
        private EnvironmentStateScene m_pendingStateScene;
        /// <summary>
        /// Non-null while a scene load is running; later ChangeStateSceneAsync calls wait on it,
        /// and the coroutine that sees it still unchanged after waiting clears it.
        /// </summary>
        private AssetBundleLoadOperation m_pendingLoad;

        /// <summary>
        /// Props registered through AddWindAffectedProp and stepped each frame by Update; the
        /// capacity argument only presizes the list.
        /// </summary>
        private List<EnvironmentStateWindAffectedProp> m_windAffectedProps = new List<EnvironmentStateWindAffectedProp>(10);

        /// <summary>
        /// Rebuilt by FindEventListeners each time a state is applied and cleared in OnDisable; it
        /// is not kept up to date between state changes.
        /// </summary>
        private List<EnvironmentStateReflectionProbe> m_reflectionProbes = new List<EnvironmentStateReflectionProbe>(2);


        /// <summary>
        /// Listeners notified with the current state at the end of SetUpState; like the probe list,
        /// refilled by scanning on every state change.
        /// </summary>
        private List<EnvironmentStateTypeDependency> m_typeDependencies = new List<EnvironmentStateTypeDependency>(5);

        /// <summary>
        /// Caravan listeners, gathered and notified in the same pass as m_typeDependencies.
        /// </summary>
        private List<EnvironmentStateCaravanTypeDependency> m_caravanTypeDependencies = new List<EnvironmentStateCaravanTypeDependency>(5);
             

        // Properties

        public static EnvironmentStateManager Instance { get { return s_instance; } }

        /// <summary>
        /// Turns on the OnGUI panel, which lists every state with a button that calls ChangeState
        /// by name.
        /// </summary>
        public bool EnableDebugUI { get { return m_enableDebugUI; } set { m_enableDebugUI = value; } }
        public EnvironmentState[] EnvironmentStates
        {
            get { return m_environmentStates; }
            set { m_environmentStates = value; }
        }
        public EnvironmentStateScene[] EnvironmentStateScenes
        {
            get { return m_environmentStateScenes; }
            set { m_environmentStateScenes = value; }
        }
        public EnvironmentState CurrentState { get { return m_currentState; } }
        public EnvironmentStateFaction CurrentFaction { get { return m_currentFaction; } }
        /// <summary>
        /// The setter lets outside code overwrite the loaded scene record without loading or
        /// unloading anything, which changes what the next UnloadStateScene call unloads.
        /// </summary>
        public EnvironmentStateScene CurrentStateScene { get { return m_currentStateScene; } set { m_currentStateScene = value; } }

        #region MonoBehaviour

        /// <summary>
        /// Awake and OnEnable both claim the singleton, so whichever manager was enabled last
        /// becomes Instance.
        /// </summary>
        void OnEnable()
        {
            // Overwrites any existing instance without a check; the last manager enabled wins.
            s_instance = this;

            SetUpReflectionProbe();
        }

        /// <summary>
        /// The listener lists are cleared here but wind props are kept, so props registered before
        /// disabling are still updated after re-enabling.
        /// </summary>
        void OnDisable()
        {
            // The comparison stops a manager that is being torn down from clearing an Instance
            // that a newer manager has already claimed.
            if(s_instance == this)
            {
                s_instance = null;
            }
            m_reflectionProbes.Clear();
            m_typeDependencies.Clear();
            m_caravanTypeDependencies.Clear();
        }

        /// <summary>
        /// Repeats the OnEnable setup so Instance is available to other Awake calls before OnEnable
        /// runs.
        /// </summary>
        void Awake()
        {
            s_instance = this;

            SetUpReflectionProbe();
        }

        /// <summary>
        /// Same guarded clear as OnDisable, covering destruction without a prior disable.
        /// </summary>
        void OnDestroy()
        {
            if(s_instance == this)
            {
                s_instance = null;
            }
        }

        #endregion //MonoBehaviour

        #region Methods

        /// <summary>
        /// Collects listener components by scanning all loaded objects of each type, keeping only
        /// those in this manager's scene, so listeners in other additive scenes are ignored.
        /// </summary>
        private void FindEventListeners()
        {
            m_reflectionProbes.Clear();
            // Resources.FindObjectsOfTypeAll also returns inactive objects and objects that are
            // not in any loaded scene, which is why the scene filter below is required.
            var probes = Resources.FindObjectsOfTypeAll(typeof(EnvironmentStateReflectionProbe)) as EnvironmentStateReflectionProbe[];
            for (int i = 0; i < probes.Length; i++)
            {
                // Compares the listener's scene with the manager's scene; objects outside a loaded
                // scene, or in a different scene, fail this test and are skipped.
                if (probes[i].gameObject.scene == gameObject.scene)
                    m_reflectionProbes.Add(probes[i]);
            }

            m_typeDependencies.Clear();
            var typeDependencies = Resources.FindObjectsOfTypeAll(typeof(EnvironmentStateTypeDependency)) as EnvironmentStateTypeDependency[];

            for (int i = 0; i < typeDependencies.Length; i++)
            {
                if (typeDependencies[i].gameObject.scene == gameObject.scene)
                    m_typeDependencies.Add(typeDependencies[i]);
            }

            m_caravanTypeDependencies.Clear();
            var caravanTypeDependencies = Resources.FindObjectsOfTypeAll(typeof(EnvironmentStateCaravanTypeDependency)) as EnvironmentStateCaravanTypeDependency[];

            for (int i = 0; i < caravanTypeDependencies.Length; i++)
            {
                if (caravanTypeDependencies[i].gameObject.scene == gameObject.scene)
                    m_caravanTypeDependencies.Add(caravanTypeDependencies[i]);
            }
        }

        /// <summary>
        /// Stores the faction and raises OnCurrentFactionChanged without comparing to the old
        /// value, so setting the same faction again still notifies listeners.
        /// </summary>
        public void ChangeFaction(EnvironmentStateFaction a_faction)
        {
            Debug.Log("Changing environment faction to: " + a_faction);

            m_currentFaction = a_faction;
            if (OnCurrentFactionChanged != null)
                OnCurrentFactionChanged(m_currentFaction);
        }

        /// <summary>
        /// Looks up a state by exact, case-sensitive name; state objects are searched before
        /// scenes, and the first match wins, so with duplicate names only the earliest entry can be
        /// reached.
        /// </summary>
        public void ChangeState(string a_stateName)
        {
            if (EnvironmentStates == null || EnvironmentStates.Length == 0)
            {
                Debug.LogError("Could not change environmental state to [" + a_stateName + "] as no environmental states currently exists.");
                return;
            }

            // Null entries are logged and skipped rather than aborting the search.
            for (int i = 0; i < EnvironmentStates.Length; i++)
            {
                var state = EnvironmentStates[i];
                if (state == null)
                {
                    Debug.LogError("Null environment state in environment state manager");
                    continue;
                }

                if (state.Name == a_stateName)
                {
                    Debug.Log("Changing environment state to: " + state.Name);
                    ChangeState(state);
                    return;
                }
            }

            // Only reached when no state object matched; a matching scene is loaded
            // asynchronously, so CurrentState does not change on this path.
            for (int i = 0; i < EnvironmentStateScenes.Length; i++)
            {
                var state = EnvironmentStateScenes[i];
                if (state.Name == a_stateName)
                {
                    StartCoroutine(ChangeStateSceneAsync(state));
                    return;
                }
            }

            Debug.LogError("Could not find environment state: " + a_stateName);
        }



        /// <summary>
        /// Serializes scene switches through m_pendingLoad: it waits for any load in flight,
        /// returns early if the target is already current, and otherwise unloads the old scene,
        /// loads the new one additively and records it as current once the load completes.
        /// </summary>
        IEnumerator ChangeStateSceneAsync(EnvironmentStateScene a_environmentStateScene)
        {
            // Loops because another coroutine may start a new load while this one waits; it
            // resumes only when no load is pending.
            while (m_pendingLoad != null)
            {
                AssetBundleLoadOperation pending = m_pendingLoad;
                yield return pending;
                // Only the first waiter to resume sees its operation still pending, so a finished
                // load is committed exactly once; other waiters find null and skip the commit.
                if (m_pendingLoad == pending)
                {
                    m_currentStateScene = m_pendingStateScene;
                    m_pendingLoad = null;
                }
            }

            // Without this check, asking for the scene that is already current would unload and
            // reload it.
            if (m_currentStateScene == a_environmentStateScene)
            {
                yield break;

            }

            //If it was in loading mode, now is the time to unload it
            yield return UnloadStateScene();

            // When nothing was loaded, UnloadStateScene returned null and the coroutine waited
            // only one frame; in either case m_currentStateScene is null from here on.
            string assetBundleName;
            string assetName;
            // Splits the scene reference into bundle and asset names; the asset's file name
            // without extension is taken as the scene name and compared with the open scenes.
            AssetBundleManager.RefToBundleAndAsset(a_environmentStateScene.AdditiveScene, out assetBundleName, out assetName);
            // For example an asset name of "Scenes/Rain.unity" gives "Rain"; if a scene with that
            // name is already open, the coroutine stops without loading and m_currentStateScene
            // stays null.
            string sceneName = System.IO.Path.GetFileNameWithoutExtension(assetName);

            //Make sure its not already loaded
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
            {
                if (UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name == sceneName)
                {
                    yield break;
                }
            }

            // Recording the operation and target right after starting the load is what makes
            // concurrent calls wait in the loop above instead of starting a second load.
            AssetBundleLoadOperation load = AssetBundleManager.Instance.LoadLevelAsync(a_environmentStateScene.AdditiveScene, true, true);
            m_pendingStateScene = a_environmentStateScene;
            m_pendingLoad = load;
            yield return load;
            // The current scene is assigned only after loading finishes; a request made during
            // the load waits for it above.
            if (m_pendingLoad == load)
            {
                // Reached only if no other coroutine committed and cleared this load; the scene
                // becomes current only now, after the load has finished.
                m_currentStateScene = a_environmentStateScene;
                m_pendingLoad = null;
            }
        }


        /// <summary>
        /// Starts unloading the current state scene by name and returns the operation so callers
        /// can yield on it; returns null when there is no current scene.
        /// </summary>
        public AsyncOperation UnloadStateScene()
        {
            if (m_currentStateScene != null)
            {
                AsyncOperation progress = UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(m_currentStateScene.SceneName);
                // Cleared before the unload finishes, so m_currentStateScene reads null while the
                // old scene is still being removed.
                m_currentStateScene = null;
                return progress;
            }

            return null;
        }


        /// <summary>
        /// When scenes are configured it always returns through the scene branch, falling back to
        /// scene 0 if none match, so the state list and its flag matching are used only when the
        /// scene array is null or empty.
        /// </summary>
        public void ChangeState(EnvironmentStateType a_stateType)
        {
            if (m_environmentStateScenes != null && m_environmentStateScenes.Length > 0)
            {
                List<EnvironmentStateScene> possibleStateScenes = new List<EnvironmentStateScene>();
                for (int i = 0; i < m_environmentStateScenes.Length; i++)
                {
                    var state = m_environmentStateScenes[i];
                    // Scenes are matched by exact type equality, unlike the bitwise subset test
                    // used for state objects below.
                    if (state.Type == a_stateType)
                    {
                        possibleStateScenes.Add(state);
                    }
                }

                if (possibleStateScenes.Count > 0)
                {
                    int randomIndex = possibleStateScenes.Count <= 0 ? 0 : UnityEngine.Random.Range(0, possibleStateScenes.Count);
                    StartCoroutine(ChangeStateSceneAsync(possibleStateScenes[randomIndex]));
                    return;
                }
                else
                {
                    // Scene 0 is loaded regardless of its type when no scene has the requested
                    // type.
                    StartCoroutine(ChangeStateSceneAsync(m_environmentStateScenes[0]));
                    return;
                }
            }

            // This check only matters once the scene branch has been skipped; with no states
            // either, nothing changes.
            if (EnvironmentStates == null || EnvironmentStates.Length == 0)
            {
                Debug.LogError("Could not change environmental state to [" + a_stateType + "] as no environmental states currently exists.");
                return;
            }

            List<EnvironmentState> possibleStates = new List<EnvironmentState>(1);

            for (int i = 0; i < EnvironmentStates.Length; i++)
            {
                var state = EnvironmentStates[i];                
                if (state == null)
                {
                    Debug.LogError("Null environment state in environment state manager");
                    continue;
                }

                // Treats the type as flags and accepts a state whose bits are all contained in the
                // request. With a request of 0b0110, a state of 0b0100 matches (0b0110 & 0b0100 =
                // 0b0100), a state of 0b1000 does not, and a state with value 0 always matches.
                if ((a_stateType & state.Type) == state.Type)
                {                    
                    possibleStates.Add(EnvironmentStates[i]);
                }
            }

            // One candidate is applied directly; with several, Random.Range(0, n) chooses among
            // them, its upper bound being exclusive, so three candidates give index 0, 1 or 2.
            if (possibleStates.Count == 1)
            {
                ChangeState(possibleStates[0]);
                return;
            }
            else if (possibleStates.Count > 1)
            {
                int randomIndex = UnityEngine.Random.Range(0, possibleStates.Count);
                ChangeState(possibleStates[randomIndex]);
                return;
            }

            // With no match, the first state is applied as a fallback after the error is logged.
            Debug.LogError("Could not find environment state with type: " + a_stateType);
            SetFirstState();
        }


        /// <summary>
        /// Same selection as the type overload, using CaravanType instead of Type; scenes match by
        /// equality, and states match by flag subset as long as their caravan type is not zero.
        /// </summary>
        public void ChangeState(EnvironmentStateCaravanType a_stateType)
        {
            Debug.Log("Changing Caravan State to " + a_stateType);
            if (m_environmentStateScenes != null && m_environmentStateScenes.Length > 0)
            {
                
                List<EnvironmentStateScene> possibleStateScenes = new List<EnvironmentStateScene>();
                for (int i = 0; i < m_environmentStateScenes.Length; i++)
                {
                    var state = m_environmentStateScenes[i];
                    // Exact equality again, so a scene tagged with a combined caravan value only
                    // matches that exact combination.
                    if (state.CaravanType == a_stateType)
                    {
                        possibleStateScenes.Add(state);
                    }
                }

                if (possibleStateScenes.Count > 0)
                {
                    int randomIndex = possibleStateScenes.Count <= 0 ? 0 : UnityEngine.Random.Range(0, possibleStateScenes.Count);
                    StartCoroutine(ChangeStateSceneAsync(possibleStateScenes[randomIndex]));
                    return;
                }
                else
                {
                    StartCoroutine(ChangeStateSceneAsync(m_environmentStateScenes[0]));
                    return;
                }
            }

            if (EnvironmentStates == null || EnvironmentStates.Length == 0)
            {
                Debug.LogError("Could not change environmental state to [" + a_stateType + "] as no environmental states currently exists.");
                return;
            }

            List<EnvironmentState> possibleStates = new List<EnvironmentState>(1);

            for (int i = 0; i < EnvironmentStates.Length; i++)
            {
                var state = EnvironmentStates[i];
                if (state == null)
                {
                    Debug.LogError("Null environment state in environment state manager");
                    continue;
                }

                // The non-zero test is needed because a state with caravan type 0 would otherwise
                // pass the subset test for every request, as 0 & x equals 0.
                if ((int)state.CaravanType != 0 && (a_stateType & state.CaravanType) == state.CaravanType)
                {
                    Debug.Log("Found viable environment state: " + state.Name);
                    possibleStates.Add(EnvironmentStates[i]);
                }
            }

            if (possibleStates.Count == 1)
            {
                Debug.Log("Changing environment state to: " + possibleStates[0].Name);
                ChangeState(possibleStates[0]);
                return;
            }
            else if (possibleStates.Count > 1)
            {
                int randomIndex = UnityEngine.Random.Range(0, possibleStates.Count);
                Debug.Log("Changing environment state to: " + possibleStates[randomIndex].Name);
                ChangeState(possibleStates[randomIndex]);
                return;
            }

            Debug.LogError("Could not find environment state with type: " + a_stateType);
            Debug.Log("Setting first state");
            SetFirstState();
        }

        /// <summary>
        /// Applies the first non-null state whose Region equals the argument; state scenes are not
        /// searched, and with no match only an error is logged and the current state is kept.
        /// </summary>
        public void ChangeState(EnvironmentStateRegion a_stateRegion)
        {
            if (EnvironmentStates == null || EnvironmentStates.Length == 0)
            {
                Debug.LogError("Could not change environmental state to [" + a_stateRegion + "] as no environmental states currently exists.");
                return;
            }

            for (int i = 0; i < EnvironmentStates.Length; i++)
            {
                var state = EnvironmentStates[i];
                if (state == null)
                {
                    Debug.LogError("Null environment state in environment state manager");
                    continue;
                }

                // Equality, not flag matching, so each region picks at most one state, the
                // earliest in the array.
                if (state.Region == a_stateRegion)
                {
                    Debug.Log("Changing environment state to: " + state.Name);
                    ChangeState(state);
                    return;
                }
            }

            Debug.LogError("Could not find environment state with region: " + a_stateRegion);
        }

        /// <summary>
        /// Every path that applies a state object ends here; the current state is set before
        /// SetUpState because the curve coroutines and listener calls started there read
        /// m_currentState.
        /// </summary>
        public void ChangeState(EnvironmentState a_state)
        {
            // Passing null clears the state, but SetUpState then logs an error and returns early,
            // while OnCurrentStateChanged is still raised with null.
            m_currentState = a_state;
            SetUpState(m_currentState);

            if (OnCurrentStateChanged != null)
                OnCurrentStateChanged(m_currentState);
        }

        /// <summary>
        /// Resets everything SetUpState sets globally to neutral values; subscribers are told
        /// first, then the skybox, sun light, shader globals, fog and lightning are reset.
        /// </summary>
        public void RemoveCurrentState()
        {
            // State scenes are not touched here; a loaded state scene stays loaded and remains
            // CurrentStateScene.
            m_currentState = null;

            if (OnCurrentStateChanged != null)
                OnCurrentStateChanged(null);

            RenderSettings.skybox = null;

            if(m_sunLightGO != null)
            {
                // After DestroyImmediate, Unity's overloaded equality makes m_sunLightGO compare
                // equal to null, so SetUpSunRealTime and SetUpState treat it as missing.
                DestroyImmediate(m_sunLightGO);
            }

            // Level, secondary height and wetness of 0 together with the enable flags below switch
            // off the water, secondary texture, snow and drop effects in the shaders.
            Shader.SetGlobalFloat("_gWaterLevelHeight", 0);
            Shader.SetGlobalFloat("_gSandHeight", 0);
            Shader.SetGlobalColor("_gWaterColor", Color.white);
            Shader.SetGlobalFloat("_gWetness", 0);
            // Black is the inverted form of a white tint, since SetUpState stores 1 minus each
            // tint channel; it matches a state with a white GlobalTint.
            Shader.SetGlobalColor("_gEnvironmentTint", Color.black);
            Shader.SetGlobalInt("_gWaterEnabled", 0);
            Shader.SetGlobalInt("_gSecondaryEnabled", 0);
            Shader.SetGlobalInt("_gSnowEnabled", 0);
            Shader.SetGlobalInt("_gWaterDropsEnabled", 0);

            RenderSettings.fog = false;
            RenderSettings.fogColor = Color.white;
            RenderSettings.fogDensity = 0.01f;

            // Same camera lookup as SetUpState: the player camera first, then the 3D UI camera, so
            // the layered fog on whichever exists is disabled.
            Camera cachedCamera = null;
            if (PlayerCamera.Instance != null)
            {
                cachedCamera = PlayerCamera.Instance.GetComponent<Camera>();
            }
            if (cachedCamera == null && UICamera3D.Instance != null)
            {
                cachedCamera = UICamera3D.Instance.GetComponent<Camera>();
            }

            if (cachedCamera != null)
            {
                DistanceAndHeightFog layeredFog = cachedCamera.GetComponent<DistanceAndHeightFog>();
                if (layeredFog != null)
                {
                    layeredFog.enabled = false;
                }
            }          
            // -1 for both is the value SetUpState writes for the None wind amount.
            Shader.SetGlobalFloat("_gWindIntensity", -1.0f);
            Shader.SetGlobalFloat("_gWindScale", -1.0f);

            if(Environment.LightningManager.Instance)
            {
                Environment.LightningManager.Instance.DisableLightning();
            }

        }

        /// <summary>
        /// Pushes every setting of the state into global engine state, then collects the listener
        /// components and notifies them. It relies on m_currentState already equalling a_state, as
        /// arranged by ChangeState.
        /// </summary>
        private void SetUpState(EnvironmentState a_state)
        {
            if(a_state == null)
            {
                Debug.LogError("Attempting to set state to null state");
                return;
            }

            // The player camera takes priority; the 3D UI camera is used when no player camera
            // instance or Camera component is found.
            Camera cachedCamera = null;
            if (PlayerCamera.Instance != null)
            {
                cachedCamera = PlayerCamera.Instance.GetComponent<Camera>();
            }
            if (cachedCamera == null && UICamera3D.Instance != null)
            {
                cachedCamera = UICamera3D.Instance.GetComponent<Camera>();
            }

            // Stops every coroutine on this manager, including earlier water and fog curves and
            // any ChangeStateSceneAsync still waiting; a stopped load coroutine leaves
            // m_pendingLoad set, so the next scene change waits on that operation.
            StopAllCoroutines();
            // Called again on each state change so any ReflectionProbe component added to this
            // object since is removed.
            SetUpReflectionProbe();
            // Must run before the fog curve coroutine starts, because that coroutine reads
            // RenderSettings.fogDensity as its baseline when it starts.
            SetRenderSettings(a_state);
            SetUpSunRealTime(a_state);

            if (Environment.LightningManager.Instance)
            {
                if (a_state.Lightning)
                {
                    Environment.LightningManager.Instance.LightningAmount = a_state.LightningAmount;

                    if (m_sunLightGO)
                    {
                        Environment.LightningManager.Instance.MainLight = m_sunLightGO.GetComponent<Light>();
                    }
                    else
                    {
                        Environment.LightningManager.Instance.MainLight = null;
                    }

                    Environment.LightningManager.Instance.EnableLightning();
                }
                else
                {
                    Environment.LightningManager.Instance.DisableLightning();
                }
            }
            else if(a_state.Lightning)
            {
                Debug.LogError("Environment state wants lightning, but no lightning manager instance exists.");
            }

            // FindObjectsOfType returns only active terrains, so terrains enabled later keep their
            // old grass settings until the next state change.
            Terrain[] terrains = FindObjectsOfType(typeof(Terrain)) as Terrain[];

            for (int i = 0; i < terrains.Length; i++)
            {
                // Waving amount and speed are fixed; only the strength follows the wind amount:
                // None 0, Low 0.25, Medium 0.5, High 0.75.
                terrains[i].terrainData.wavingGrassAmount = 0.35f;
                terrains[i].terrainData.wavingGrassSpeed = 4.0f;
                switch (a_state.WindAmount)
                {
                    case EnvironmentStateWindAmount.None:
                        terrains[i].terrainData.wavingGrassStrength = 0.0f;
                        break;

                    case EnvironmentStateWindAmount.Low:
                        terrains[i].terrainData.wavingGrassStrength = 0.25f;
                        break;

                    case EnvironmentStateWindAmount.Medium:
                        terrains[i].terrainData.wavingGrassStrength = 0.5f;
                        break;

                    case EnvironmentStateWindAmount.High:
                        terrains[i].terrainData.wavingGrassStrength = 0.75f;
                        break;
                }

            }

            // These globals are written at full strength first; if UseWaterCurve is set,
            // ApplyWaterCurve then overwrites the level and wetness each frame.
            Shader.SetGlobalFloat("_gWaterLevelHeight", a_state.WaterLevel);
            Shader.SetGlobalFloat("_gWaterDropRippleStrength", a_state.WaterDropRippleStrength);
            Shader.SetGlobalFloat("_gSandHeight", a_state.SecondaryLevel);
            Shader.SetGlobalColor("_gWaterColor", a_state.WaterColor);
            Shader.SetGlobalFloat("_gWetness", a_state.Wetness);

            Shader.SetGlobalFloat("_gWaterTiling", a_state.WaterTiling);
            Shader.SetGlobalFloat("_gWaterRippleTiling", a_state.WaterRippleTiling);
            Shader.SetGlobalFloat("_gWaterWaveSpeed", a_state.WaterWaveSpeed);
            Shader.SetGlobalFloat("_gWaterWaveStrength", a_state.WaterWaveStrength);
            Shader.SetGlobalFloat("_gWaterWaveDirection", a_state.WaterWaveDirection);
            Shader.SetGlobalFloat("_gSandTiling", a_state.SecondaryTiling);

            Shader.SetGlobalInt("_gVertexColorSecondary", (int)a_state.SecondaryChannel);
            // The tint is stored inverted per channel, so a GlobalTint of (0.2, 0.5, 1.0) is sent
            // as (0.8, 0.5, 0.0); alpha is dropped and the new Color gets alpha 1.
            Shader.SetGlobalColor("_gEnvironmentTint", new Color(1.0f - a_state.GlobalTint.r, 1.0f - a_state.GlobalTint.g, 1.0f - a_state.GlobalTint.b));

            // The coroutine runs immediately up to its first yield, so the first curve value
            // replaces the level and wetness written above before this method returns.
            if (a_state.UseWaterCurve)
            {
                StartCoroutine(ApplyWaterCurve());
            }

            if (a_state.GlobalWaterWaveNormaMap != null)
            {
                Shader.SetGlobalTexture("_gWaterWaveNormalMap", a_state.GlobalWaterWaveNormaMap);
            }

            if (a_state.GlobalWaterDropRippleMap != null)
            {
                Shader.SetGlobalTexture("_gWaterDropRippleMap", a_state.GlobalWaterDropRippleMap);
            }

            if (a_state.GlobalSecondaryMap != null)
            {
                Shader.SetGlobalTexture("_gSandMap", a_state.GlobalSecondaryMap);
            }

            if (a_state.GlobalSecondaryMetallicMap != null)
            {
                Shader.SetGlobalTexture("_gSandMetallicGlossMap", a_state.GlobalSecondaryMetallicMap);
            }

            if (a_state.GlobalSecondaryNormalMap != null)
            {
                Shader.SetGlobalTexture("_gSandNormalMap", a_state.GlobalSecondaryNormalMap);
            }

            // Water turns on if either value is positive; a state with water level 0 and wetness
            // 0.3 enables the _WATER keyword but, by the test below, not the drops.
            if (a_state.WaterLevel > 0.0f || a_state.Wetness > 0.0f)
            {
                Shader.EnableKeyword("_WATER");
                Shader.SetGlobalInt("_gWaterEnabled", 1);
            }
            else
            {
                Shader.DisableKeyword("_WATER");
                Shader.SetGlobalInt("_gWaterEnabled", 0);
            }


            // Drops need both a positive water level and a positive ripple strength; a level of
            // 0.5 with strength 0 leaves them off.
            if (a_state.WaterLevel > 0.0f && a_state.WaterDropRippleStrength > 0.0f)
            {
                Shader.SetGlobalInt("_gWaterDropsEnabled", 1);
            }
            else
            {
                Shader.SetGlobalInt("_gWaterDropsEnabled", 0);
            }

            // The secondary texture is enabled only for a positive SecondaryLevel, which is also
            // written as _gSandHeight above.
            if (a_state.SecondaryLevel > 0.0f)
            {
                Shader.SetGlobalInt("_gSecondaryEnabled", 1);
            }
            else
            {
                Shader.SetGlobalInt("_gSecondaryEnabled", 0);
            }

            // The keyword and the integer flag are kept in step so shaders reading either see the
            // same snow setting.
            if (a_state.EnableSnow)
            {
                Shader.EnableKeyword("SNOW_ON");
                Shader.SetGlobalInt("_gSnowEnabled", 1);
            }
            else
            {
                Shader.DisableKeyword("SNOW_ON");
                Shader.SetGlobalInt("_gSnowEnabled", 0);
            }

            // Without a camera, or without a DistanceAndHeightFog on it, only a warning is logged
            // and the state's layered fog values are not applied.
            if (cachedCamera != null)
            {
                DistanceAndHeightFog fog = cachedCamera.GetComponent<DistanceAndHeightFog>();
                if (fog != null)
                {
                    // The fog component receives every value even when UseHeightFog disables it,
                    // so it is already configured if something enables it later.
                    fog.enabled = a_state.UseHeightFog;

                    fog.height = a_state.FogHeight0;
                    fog.height1 = a_state.FogHeight1;
                    fog.heightDensity = a_state.FogHeightDensity0;
                    fog.heightDensity1 = a_state.FogHeightDensity1;
                    fog.startDistance = a_state.FogStartDistance0;
                    fog.startDistance1 = a_state.FogStartDistance1;
                    fog.heightFogColor = a_state.FogColor0;
                    fog.heightFogColor1 = a_state.FogColor1;

                    // Reset before the checks so sun contribution is on only when the state has a
                    // sun, the spawned object has a Light, and SunContribution is set.
                    fog.sunContribution = false;
                    if (a_state.SunLight != null && m_sunLightGO != null)
                    {
                        Light sunLight = m_sunLightGO.GetComponent<Light>();
                        if (sunLight != null)
                        {
                            fog.SunTransform = m_sunLightGO.transform;
                            fog.SunColor = sunLight.color;

                            if (a_state.SunContribution)
                            {
                                fog.sunContribution = true;
                            }
                        }
                    }
                    else
                    {
                        fog.SunTransform = null;
                    }

                    // Started after the density fields above are assigned, because the coroutine
                    // captures heightDensity and heightDensity1 as its baselines when it starts.
                    if (a_state.UseFogDensityCurve)
                    {
                        StartCoroutine(ApplyFogIntensityCurve(fog));
                    }
                }
                else
                {
                    Debug.LogWarning("Could not apply layered fog");
                }
            }
            else
            {
                Debug.LogWarning("Could not apply layered fog");
            }

            // Scale is 0 for all wind amounts except None, which writes -1 for both globals, the
            // same values RemoveCurrentState writes.
            switch (a_state.WindAmount)
            {
                case EnvironmentStateWindAmount.None:
                    Shader.SetGlobalFloat("_gWindIntensity", -1.0f);
                    Shader.SetGlobalFloat("_gWindScale", -1.0f);
                    break;

                case EnvironmentStateWindAmount.Low:
                    Shader.SetGlobalFloat("_gWindIntensity", 0.0f);
                    Shader.SetGlobalFloat("_gWindScale", 0.0f);
                    break;

                case EnvironmentStateWindAmount.Medium:
                    Shader.SetGlobalFloat("_gWindIntensity", 0.25f);
                    Shader.SetGlobalFloat("_gWindScale", 0.0f);
                    break;

                case EnvironmentStateWindAmount.High:
                    Shader.SetGlobalFloat("_gWindIntensity", 0.5f);
                    Shader.SetGlobalFloat("_gWindScale", 0.0f);
                    break;
            }

            // update the in scene dynamic realtime global illumination
            StartCoroutine(UpdateDynamicGI());

            //Notify all the interested listeners that there has been an update to the environmental state
            FindEventListeners();

            // FindEventListeners has just rebuilt these lists, so listeners added to the scene
            // since the last state change are included; each receives m_currentState, which equals
            // a_state when called through ChangeState.
            for (int i = 0; i < m_reflectionProbes.Count; i++)
            {
                m_reflectionProbes[i].UpdateProbe(m_currentState);
            }
            for (int i = 0; i < m_typeDependencies.Count; i++)
            {
                m_typeDependencies[i].OnStateChanged(m_currentState);           
            }

            for (int i = 0; i < m_caravanTypeDependencies.Count; i++)
            {
                m_caravanTypeDependencies[i].OnStateChanged(m_currentState);
            }
        }

        /// <summary>
        /// Updates the entire dynamic world once, and then waits until it has been updated more than once. The reason for this is
        /// that if the dynamic GI changes, we want it to update the dynamic GI, and then we want it to return to its previous state
        /// </summary>
        private IEnumerator UpdateDynamicGI()
        {
            // A threshold of 0 allows every change to trigger a GI update, and UpdateEnvironment
            // schedules an update of the environment lighting.
            DynamicGI.updateThreshold = 0.0f;
            DynamicGI.synchronousMode = false;
            DynamicGI.UpdateEnvironment();
            // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the threshold is never
            // raised by this coroutine.
            yield return new WaitForSeconds(0.25f);
            // The threshold is then set to float.MaxValue whatever it held before, which blocks
            // further automatic dynamic GI updates until the next state change.
            DynamicGI.updateThreshold = float.MaxValue;

        }


        /// <summary>
        /// In play mode the previous sun object is replaced by a clone of the state's SunLight,
        /// parented under the manager; the clone's shadow settings are then adjusted.
        /// </summary>
        private void SetUpSunRealTime(EnvironmentState a_state)
        {
            if (a_state.SunLight != null)
            {
                // Outside play mode the existing light is kept and no new one is created, so
                // m_sunLightGO may be null when the lines below read it.
                if (Application.isPlaying)
                {
                    // The old instance is destroyed before cloning so only one sun from this
                    // manager exists at a time.
                    if (m_sunLightGO != null)
                    {
                        DestroyImmediate(m_sunLightGO);
                    }
                    // Instantiate copies the prefab; the cast gives null if SunLight is not a
                    // GameObject, and the null check below then returns early.
                    m_sunLightGO = Instantiate(a_state.SunLight) as GameObject;
                }
                if (m_sunLightGO == null)
                {
                    return;
                }

                Transform sunLightTransform = m_sunLightGO.GetComponent<Transform>();
                // Parenting under the manager keeps the sun with the manager's scene and
                // transform.
                sunLightTransform.parent = transform;

                Light sunLight = m_sunLightGO.GetComponent<Light>();
                sunLight.shadowResolution = (UnityEngine.Rendering.LightShadowResolution)(-1);
                // Clamp01 limits the prefab's shadow strength to 0..1, so a value of 1.4 becomes 1
                // and -0.2 becomes 0.
                sunLight.shadowStrength = Mathf.Clamp01(sunLight.shadowStrength);
            }
            else
            {
                Debug.LogError("Environmental State does not have a light [" + a_state.Name + "]");
            }
        }

        /// <summary>
        /// Static, so it can apply a state's render settings without a manager instance; it is also
        /// the first setting step inside SetUpState.
        /// </summary>
        public static void SetRenderSettings(EnvironmentState a_state)
        {
            // Ambient intensity is forced to 1 for every state, and the fog mode below is always
            // Exponential whatever the state holds.
            RenderSettings.ambientIntensity = 1.0f;

            if (a_state.Skybox != null)
            {
                RenderSettings.skybox = a_state.Skybox;
            }
            else
            {
                Debug.LogError("Environmental State does not have a skybox [" + a_state.Name  +"]");
            }
            
            // Fog color and density are written even when UseDistanceFog is false, so toggling fog
            // on later shows this state's values.
            RenderSettings.fog = a_state.UseDistanceFog;
            RenderSettings.fogColor = a_state.FogDistanceColor;
            RenderSettings.fogMode = FogMode.Exponential;
            RenderSettings.fogDensity = a_state.FogDistanceDensity;
            RenderSettings.ambientSkyColor = a_state.AmbientSkyColor;
            RenderSettings.ambientEquatorColor = a_state.AmbientEquatorColor;
            RenderSettings.ambientGroundColor = a_state.AmbientGroundColor;
            RenderSettings.ambientMode = a_state.AmbientMode;
        }

        /// <summary>
        /// Scenes take priority: scene 0 is loaded if any scenes exist; otherwise state 0 is
        /// applied directly.
        /// </summary>
        public void SetFirstState()
        {
            if (m_environmentStateScenes != null && m_environmentStateScenes.Length > 0)
            {
                StartCoroutine(ChangeStateSceneAsync(m_environmentStateScenes[0]));    
            }
            else if (m_environmentStates.Length > 0)
            {
                ChangeState(m_environmentStates[0]);
            }
            else
            {
                Debug.LogError("Could not set first environment state, as there are no states set");
            }
        }

        /// <summary>
        /// Picks uniformly among entries whose Type is not Corruption, using scenes if any are
        /// configured and states otherwise.
        /// </summary>
        public void SetRandomState()
        {
            if (m_environmentStateScenes != null && m_environmentStateScenes.Length > 0)
            {
                List<EnvironmentStateScene> validStates = new List<EnvironmentStateScene>();
                validStates.AddRange(m_environmentStateScenes);
   
                // Walks backwards so RemoveAt does not shift entries that are still to be checked.
                for (int i = validStates.Count - 1; i >= 0; i--)
                {
                    if (validStates[i].Type == EnvironmentStateType.Corruption)
                    {
                        validStates.RemoveAt(i);
                    }
                }

                // With four scenes of which one is Corruption, three remain and Random.Range(0, 3)
                // picks index 0, 1 or 2.
                if (validStates.Count > 0)
                {
                    StartCoroutine(ChangeStateSceneAsync(validStates[UnityEngine.Random.Range(0, validStates.Count)]));
                }
                else
                {
                    // When every entry is Corruption, the fallback takes index 0 through
                    // SetFirstState without a type check.
                    SetFirstState();
                    Debug.LogError("Could not set random environment state scene, corruption is not a valid random choice!");
                }
            }
            else if (m_environmentStates.Length > 0)
            {
                List<EnvironmentState> validStates = new List<EnvironmentState>();
                validStates.AddRange(m_environmentStates);

                for (int i = validStates.Count - 1; i >= 0; i--)
                {
                    if (validStates[i].Type == EnvironmentStateType.Corruption)
                    {
                        validStates.RemoveAt(i);
                    }
                }

                if (validStates.Count > 0)
                {
                    ChangeState(validStates[UnityEngine.Random.Range(0, validStates.Count)]);
                }
                else 
                {
                    SetFirstState();
                    Debug.LogError("Could not set random environment state, corruption is not a valid random choice!");
                }
            }
            else
            {
                SetFirstState();
                Debug.LogError("Could not set random environment state, as there are no states set");
            }
        }

        /// <summary>
        /// List.Add does not check for duplicates, so a prop added twice is updated twice per
        /// frame.
        /// </summary>
        public void AddWindAffectedProp(EnvironmentStateWindAffectedProp a_prop)
        {
            m_windAffectedProps.Add(a_prop);
        }

        /// <summary>
        /// Removes only the first occurrence of the prop; a prop that is not in the list is
        /// ignored.
        /// </summary>
        public void RemoveWindAffectedProp(EnvironmentStateWindAffectedProp a_prop)
        {
            m_windAffectedProps.Remove(a_prop);
        }

        /// <summary>
        /// Removes any ReflectionProbe component from the manager's own object; reflection probe
        /// behaviour comes from the EnvironmentStateReflectionProbe listeners instead.
        /// </summary>
        private void SetUpReflectionProbe()
        {
            m_reflectionProbe = gameObject.GetComponent<ReflectionProbe>();
            if(m_reflectionProbe)
            {
                DestroyImmediate(m_reflectionProbe);
            }
        }

        #endregion

        /// <summary>
        /// Steps registered wind props each frame; disabled props stay registered and are skipped,
        /// not removed.
        /// </summary>
        private void Update()
        {
            // Entries are read through .enabled, so a destroyed prop still in the list would be
            // touched here; props are expected to unregister themselves.
            for (int i = 0; i < m_windAffectedProps.Count; i++)
            {
                if (m_windAffectedProps[i].enabled)
                    m_windAffectedProps[i].UpdateMovement();
            }
        }

        /// <summary>
        /// Scales the state's water level and wetness by its GlobalWaterCurve over time, one step
        /// per frame, from the first frame until just past the curve's last key.
        /// </summary>
        IEnumerator ApplyWaterCurve()
        {
            float lastTime = 0.0f;

            // Finds the largest key time, with a floor of 0; for keys at 0, 1.5 and 3 the loop
            // runs until more than 3 seconds have passed.
            for (int i = 0; i < CurrentState.GlobalWaterCurve.keys.Length; i++)
            {
                if(CurrentState.GlobalWaterCurve.keys[i].time > lastTime)
                {
                    lastTime = CurrentState.GlobalWaterCurve.keys[i].time;
                }
            }

            float currentTime = 0.0f;

            // Time advances before evaluation, so the first sample is at one frame's delta, not at
            // 0; a curve with no keys still runs once, since 0 <= 0.
            while (currentTime <= lastTime)
            {
                currentTime += Time.deltaTime;

                float currentValue = CurrentState.GlobalWaterCurve.Evaluate(currentTime);
                
                // The curve value acts as a multiplier: a value of 0.5 with WaterLevel 2 writes a
                // height of 1, and after the loop the globals keep the last sampled value.
                Shader.SetGlobalFloat("_gWaterLevelHeight", CurrentState.WaterLevel * currentValue);
                Shader.SetGlobalFloat("_gWetness", CurrentState.Wetness * currentValue);

                yield return null;
            }

            Debug.Log("Finished applying water curve");
        }

        /// <summary>
        /// Like ApplyWaterCurve, but it scales both layered fog height densities and the distance
        /// fog density by FogDensityCurve.
        /// </summary>
        IEnumerator ApplyFogIntensityCurve(DistanceAndHeightFog a_fog)
        {
            if(a_fog == null)
            {
                yield break;
            }
          
            // Baselines are captured once at start, so each frame multiplies the original
            // densities; with a baseline of 0.02 and a curve value of 0.5 the density becomes
            // 0.01.
            float originalHeightDensity = a_fog.heightDensity;
            float originalHeightDensity1 = a_fog.heightDensity1;
            float originalDistanceDensity = RenderSettings.fogDensity;

            float lastTime = 0.0f;

            for (int i = 0; i < CurrentState.FogDensityCurve.keys.Length; i++)
            {
                if (CurrentState.FogDensityCurve.keys[i].time > lastTime)
                {
                    lastTime = CurrentState.FogDensityCurve.keys[i].time;
                }
            }

            float currentTime = 0.0f;

            // Uses the same timing as the water curve: delta is added before evaluating, and the
            // loop stops on the first frame past the last key.
            while (currentTime <= lastTime)
            {
                currentTime += Time.deltaTime;

                float currentValue = CurrentState.FogDensityCurve.Evaluate(currentTime);
                
                a_fog.heightDensity = originalHeightDensity * currentValue;
                a_fog.heightDensity1 = originalHeightDensity1 * currentValue;

                RenderSettings.fogDensity = originalDistanceDensity * currentValue;

                yield return null;
            }

            Debug.Log("Finished applying fog intensity curve");
        }

        /// <summary>
        /// Draws the debug panel each GUI pass when enabled; button presses call the same public
        /// methods gameplay code uses.
        /// </summary>
        void OnGUI()
        {
            if (m_enableDebugUI)
            {
                GUILayout.BeginVertical();
                GUILayout.Space(30);

                GUILayout.BeginVertical("box");
                GUILayout.Box("Environment State Manager");

                if(GUILayout.Button("Remove current state"))
                {
                    RemoveCurrentState();
                }

                GUILayout.Space(15);

                if (EnvironmentStates != null && EnvironmentStates.Length > 0)
                {
                    for (int i = 0; i < EnvironmentStates.Length; i++)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label(EnvironmentStates[i].Name);
                        // Changes state by name, so with duplicate names the first matching entry
                        // is applied even when a later row's button is pressed.
                        if(GUILayout.Button("Set"))
                        {
                            ChangeState(EnvironmentStates[i].Name);
                        }
                        GUILayout.EndHorizontal();
                    }
                }

                GUILayout.EndVertical();
                GUILayout.EndVertical();
            }
        }
    }
}
