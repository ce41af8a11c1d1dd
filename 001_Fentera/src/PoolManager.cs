/*
 * Global registry that maps each prefab to its Pool and creates a named child Pool on the first
 * lookup of an unknown prefab. Awake also registers Pools already placed as children. On every
 * scene load, each pool without KeepAliveOnSceneChange is removed and destroyed, so a later lookup
 * of its prefab builds a new, empty pool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PoolManager : MonoBehaviour, IGlobalSingleton
{
	Dictionary<Object, Pool> m_poolsByPrefab = new Dictionary<Object, Pool>(new ObjectUtils.ObjectRefComparer<Object>());

	static PoolManager m_instance;

	public static PoolManager Instance
	{
		get { return m_instance; }
	}

	public Pool this [Object a_prefab]
	{
		get
		{
			Pool pool;

			if (!m_poolsByPrefab.TryGetValue(a_prefab, out pool))
			{
				var poolObj = new GameObject("Pool (" + a_prefab.name + ")");
				pool = poolObj.AddComponent<Pool>();
				pool.Prefab = a_prefab;
				ObjectUtils.SetParent(pool, transform);

				m_poolsByPrefab.Add(a_prefab, pool);
			}

			return pool;
		}
	}

	void Awake()
	{
		m_instance = this;

		SceneManager.sceneLoaded += OnSceneLoaded;

		// Dictionary.Add throws on a duplicate key, so two prepared child pools sharing one prefab
		// fail here.
		var preparedPools = transform.GetComponentsInChildren<Pool>();
		foreach( var pool in preparedPools )
			m_poolsByPrefab.Add( pool.Prefab, pool );
	}

    void OnDestroy()
    {
        m_instance = null;

        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

	void OnSceneLoaded(UnityEngine.SceneManagement.Scene a_scene, LoadSceneMode a_mode)
	{
		Debug.Log("PoolManager.OnLevelWasLoaded before " + m_poolsByPrefab.Count);

		// ToArray snapshots the matching entries, so removing them from the dictionary inside the
		// loop does not break enumeration.
		foreach (var pool in m_poolsByPrefab.Where(p => !p.Value.KeepAliveOnSceneChange).ToArray())
		{
			m_poolsByPrefab.Remove(pool.Key);
			Destroy(pool.Value.gameObject);
		}

		Debug.Log("PoolManager.OnLevelWasLoaded after " + m_poolsByPrefab.Count);
	}

	bool IGlobalSingleton.HasInstance
	{
		get { return m_instance != null; }
	}
}
