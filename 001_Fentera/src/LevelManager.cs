using System.IO;
using UnityEngine;

/// <summary>
/// Loads the combat levels from their bundles, remembers the last one loaded (to make it the active
/// scene and to unload it again) and knows the level that is loaded now and the end-of-fight
/// cameras.
/// </summary>
public class LevelManager : MonoBehaviour, IGlobalSingleton
{
	#region Static Variables

	private static LevelManager m_instance;

	#endregion

	#region Inspector Variables

	[SerializeField]
	private GloryCamera m_gloryCameraPrefab;
	[SerializeField]
	private GloryCamera m_portalCameraPrefab;
	[SerializeField]
	private GloryCamera m_deathCameraPrefab;

	#endregion

	#region Member Variables

	private Level m_currentLevel;
	private string m_lastLoadedSceneName;
	private string m_lastLoadedSceneAssetBundle;
	private AssetBundleLoadOperation m_loadOperation;

	#endregion

	#region Properties

	public static LevelManager Instance
	{
		get { return m_instance; }
	}

	public bool HasInstance
	{
		get { return m_instance != null; }
	}

	/// <summary>
	/// The level of the loaded combat scene; null while none is loaded.
	/// </summary>
	public Level CurrentLevel
	{
		get
		{
			if (m_currentLevel == null)
			{
				m_currentLevel = FindObjectOfType<Level>();
			}
			return m_currentLevel;
		}
	}

	/// <summary>
	/// Name of the scene loaded last, as the scene manager knows it.
	/// </summary>
	public string LastLoadedSceneName
	{
		get { return m_lastLoadedSceneName; }
	}

	public string LastLoadedSceneAssetBundle
	{
		get { return m_lastLoadedSceneAssetBundle; }
	}

	/// <summary>
	/// Loading of the current level in percent: 0 before a load, 50 while loading, 100 when done.
	/// </summary>
	public float CurrentLevelLoadProgress
	{
		get
		{
			if (m_loadOperation == null)
			{
				return m_lastLoadedSceneName != null ? 100.0f : 0.0f;
			}
			return m_loadOperation.IsDone() ? 100.0f : 50.0f;
		}
	}

	public GloryCamera GloryCameraPrefab
	{
		get { return m_gloryCameraPrefab; }
	}

	public GloryCamera PortalCameraPrefab
	{
		get { return m_portalCameraPrefab; }
	}

	public GloryCamera DeathCameraPrefab
	{
		get { return m_deathCameraPrefab; }
	}

	#endregion

	#region Unity Functions

	private void Awake()
	{
		m_instance = this;
	}

	private void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	#endregion

	#region Public Functions

	/// <summary>
	/// Starts loading a_scene from its bundle; with a_allowSceneActivation false the scene waits to
	/// be activated through the returned operation.
	/// </summary>
	public AssetBundleLoadLevelOperation PreLoadLevelAsync(Scene a_scene, bool a_isAdditive = true, bool a_allowSceneActivation = false)
	{
		if (a_scene == null)
		{
			Debug.LogError("LevelManager: no scene to load");
			return null;
		}

		string link = a_scene.SceneReference;

		string assetBundleName;
		string levelName;
		AssetBundleManager.RefToBundleAndAsset(link, out assetBundleName, out levelName);

		// A new level is loading, so the current one is found again once it is there
		m_currentLevel = null;
		m_lastLoadedSceneAssetBundle = assetBundleName;
		m_lastLoadedSceneName = string.IsNullOrEmpty(levelName) ? null : Path.GetFileNameWithoutExtension(levelName);

		m_loadOperation = AssetBundleManager.Instance.LoadLevelAsync(link, a_isAdditive, a_allowSceneActivation);
		return m_loadOperation as AssetBundleLoadLevelOperation;
	}

	#endregion
}
