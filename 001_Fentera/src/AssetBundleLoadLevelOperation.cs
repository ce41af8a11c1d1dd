using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Waits for the scene's bundle (and its dependencies) to be loaded, then loads the scene. While
/// AllowSceneActivation is false the scene is held back: the bundle is ready but the scene is not
/// loaded until activation is allowed.
/// </summary>
public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
{
    protected string m_AssetBundleName;
    protected string m_LevelName;
    protected bool m_IsAdditive;
    protected string m_DownloadingError;
    protected AsyncOperation m_Request;
    private bool m_allowSceneActivation;

    public AssetBundleLoadLevelOperation(string assetbundleName, string levelName, bool isAdditive, bool allowSceneActivation)
    {
        m_AssetBundleName = assetbundleName;
        m_LevelName = levelName;
        m_IsAdditive = isAdditive;
        m_allowSceneActivation = allowSceneActivation;
    }

    /// <summary>
    /// The name the scene gets once loaded, for example "card_table" for
    /// "Assets/Scenes/card_table.unity".
    /// </summary>
    private string SceneName
    {
        get { return Path.GetFileNameWithoutExtension(m_LevelName); }
    }

    public bool AllowSceneActivation
    {
        get { return m_allowSceneActivation; }
        set
        {
            m_allowSceneActivation = value;
            if (m_Request != null)
                m_Request.allowSceneActivation = value;
        }
    }

    public override bool Update()
    {
        if (m_Request != null)
            return false;

        LoadedAssetBundle bundle = AssetBundleManager.Instance.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
        if (bundle != null)
        {
            // Held back: keep waiting until activation is allowed.
            if (!m_allowSceneActivation)
                return true;

            m_Request = SceneManager.LoadSceneAsync(SceneName, m_IsAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            return false;
        }

        // A failed bundle needs no more updates; IsDone reports the error.
        return m_DownloadingError == null;
    }

    public override bool IsDone()
    {
        // Return if meeting downloading error.
        // m_DownloadingError might come from the dependency downloading.
        if (m_Request == null && m_DownloadingError != null)
        {
            Debug.LogError(m_DownloadingError);
            return true;
        }

        return m_Request != null && m_Request.isDone;
    }
}
