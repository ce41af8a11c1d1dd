using UnityEngine;

/// <summary>
/// Something an attack sends out to land its effects for it (a projectile, a beam). It carries the
/// container of the effects that fired it and tells that container (when it observes proxies) when
/// it engages and when it is done.
/// </summary>
public abstract class CombatProxy : MonoBehaviour
{
    #region Member Variables

    private ICombatEffectContainer m_effect;
    private bool m_engaged;

    #endregion

    #region Properties

    /// <summary>
    /// The container whose effects the proxy lands: the first one above the proxy where it was
    /// created.
    /// </summary>
    public ICombatEffectContainer Effect
    {
        get
        {
            if (m_effect == null)
            {
                m_effect = FindContainer();
            }
            return m_effect;
        }
    }

    #endregion

    #region Unity Functions

    protected virtual void Awake()
    {
        m_effect = FindContainer();
    }

    protected virtual void OnEnable()
    {
        m_engaged = true;

        ICombatProxyObserver observer = Effect as ICombatProxyObserver;
        if (observer != null)
        {
            observer.OnProxyEngaged(this);
        }
    }

    protected virtual void OnDisable()
    {
        if (!m_engaged)
        {
            return;
        }
        m_engaged = false;

        ICombatProxyObserver observer = Effect as ICombatProxyObserver;
        if (observer != null)
        {
            observer.OnProxyDisengaged(this);
        }
    }

    #endregion

    #region Private Functions

    private ICombatEffectContainer FindContainer()
    {
        Transform parent = transform.parent;
        return parent != null ? parent.GetComponentInParent<ICombatEffectContainer>() : null;
    }

    #endregion
}
