using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Answers line-of-sight questions between targetables, remembering each answer for a short time so
/// that the many AI asking every frame cast few lines. Made on first use when no scene holds one.
/// </summary>
public class LOSManager : MonoBehaviour
{
    private struct Entry
    {
        public bool Visible;
        public float Time;
    }

    [SerializeField]
    private float m_cacheTime = 0.2f;

    private static LOSManager s_instance;

    private Dictionary<long, Entry> m_results = new Dictionary<long, Entry>();

    public static LOSManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<LOSManager>();
                if (s_instance == null)
                {
                    GameObject managerObject = new GameObject(typeof(LOSManager).Name);
                    s_instance = managerObject.AddComponent<LOSManager>();
                }
            }
            return s_instance;
        }
    }

    private void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
    }

    private void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    /// <summary>
    /// Whether a_from can see a_to; targets that ignore line of sight are always seen.
    /// </summary>
    public bool Check(Targetable a_from, Targetable a_to)
    {
        if (a_from == null || a_to == null)
        {
            return false;
        }

        if (a_to.IgnoreLOS)
        {
            return true;
        }

        long key = ((long)a_from.GetInstanceID() << 32) | (uint)a_to.GetInstanceID();
        float time = Time.time;

        Entry entry;
        if (m_results.TryGetValue(key, out entry) && time - entry.Time < m_cacheTime)
        {
            return entry.Visible;
        }

        entry.Visible = a_from.CheckLOS(a_to);
        entry.Time = time;
        m_results[key] = entry;
        return entry.Visible;
    }
}
