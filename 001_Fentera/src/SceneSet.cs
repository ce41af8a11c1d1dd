using System;
using System.Collections.Generic;
using Fentera.EnvironmentalStates;
using UnityEngine;

/// <summary>
/// Scenes that a fight may take place in, each with the environment states it can be played in;
/// GetRandomScene picks one of them and one of its states.
/// </summary>
public class SceneSet : ScriptableObject, IAsset
{
    [Serializable]
    public class Entry
    {
        public Scene m_scene;
        public EnvironmentStateType m_types;
    }

    [SerializeField, HideInInspector]
    private string m_id;

    [SerializeField, HideInInspector]
    private string m_assetGuid;

    [SerializeField]
    private Entry[] m_entries = new Entry[0];

    public string AssetId
    {
        get { return m_id; }
    }

    public string AssetGuid
    {
        get { return m_assetGuid; }
    }

    /// <summary>
    /// Picks an entry with a scene at random, then one of its environment states (None when it
    /// names none); null when the set holds no scene.
    /// </summary>
    public SceneResult GetRandomScene()
    {
        List<Entry> entries = new List<Entry>();
        for (int i = 0; i < m_entries.Length; ++i)
        {
            if (m_entries[i] != null && m_entries[i].m_scene != null)
            {
                entries.Add(m_entries[i]);
            }
        }

        if (entries.Count == 0)
        {
            return null;
        }

        Entry entry = entries[UnityEngine.Random.Range(0, entries.Count)];

        List<EnvironmentStateType> types = new List<EnvironmentStateType>();
        foreach (EnvironmentStateType type in Enum.GetValues(typeof(EnvironmentStateType)))
        {
            if (type != EnvironmentStateType.None && type != EnvironmentStateType.Random && (entry.m_types & type) == type)
            {
                types.Add(type);
            }
        }

        return new SceneResult()
        {
            Scene = entry.m_scene,
            Type = types.Count > 0 ? types[UnityEngine.Random.Range(0, types.Count)] : EnvironmentStateType.None
        };
    }
}
