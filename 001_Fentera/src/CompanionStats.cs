using Fentera.Data;
using UnityEngine;

/// <summary>
/// Health a companion keeps from one combat to the next. Init fills it from the starting max
/// health; Apply hands it to the spawned companion, and the two follow each other from then on.
/// </summary>
public class CompanionStats : MonoBehaviour
{
    [SerializeField]
    private float m_startingMaxHealth = 10.0f;

    [SerializeField]
    private CompanionHealthStat m_health = null;

    [SerializeField]
    private CompanionMaxHealthStat m_maxHealth = null;

    private Destroyable m_destroyable;
    private bool m_initialised;

    public CompanionHealthStat Health
    {
        get
        {
            InitIfNeeded();
            return m_health;
        }
    }

    public CompanionMaxHealthStat MaxHealth
    {
        get
        {
            InitIfNeeded();
            return m_maxHealth;
        }
    }

    private void Awake()
    {
        FindStats();
    }

    private void OnDestroy()
    {
        Release();
    }

    /// <summary>
    /// Back to full health at the starting max health, with no offsets or multipliers.
    /// </summary>
    public void Init()
    {
        FindStats();
        m_initialised = true;

        m_maxHealth.Init(new ModifiableFloat(m_startingMaxHealth));
        m_health.Init(m_startingMaxHealth);
    }

    /// <summary>
    /// The spawned companion starts with the kept max health and health; its damage and healing
    /// are kept, and changes to the stats reach it while it lives. A companion that died comes back
    /// at full health.
    /// </summary>
    public void Apply(AI a_ai)
    {
        InitIfNeeded();
        Release();

        Destroyable destroyable = a_ai != null ? a_ai.GetComponent<Destroyable>() : null;
        if (destroyable == null)
        {
            return;
        }

        float maxHealth = (float)m_maxHealth.Get();
        if (m_health.Get() <= 0.0f)
        {
            m_health.Init(maxHealth);
        }

        destroyable.MaxHealth = new ModifiableFloat(maxHealth);
        destroyable.CurrentHealth = m_health.Get();

        m_destroyable = destroyable;
        m_destroyable.OnHealthChanged += OnDestroyableHealthChanged;
        m_health.OnUpdated += OnHealthUpdated;
        m_maxHealth.OnUpdated += OnMaxHealthUpdated;
    }

    /// <summary>
    /// The saved data carries no values, so a loaded companion starts at full health.
    /// </summary>
    public CompanionStatsData Save()
    {
        return new CompanionStatsData();
    }

    public void Load(CompanionStatsData a_data)
    {
        Init();
    }

    private void FindStats()
    {
        if (m_health == null)
        {
            m_health = GetComponent<CompanionHealthStat>();
            if (m_health == null)
            {
                m_health = gameObject.AddComponent<CompanionHealthStat>();
            }
        }

        if (m_maxHealth == null)
        {
            m_maxHealth = GetComponent<CompanionMaxHealthStat>();
            if (m_maxHealth == null)
            {
                m_maxHealth = gameObject.AddComponent<CompanionMaxHealthStat>();
            }
        }
    }

    private void InitIfNeeded()
    {
        if (!m_initialised)
        {
            Init();
        }
    }

    /// <summary>
    /// Written without events, so the companion's own damage and healing do not trigger stat
    /// changes.
    /// </summary>
    private void OnDestroyableHealthChanged(Destroyable a_destroyable)
    {
        m_health.Init(a_destroyable.CurrentHealth);
    }

    private void OnHealthUpdated(StatModification a_mod, float a_diff)
    {
        if (m_destroyable != null && !Mathf.Approximately(m_destroyable.CurrentHealth, m_health.Get()))
        {
            m_destroyable.CurrentHealth = m_health.Get();
        }
    }

    private void OnMaxHealthUpdated(StatModification a_mod, ModifiableFloat a_diff)
    {
        if (m_destroyable != null)
        {
            m_destroyable.MaxHealth = new ModifiableFloat((float)m_maxHealth.Get());
        }
    }

    private void Release()
    {
        if (m_destroyable != null)
        {
            m_destroyable.OnHealthChanged -= OnDestroyableHealthChanged;
        }
        if (m_health != null)
        {
            m_health.OnUpdated -= OnHealthUpdated;
        }
        if (m_maxHealth != null)
        {
            m_maxHealth.OnUpdated -= OnMaxHealthUpdated;
        }
        m_destroyable = null;
    }
}
