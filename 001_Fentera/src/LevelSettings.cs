using UnityEngine;

/// <summary>
/// What a combat level needs besides its own scene: the managers it creates for itself, the
/// managers that live for the whole game (created only if missing) and the scenes loaded on top of
/// it.
/// </summary>
[CreateAssetMenu(menuName = "Fentera/Level Settings")]
public class LevelSettings : ScriptableObject
{
	[SerializeField]
	private GameObject[] m_singletons = new GameObject[0];
	[SerializeField]
	private GameObject[] m_globalSingletons = new GameObject[0];
	[SerializeField]
	private Scene[] m_additiveLevels = new Scene[0];

	/// <summary>
	/// Creates the level's own managers in the active scene.
	/// </summary>
	public void InstantiateSingletons()
	{
		for (int i = 0; i < m_singletons.Length; ++i)
		{
			GameObject prefab = m_singletons[i];
			if (prefab != null)
			{
				GameObject instance = Object.Instantiate(prefab);
				instance.name = prefab.name;
			}
		}
	}

	/// <summary>
	/// Creates the game-wide managers that don't exist yet; they survive level changes.
	/// </summary>
	public void InstantiateGlobalSingletons()
	{
		for (int i = 0; i < m_globalSingletons.Length; ++i)
		{
			GameObject prefab = m_globalSingletons[i];
			if (prefab == null)
			{
				continue;
			}

			bool exists = false;
			IGlobalSingleton[] singletons = prefab.GetComponents<IGlobalSingleton>();
			for (int singletonIdx = 0; singletonIdx < singletons.Length; ++singletonIdx)
			{
				if (singletons[singletonIdx].HasInstance)
				{
					exists = true;
					break;
				}
			}

			if (!exists)
			{
				GameObject instance = Object.Instantiate(prefab);
				instance.name = prefab.name;
				Object.DontDestroyOnLoad(instance);
			}
		}
	}

	/// <summary>
	/// Starts loading the scenes that go on top of the level (lighting, audio, ...).
	/// </summary>
	public void LoadAdditiveLevels()
	{
		for (int i = 0; i < m_additiveLevels.Length; ++i)
		{
			Scene scene = m_additiveLevels[i];
			if (scene != null)
			{
				AssetBundleManager.Instance.LoadLevelAsync(scene.SceneReference, true, true);
			}
		}
	}
}
