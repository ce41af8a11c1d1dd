/*
 * After the asset manager finishes loading, sets up a dedicated scene and removes its root
 * objects. It then instantiates a copy of every challenge, encounter and other global blackboard
 * asset under one parent object per group, keyed by asset id. The group dictionaries live on the
 * single instance and are cleared and refilled on each Init, and the Reset methods return
 * challenge or encounter copies to their defaults. Init is static but reads m_instance, so Awake
 * must already have run.
 */
using NodeCanvas.Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Creates the global blackboards in their own scene and keeps them by asset id.
/// </summary>
public class GlobalBlackboardManager : MonoBehaviour, IGlobalSingleton
{
    /// <summary>
    /// Each query reads AssetManager.Instance on every access, so it needs the asset manager to
    /// exist.
    /// </summary>
    public static IAssetQuery<GlobalBlackboard> ChallengeBlackboardQuery
    {
        get
        {
            return AssetManager.Instance.ChallengeBlackboards;
        }
    }
    public static IAssetQuery<GlobalBlackboard> EncounterBlackboardQuery
    {
        get
        {
            return AssetManager.Instance.EncounterBlackboards;
        }
    }
    public static IAssetQuery<GlobalBlackboard> OtherGlobalBlackboardQuery
    {
        get
        {
            return AssetManager.Instance.OtherGlobalBlackboards;
        }
    }


    private static GlobalBlackboardManager m_instance;

    private Dictionary<string, GlobalBlackboard> m_challengeBlackboards = new Dictionary<string, GlobalBlackboard>();
    private Dictionary<string, GlobalBlackboard> m_encounterBlackboards = new Dictionary<string, GlobalBlackboard>();
    private Dictionary<string, GlobalBlackboard> m_otherGlobalBlackboards = new Dictionary<string, GlobalBlackboard>();

    private static readonly string SceneName = "globalbbs";

    //---

    public static GlobalBlackboardManager Instance { get { return m_instance; } }
    public Dictionary<string, GlobalBlackboard> ChallengeBlackboards { get { return m_challengeBlackboards; } }
    public Dictionary<string, GlobalBlackboard> EncounterBlackboards { get { return m_encounterBlackboards; } }
    public Dictionary<string, GlobalBlackboard> OtherGlobalBlackboards { get { return m_otherGlobalBlackboards; } }

    //---

    private void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// Clears the field unconditionally, even if another instance has since replaced it.
    /// </summary>
    private void OnDestroy ()
    {
        m_instance = null;
    }

    //---

    private IEnumerator Start ()
    {
        // The coroutine yields one frame at a time until the asset manager exists and has finished
        // loading, and only then runs Init.
        while(AssetManager.Instance == null || AssetManager.Instance.IsLoading )
        {
            yield return null;
        }

        Init();
    }

    public static void Init ()
    {
        // The active scene is remembered because new and instantiated objects go into the active
        // scene. The blackboard scene is made active while the copies are built, and the old scene
        // is made active again afterwards.
        UnityEngine.SceneManagement.Scene previousScene = SceneManager.GetActiveScene();

        UnityEngine.SceneManagement.Scene globalBbScene = SceneManager.GetSceneByName(SceneName);
        // A named scene that exists but is not loaded is loaded by name. If no such scene exists,
        // an empty one is created at runtime.
        if (globalBbScene.IsValid())
        {
            if (!globalBbScene.isLoaded)
            {
                SceneManager.LoadScene(SceneName);
            }
        }
        else
        {
            globalBbScene = SceneManager.CreateScene(SceneName);
        }

        GameObject[] rootGameObjects = globalBbScene.GetRootGameObjects();
        // Clears out root objects, including group parents from an earlier Init. Unity's Destroy
        // runs at the end of the frame, so old and new copies exist together briefly.
        for (int i = rootGameObjects.Length - 1; i >= 0; --i)
        {
            GameObject rootGameObject = rootGameObjects[i];
            Destroy(rootGameObject);
        }
        SceneManager.SetActiveScene(globalBbScene);

        InitBlackboards("Challenges", m_instance.m_challengeBlackboards, ChallengeBlackboardQuery);
        InitBlackboards("Encounters", m_instance.m_encounterBlackboards, EncounterBlackboardQuery);
        InitBlackboards("Other", m_instance.m_otherGlobalBlackboards, OtherGlobalBlackboardQuery);

        if (previousScene.IsValid()) SceneManager.SetActiveScene(previousScene);
    }

    private static void InitBlackboards(string a_parentName, Dictionary<string, GlobalBlackboard> a_dictionary, IAssetQuery<GlobalBlackboard> a_query)
    {
        GameObject parentGameObject = new GameObject(a_parentName);
        Transform parent = parentGameObject.transform;

        // Cleared before refilling, so calling Init again does not collide with old keys. Two
        // assets sharing an asset id would still make Add throw.
        a_dictionary.Clear();

        foreach (var blackboard in a_query.Assets)
        {
            // Called on the source asset before cloning, so the copy is taken from its state
            // afterwards.
            blackboard.ForceSceneBB();

            GlobalBlackboard bb = Create(blackboard);

            bb.transform.parent = parent;
            a_dictionary.Add(bb.AssetId, bb);
        }
    }

    private static GlobalBlackboard Create(GlobalBlackboard a_blackboard)
    {
        GlobalBlackboard instance = GameObject.Instantiate<GlobalBlackboard>(a_blackboard);
        // DontSave keeps the copies out of saved scenes.
        instance.gameObject.hideFlags = HideFlags.DontSave;

        return instance;
    }

    /// <summary>
    /// Resets the existing copies in place and creates no new ones.
    /// </summary>
    public void ResetChallenges()
    {
        foreach(var bb in m_challengeBlackboards.Values)
        {
            bb.ResetToDefault();
        }
    }

    public void ResetEncounters()
    {
        foreach (var bb in m_encounterBlackboards.Values)
        {
            bb.ResetToDefault();
        }
    }

    /// <summary>
    /// Unity's bool conversion also gives false when the instance has been destroyed but not yet
    /// cleared.
    /// </summary>
    public bool HasInstance { get { return m_instance; } }
}
