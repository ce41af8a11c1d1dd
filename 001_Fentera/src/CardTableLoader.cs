using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the card table scene on top of what is open and unloads it again around the levels. The
/// scene is loaded from its bundle and made the active scene once it is there.
/// </summary>
public class CardTableLoader : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField]
    private Scene m_cardTableScene;

    #endregion

    #region Properties

    public static CardTableLoader Instance { get; private set; }

    public Scene CardTableScene
    {
        get { return m_cardTableScene; }
    }

    #endregion

    #region Unity Functions

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Loads the card table (unless it is loaded already) and makes it the active scene; null when
    /// there is no card table scene to load.
    /// </summary>
    public IEnumerator LoadRoutine()
    {
        if (m_cardTableScene == null || string.IsNullOrEmpty(m_cardTableScene.SceneReference))
        {
            return null;
        }
        return Load();
    }

    /// <summary>
    /// Unloads the card table scene if it was loaded from its bundle, then (when asked) the assets
    /// nothing uses any more. A card table in a scene of the build (the first scene, with the
    /// game's own objects) stays, and the levels are loaded beside it.
    /// </summary>
    public IEnumerator UnLoad(bool unloadUnusedAssets = true)
    {
        if (m_cardTableScene != null)
        {
            UnityEngine.SceneManagement.Scene scene = SceneManager.GetSceneByName(m_cardTableScene.SceneName);
            if (scene.IsValid() && scene.isLoaded && scene.buildIndex < 0)
            {
                AsyncOperation unload = SceneManager.UnloadSceneAsync(scene);
                while (unload != null && !unload.isDone)
                {
                    yield return null;
                }
            }
        }

        if (unloadUnusedAssets)
        {
            yield return Resources.UnloadUnusedAssets();
        }
    }

    #endregion

    #region Private Functions

    private IEnumerator Load()
    {
        string sceneName = m_cardTableScene.SceneName;
        UnityEngine.SceneManagement.Scene scene = SceneManager.GetSceneByName(sceneName);

        if (!scene.IsValid() || !scene.isLoaded)
        {
            AssetBundleLoadOperation load = AssetBundleManager.Instance.LoadLevelAsync(m_cardTableScene.SceneReference, true, true);
            AssetBundleLoadLevelOperation levelLoad = load as AssetBundleLoadLevelOperation;
            if (levelLoad != null)
            {
                levelLoad.AllowSceneActivation = true;
            }

            while (load.MoveNext())
            {
                yield return load.Current;
            }

            scene = SceneManager.GetSceneByName(sceneName);
        }

        if (scene.IsValid() && scene.isLoaded)
        {
            SceneManager.SetActiveScene(scene);
        }
    }

    #endregion
}
