using Fentera.Data;
using UnityEngine;

/// <summary>
/// Health a companion keeps from one combat to the next. Init fills it from the starting values;
/// Apply hands it to the spawned companion, whose damage and healing are written back here.
/// </summary>
public class CompanionStats : MonoBehaviour
{
    /// <summary>
    /// One value of the stats.
    /// </summary>
    public class Value
    {
        private float m_value;

        public float Get()
        {
            return m_value;
        }

        public void Set(float a_value)
        {
            m_value = a_value;
        }
    }

    [SerializeField]
    private float m_startingMaxHealth = 10.0f;

    private Value m_health = new Value();
    private Value m_maxHealth = new Value();
    private Destroyable m_destroyable;
    private bool m_initialised;

    public Value Health
    {
        get
        {
            InitIfNeeded();
            return m_health;
        }
    }

    public Value MaxHealth
    {
        get
        {
            InitIfNeeded();
            return m_maxHealth;
        }
    }

    /// <summary>
    /// Back to full health at the starting maximum.
    /// </summary>
    public void Init()
    {
        m_maxHealth.Set(m_startingMaxHealth);
        m_health.Set(m_startingMaxHealth);
        m_initialised = true;
    }

    /// <summary>
    /// The spawned companion starts with the kept health, and its changes are kept from then on;
    /// a companion that died comes back at full health next time.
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

        if (m_health.Get() <= 0.0f)
        {
            m_health.Set(m_maxHealth.Get());
        }

        destroyable.MaxHealth = new ModifiableFloat(m_maxHealth.Get());
        destroyable.CurrentHealth = m_health.Get();

        m_destroyable = destroyable;
        m_destroyable.OnHealthChanged += OnHealthChanged;
        m_destroyable.OnMaxHealthChanged += OnHealthChanged;
    }

    public CompanionStatsData Save()
    {
        return new CompanionStatsData();
    }

    public void Load(CompanionStatsData a_data)
    {
        InitIfNeeded();
    }

    private void InitIfNeeded()
    {
        if (!m_initialised)
        {
            Init();
        }
    }

    private void OnHealthChanged(Destroyable a_destroyable)
    {
        m_maxHealth.Set(a_destroyable.CurrentMaxHealth);
        m_health.Set(a_destroyable.CurrentHealth);
    }

    private void Release()
    {
        if (m_destroyable != null)
        {
            m_destroyable.OnHealthChanged -= OnHealthChanged;
            m_destroyable.OnMaxHealthChanged -= OnHealthChanged;
        }
        m_destroyable = null;
    }

    private void OnDestroy()
    {
        Release();
    }
}
