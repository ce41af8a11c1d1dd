using UnityEngine;

/// <summary>
/// The player's counter: on begin it looks for the nearest enemy within range whose running attack
/// is in a window where it can be countered, counters that attack and uses the counter move. The
/// melee action then strikes Target with the counter's attack once CanTransition. Without such an
/// enemy the counter whiffs (Mode None).
/// </summary>
public class ActionCounter : Fentera.Action
{
    #region Inspector Variables

    [SerializeField]
    private float m_range = 4.0f;
    [SerializeField]
    private float m_transitionDelay = 0.1f;
    [SerializeField]
    private bool m_pauseOnCounter = true;

    #endregion

    #region Member Variables

    private PlayerCombatCounter m_counter;
    private Targetable m_target;
    private CounterMode m_mode;

    #endregion

    #region Properties

    public PlayerCombatCounter Counter
    {
        get
        {
            if (m_counter == null && ActorObject != null)
            {
                m_counter = ActorObject.GetComponentInChildren<PlayerCombatCounter>(true);
            }
            return m_counter;
        }
    }

    /// <summary>
    /// The enemy that was countered; null when the counter whiffed.
    /// </summary>
    public Targetable Target
    {
        get { return m_target; }
    }

    public CounterMode Mode
    {
        get { return m_mode; }
    }

    /// <summary>
    /// The counter attack may follow once the counter has run for the transition delay.
    /// </summary>
    public bool CanTransition
    {
        get { return IsRunning && Time.time >= LastBeginTime + m_transitionDelay; }
    }

    #endregion

    #region Action

    public override bool Begin()
    {
        base.Begin();

        m_target = null;
        m_mode = CounterMode.None;

        Targetable target;
        IActionParry parry = FindParry(out target);
        if (parry != null)
        {
            m_target = target;

            ICombatEffectContainer container = parry.Container;
            m_mode = container != null && (container.Category & CombatCategory.Ranged) != 0 ? CounterMode.Ranged : CounterMode.Melee;

            parry.Counter(m_pauseOnCounter && parry.CanBePaused);

            PlayerController playerController = ActorController as PlayerController;
            if (playerController != null)
            {
                playerController.Countered(container, target);
            }

            PlayerCombatCounter counter = Counter;
            if (counter != null)
            {
                counter.Use();
            }
        }

        return true;
    }

    #endregion

    #region Private Functions

    private IActionParry FindParry(out Targetable a_target)
    {
        a_target = null;

        Targetable self = ActorTargetable;
        CombatManager combatManager = CombatManager.Instance;
        if (self == null || combatManager == null)
        {
            return null;
        }

        IActionParry best = null;
        float bestSqrDistance = m_range * m_range;
        for (int i = 0; i < combatManager.Targets.Count; ++i)
        {
            Targetable other = combatManager.Targets[i];
            if (other == null || other == self || !self.IsEnemy(other))
            {
                continue;
            }

            Actor actor = other.GetComponent<Actor>();
            IActionParry parry = actor != null ? actor.GetRunningAction<IActionParry>() : null;
            if (parry == null || !parry.CanCounter || parry.ParryTime == null)
            {
                continue;
            }

            float sqrDistance = self.DistanceSq(other);
            if (sqrDistance <= bestSqrDistance)
            {
                best = parry;
                bestSqrDistance = sqrDistance;
                a_target = other;
            }
        }
        return best;
    }

    #endregion
}
