using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A beam: reaches Length ahead of the proxy and touches every opponent within its radius. Each
/// target that enters the beam gets the effects (through the beam's parent when it has one, which
/// decides how), and one that leaves it, or every one when the beam goes out, has them reverted
/// when the parent says so (without a parent, when m_revertOnExit is set).
/// </summary>
public class CombatProxyBeam : CombatProxy
{
    #region Inspector Variables

    [SerializeField]
    private float m_length = 10.0f;
    [SerializeField]
    private float m_radius = 0.5f;
    [SerializeField]
    private bool m_revertOnExit = true;

    #endregion

    #region Member Variables

    private ICombatProxyBeamParent m_parent;
    private List<Targetable> m_touching = new List<Targetable>();
    private List<Targetable> m_touchingQuery = new List<Targetable>();
    private Dictionary<Targetable, int> m_effectMasks = new Dictionary<Targetable, int>();
    private TeamType m_team;

    #endregion

    #region Properties

    /// <summary>
    /// The beam parent above the proxy; null when it has none.
    /// </summary>
    private ICombatProxyBeamParent Parent
    {
        get
        {
            if (m_parent == null)
            {
                Transform parent = transform.parent;
                m_parent = parent != null ? parent.GetComponentInParent<ICombatProxyBeamParent>() : null;
            }
            return m_parent;
        }
    }

    private bool RevertOnExit
    {
        get
        {
            ICombatProxyBeamParent parent = Parent;
            return parent != null ? parent.RevertOnExit : m_revertOnExit;
        }
    }

    #endregion

    #region Unity Functions

    protected override void OnEnable()
    {
        base.OnEnable();

        ICombatEffectContainer effect = Effect;
        Targetable source = effect != null ? effect.Source : null;
        m_team = source != null ? source.Team : TeamType.None;
        m_touching.Clear();
        m_effectMasks.Clear();
    }

    protected override void OnDisable()
    {
        if (RevertOnExit)
        {
            for (int i = 0; i < m_touching.Count; ++i)
            {
                if (m_touching[i] != null)
                {
                    Revert(m_touching[i]);
                }
            }
        }
        m_touching.Clear();
        m_effectMasks.Clear();

        ICombatProxyBeamParent parent = Parent;
        if (parent != null)
        {
            parent.RemoveBeam(this);
        }

        base.OnDisable();
    }

    private void Update()
    {
        FindTouching(m_touchingQuery);

        // Left the beam
        bool revertOnExit = RevertOnExit;
        for (int i = m_touching.Count - 1; i >= 0; --i)
        {
            Targetable target = m_touching[i];
            if (target != null && m_touchingQuery.Contains(target))
            {
                continue;
            }

            m_touching.RemoveAt(i);
            if (target != null && revertOnExit)
            {
                Revert(target);
            }
            m_effectMasks.Remove(target);
        }

        // Entered the beam
        for (int i = 0; i < m_touchingQuery.Count; ++i)
        {
            Targetable target = m_touchingQuery[i];
            if (!m_touching.Contains(target))
            {
                m_touching.Add(target);
                Apply(target);
            }
        }
    }

    #endregion

    #region Private Functions

    private void Apply(Targetable a_target)
    {
        ICombatProxyBeamParent parent = Parent;
        if (parent != null)
        {
            parent.Apply(this, a_target);
        }
        else
        {
            m_effectMasks[a_target] = CombatEffect.Apply(Effect, new CombatTarget(a_target), transform);
        }
    }

    private void Revert(Targetable a_target)
    {
        ICombatProxyBeamParent parent = Parent;
        if (parent != null)
        {
            parent.Revert(this, a_target);
        }
        else
        {
            int mask;
            if (m_effectMasks.TryGetValue(a_target, out mask))
            {
                CombatEffect.Revert(Effect, new CombatTarget(a_target), mask);
            }
        }
    }

    private bool IsOpponent(Targetable a_target)
    {
        return a_target.Team != m_team && a_target.Team != TeamType.Neutral && a_target.Team != TeamType.None;
    }

    /// <summary>
    /// The living opponents within the beam: along its length and no further from its line than
    /// its radius and theirs.
    /// </summary>
    private void FindTouching(List<Targetable> a_result)
    {
        a_result.Clear();

        CombatManager combatManager = CombatManager.Instance;
        if (combatManager == null)
        {
            return;
        }

        Vector3 start = transform.position;
        Vector3 direction = transform.forward;

        List<Targetable> targets = combatManager.Targets;
        for (int i = 0; i < targets.Count; ++i)
        {
            Targetable target = targets[i];
            if (target == null || !target.isActiveAndEnabled || !IsOpponent(target) || target.Destroyable == null || target.Destroyable.IsDead)
            {
                continue;
            }

            Vector3 toTarget = target.AimTransform.position - start;
            float along = Vector3.Dot(toTarget, direction);
            if (along < 0.0f || along > m_length)
            {
                continue;
            }

            Vector3 across = toTarget - direction * along;
            across.y = 0.0f;
            if (across.magnitude <= target.Radius + m_radius)
            {
                a_result.Add(target);
            }
        }
    }

    #endregion
}
