using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances made ahead of a fight, while the level loads: one of each spawner of the encounter and
/// of each AI its spawners spawn. Get hands an instance out (once), so spawning during the fight
/// does not have to instantiate.
/// </summary>
public class LevelPool : MonoBehaviour
{
    #region Member Variables

    private Dictionary<UnityEngine.Object, List<Component>> m_instances = new Dictionary<UnityEngine.Object, List<Component>>(new ObjectUtils.ObjectRefComparer<UnityEngine.Object>());
    private Transform m_container;

    #endregion

    #region Properties

    public static LevelPool Instance { get; private set; }

    #endregion

    #region Unity Functions

    private void Awake()
    {
        Instance = this;

        // Cached instances sleep under an inactive container until they are handed out
        GameObject container = new GameObject("Cache");
        container.SetActive(false);
        m_container = container.transform;
        m_container.SetParent(transform, false);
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
    /// Drops what is left from the last fight and caches the spawners of the coming encounter and
    /// their AI, one a frame; a_callback is called when done.
    /// </summary>
    public IEnumerator CacheAndBuild(Action a_callback = null)
    {
        Clear();

        List<AISpawner> spawnerPrefabs = new List<AISpawner>();
        CombatEncounterDescriptor descriptor = CombatEncounterDescriptor.Instance;
        CombatEncounter.Data data = descriptor != null ? descriptor.CombatEncounterData : null;
        if (data != null)
        {
            for (int i = 0; i < data.SpawnerCards.Count; ++i)
            {
                SpawnerCard card = data.SpawnerCards[i];
                if (card != null)
                {
                    AddUnique(spawnerPrefabs, card.AISpawnerPrefab);
                }
            }

            for (int i = 0; i < data.EnemySpawners.Count; ++i)
            {
                AddUnique(spawnerPrefabs, data.EnemySpawners[i]);
            }

            for (int i = 0; i < data.FriendlySpawners.Count; ++i)
            {
                AddUnique(spawnerPrefabs, data.FriendlySpawners[i]);
            }
        }

        for (int i = 0; i < spawnerPrefabs.Count; ++i)
        {
            AISpawner spawnerPrefab = spawnerPrefabs[i];
            Cache(spawnerPrefab);
            yield return null;

            AISpawner.Template[] templates = spawnerPrefab.Templates;
            if (templates == null)
            {
                continue;
            }

            // The refs' AI prefabs are loaded before they are cached, as the spawners resolve them
            spawnerPrefab.Preload();
            for (int j = 0; j < templates.Length; ++j)
            {
                AIRef aiRef = templates[j] != null ? templates[j].Ref : null;
                if (aiRef != null)
                {
                    yield return StartCoroutine(aiRef.WaitForPreload());
                }
            }

            for (int j = 0; j < templates.Length; ++j)
            {
                AIRef aiRef = templates[j] != null ? templates[j].Ref : null;
                AI aiPrefab = aiRef != null ? aiRef.ResolveAIPrefab() : null;
                if (aiPrefab != null)
                {
                    Cache(aiPrefab);
                    yield return null;
                }
            }
        }

        if (a_callback != null)
        {
            a_callback();
        }
    }

    /// <summary>
    /// Takes a cached instance of a_prefab out of the pool, still inactive and under the pool; null
    /// when none is left.
    /// </summary>
    public T Get<T>(T a_prefab) where T : Component
    {
        if (a_prefab == null)
        {
            return null;
        }

        List<Component> instances;
        if (!m_instances.TryGetValue(a_prefab, out instances))
        {
            return null;
        }

        while (instances.Count > 0)
        {
            Component instance = instances[instances.Count - 1];
            instances.RemoveAt(instances.Count - 1);
            if (instance != null)
            {
                instance.gameObject.SetActive(false);
                instance.transform.SetParent(transform, false);
                return instance as T;
            }
        }
        return null;
    }

    #endregion

    #region Private Functions

    private void Cache(Component a_prefab)
    {
        Component instance = ObjectUtils.Instantiate(a_prefab, m_container, false);
        instance.name = a_prefab.name;

        List<Component> instances;
        if (!m_instances.TryGetValue(a_prefab, out instances))
        {
            instances = new List<Component>();
            m_instances[a_prefab] = instances;
        }
        instances.Add(instance);
    }

    private void Clear()
    {
        foreach (List<Component> instances in m_instances.Values)
        {
            for (int i = 0; i < instances.Count; ++i)
            {
                if (instances[i] != null)
                {
                    Destroy(instances[i].gameObject);
                }
            }
        }
        m_instances.Clear();
    }

    private static void AddUnique(List<AISpawner> a_spawners, AISpawner a_spawner)
    {
        if (a_spawner != null && !a_spawners.Contains(a_spawner))
        {
            a_spawners.Add(a_spawner);
        }
    }

    #endregion
}
