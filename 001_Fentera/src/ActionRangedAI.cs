/*
 * Runs one ranged attack for an AI from start to finish. Check gates it on the cooldown, a set
 * projectile prefab, a living target, and a distance inside the range band with line of sight.
 * Begin stamps the next free time and the fire time, halts the nav agent, faces the target, starts
 * the animation and listens for animator events. Process keeps turning toward the target until
 * Fire runs, by the timer or by the "fire" event, whichever comes first. Complete undoes the
 * listening, the stop and the target.
 */
using Fentera;
using UnityEngine;

/// <summary>
/// An AI's ranged attack: when its target stands between MinRange and Range and the attack has
/// cooled down, the AI stops, turns to the target, plays the attack and, on the animation's "fire"
/// event (or after the fire delay), looses a projectile that carries this action's effects.
/// </summary>
public class ActionRangedAI : ActionAttackAI, IActionCondition
{
    #region Inspector Variables

    [SerializeField]
    private string m_animation = "AttackRanged";
    [SerializeField]
    private CombatProxyProjectile m_projectilePrefab;
    [SerializeField]
    private string m_fireNode = "attach_projectile";
    [SerializeField]
    private float m_minRange = 3.0f;
    [SerializeField]
    private float m_range = 12.0f;
    [SerializeField]
    private float m_cooldown = 3.0f;
    [SerializeField]
    private float m_fireDelay = 0.5f;
    [SerializeField]
    private float m_duration = 1.2f;
    [SerializeField]
    private CombatCategory m_category = CombatCategory.Ranged;

    #endregion

    #region Member Variables

    /// <summary>
    /// Time.time before which Check refuses. It is set in Begin, so the cooldown counts from the
    /// start of the attack, not its end.
    /// </summary>
    private float m_nextAvailableTime;
    private float m_fireTime;
    /// <summary>
    /// Guards Fire so the timer and the animation event never both loose a projectile in one
    /// attack.
    /// </summary>
    private bool m_fired;

    #endregion

    #region Properties

    private bool IsCoolingDown
    {
        get { return m_nextAvailableTime > Time.time; }
    }

    private float Cooldown
    {
        // Scaled by the controller: for example, 3 s with a multiplier of 0.5 gives 1.5 s.
        get { return m_cooldown * m_controller.CooldownMultiplier; }
    }

    #endregion

    #region Action

    public override bool Begin()
    {
        if (!base.Begin())
        {
            return false;
        }

        m_target = m_controller.Target;
        m_nextAvailableTime = Time.time + Cooldown;
        // The delay shrinks with attack speed: 0.5 s at speed 2 fires after 0.25 s. The 0.01 floor
        // keeps a zero or negative speed from dividing by zero or giving a negative time.
        m_fireTime = Time.time + m_fireDelay / Mathf.Max(0.01f, m_controller.CalculateAttackSpeed());
        m_fired = false;

        if (m_navMeshAgent != null && m_navMeshAgent.enabled)
        {
            // Setting the destination to where the actor stands and stopping the agent holds it in
            // place; Complete lets the agent move again.
            m_navMeshAgent.SetDestination(ActorTransform.position);
            m_navMeshAgent.isStopped = true;
        }

        FaceTarget();

        AnimatorProxy animator = Animator;
        if (animator != null)
        {
            animator.SetFloat(UnityEngine.Animator.StringToHash("AttackSpeed"), m_controller.CalculateAttackSpeed());
            animator.Trigger(m_animation);

            AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
            if (animatorEvents != null)
            {
                // Removed again in Complete; without that, later animator events would keep
                // calling OnAnimationEvent after the action has ended.
                animatorEvents.OnAnimationEvent += OnAnimationEvent;
            }
        }

        return true;
    }

    public override bool Process()
    {
        if (!base.Process())
        {
            return false;
        }

        if (!m_fired)
        {
            FaceTarget();
            if (Time.time >= m_fireTime)
            {
                Fire();
            }
        }

        // m_duration is not scaled by attack speed, so the attack ends at LastBeginTime +
        // m_duration whether or not it has fired.
        return Time.time < LastBeginTime + m_duration;
    }

    public override void Complete()
    {
        AnimatorProxy animator = Animator;
        if (animator != null)
        {
            animator.ResetTrigger(m_animation);

            AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
            if (animatorEvents != null)
            {
                animatorEvents.OnAnimationEvent -= OnAnimationEvent;
            }
        }

        if (m_navMeshAgent != null && m_navMeshAgent.enabled)
        {
            m_navMeshAgent.isStopped = false;
        }

        m_target = null;

        base.Complete();
    }

    #endregion

    #region IActionCondition

    public int CheckCost
    {
        get { return 5; }
    }

    public bool Check()
    {
        if (m_controller == null || IsCoolingDown || m_projectilePrefab == null)
        {
            return false;
        }

        Targetable target = m_controller.Target;
        if (target == null || target.Destroyable == null || target.Destroyable.IsDead)
        {
            return false;
        }

        float distance = ActorTargetable.Distance(target);
        // Both range ends are inclusive: with 3 and 12, a target at exactly 3 or exactly 12
        // passes.
        return distance >= m_minRange && distance <= m_range && ActorTargetable.LOS(target);
    }

    #endregion

    #region ICombatEffectContainer

    public override CombatCategory Category
    {
        get { return m_category; }
    }

    #endregion

    #region Private Functions

    private void FaceTarget()
    {
        if (m_target == null)
        {
            return;
        }

        Vector3 offset = m_target.transform.position - ActorTransform.position;
        // Flattened so the AI only turns about the vertical axis. The length test keeps
        // LookRotation away from a zero vector when the target stands on the actor's spot.
        offset.y = 0.0f;
        if (offset.sqrMagnitude > 0.0001f)
        {
            ActorTransform.rotation = Quaternion.LookRotation(offset.normalized);
        }
    }

    /// <summary>
    /// Looses the projectile from the fire node towards the target. It is made under this action,
    /// so that it carries the action's effects, and then left to fly on its own.
    /// </summary>
    private void Fire()
    {
        m_fired = true;

        Model model = m_controller.Model;
        Transform node = model != null ? model.FindAttachNode(m_fireNode) : null;
        // Falls back to the actor's aim point when the model is missing or has no such attach
        // node.
        Vector3 position = node != null ? node.position : ActorTargetable.AimTransform.position;

        Vector3 direction = m_target != null ? m_target.AimTransform.position - position : ActorTransform.forward;
        // A target aim point at the spawn point itself gives no direction, so the actor's facing
        // is used instead.
        if (direction.sqrMagnitude < 0.0001f)
        {
            direction = ActorTransform.forward;
        }

        CombatProxyProjectile projectile = ObjectUtils.Instantiate(m_projectilePrefab, transform, position, Quaternion.LookRotation(direction.normalized), true);
        // Unparented while keeping its world pose, so the projectile flies on independently of the
        // AI's later movement.
        projectile.transform.SetParent(null, true);
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        if (!m_fired && a_animationEvent.stringParameter == "fire")
        {
            Fire();
        }
    }

    #endregion
}
