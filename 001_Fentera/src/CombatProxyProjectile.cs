/*
 * Moves a projectile along its forward axis each frame and sweeps the stretch it just covered
 * against the combat manager's targets. It takes the opponent nearest along that stretch. On
 * touch, the target actor's running reflect action may turn it back, switching its team and
 * restarting its lifetime, or stop it; otherwise the container's effect is applied. OnEnable
 * resets the flight state, takes the team from the effect's source and registers with the
 * manager's projectile list; Finish and OnDisable remove it again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A projectile: flies straight ahead at Speed for at most Lifetime seconds and lands the effects
/// of its container on the first target of another team it touches. A target whose running action
/// can reflect it sends it back (then it hits the reflect target's side); one that can defend stops
/// it. Registers itself with the combat manager while it flies.
/// </summary>
public class CombatProxyProjectile : CombatProxy
{
    #region Inspector Variables

    [SerializeField]
    private float m_speed = 10.0f;
    [SerializeField]
    private float m_lifetime = 5.0f;
    [SerializeField]
    private float m_expireDuration = 0.25f;
    [SerializeField]
    private float m_radius = 0.25f;
    [SerializeField]
    private bool m_canReflect = true;
    [SerializeField]
    private bool m_blocksAI;

    #endregion

    #region Member Variables

    private float m_startTime;
    private bool m_reflected;
    private bool m_finished;
    private Targetable m_reflectTarget;
    private TeamType m_team;

    #endregion

    #region Properties

    /// <summary>
    /// In the last moments of its flight, or done; it no longer needs reacting to.
    /// </summary>
    public bool IsExpiring
    {
        // With a lifetime of 5, an expire window of 0.25 and a start at 10, this turns true from
        // 14.75 on.
        get { return m_finished || Time.time >= m_startTime + m_lifetime - m_expireDuration; }
    }

    public bool IsReflected
    {
        get { return m_reflected; }
    }

    public bool CanReflect
    {
        // A projectile is reflected at most once, and never in its expiring window.
        get { return m_canReflect && !m_reflected && !IsExpiring; }
    }

    /// <summary>
    /// Allies of the shooter wait for the projectile to land before acting.
    /// </summary>
    public bool BlocksAI
    {
        get { return m_blocksAI; }
    }

    #endregion

    #region Unity Functions

    protected override void OnEnable()
    {
        base.OnEnable();

        // Reset on every enable, so a re-enabled object starts a fresh flight with no reflection.
        m_startTime = Time.time;
        m_reflected = false;
        m_finished = false;
        m_reflectTarget = null;

        ICombatEffectContainer effect = Effect;
        Targetable source = effect != null ? effect.Source : null;
        // Without a source the team is None; IsOpponent then treats every target of a real,
        // non-neutral team as an opponent.
        m_team = source != null ? source.Team : TeamType.None;

        CombatManager combatManager = CombatManager.Instance;
        // The Contains check keeps a repeated enable from adding the projectile twice.
        if (combatManager != null && !combatManager.Projectiles.Contains(this))
        {
            combatManager.Projectiles.Add(this);
        }
    }

    protected override void OnDisable()
    {
        CombatManager combatManager = CombatManager.Instance;
        if (combatManager != null)
        {
            combatManager.Projectiles.Remove(this);
        }

        base.OnDisable();
    }

    private void Update()
    {
        if (m_finished)
        {
            return;
        }

        // Lifetime is checked before moving, so an expired projectile neither moves nor hits on
        // its last frame.
        if (Time.time >= m_startTime + m_lifetime)
        {
            Finish();
            return;
        }

        Vector3 start = transform.position;
        Vector3 move = transform.forward * (m_speed * Time.deltaTime);
        transform.position = start + move;

        // The sweep starts at the old position and covers the whole move, so a fast projectile
        // cannot skip past a target within one frame.
        Targetable target = FindTarget(start, move);
        if (target != null)
        {
            OnTouch(target);
        }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Seconds until the projectile would reach a_target on its current path; null when it would
    /// miss or expire first.
    /// </summary>
    public float? TestForFutureHit(Targetable a_target)
    {
        if (m_finished || a_target == null || m_speed <= 0.0f || !IsOpponent(a_target))
        {
            return null;
        }

        Vector3 forward = transform.forward;
        Vector3 toTarget = a_target.transform.position - transform.position;
        float along = Vector3.Dot(toTarget, forward);
        if (along < 0.0f)
        {
            return null;
        }

        Vector3 across = toTarget - forward * along;
        // Height is ignored. For example, with a target radius of 0.5 and a projectile radius of
        // 0.25, a sideways offset of 0.6 still counts as a hit.
        across.y = 0.0f;
        if (across.magnitude > a_target.Radius + m_radius)
        {
            return null;
        }

        float time = along / m_speed;
        // With along 20 and speed 10, time is 2; if only 1.5 seconds of lifetime remain, the
        // result is null.
        if (Time.time + time > m_startTime + m_lifetime)
        {
            return null;
        }
        return time;
    }

    #endregion

    #region Private Functions

    private bool IsOpponent(Targetable a_target)
    {
        return a_target.Team != m_team && a_target.Team != TeamType.Neutral && a_target.Team != TeamType.None;
    }

    private Targetable FindTarget(Vector3 a_start, Vector3 a_move)
    {
        CombatManager combatManager = CombatManager.Instance;
        if (combatManager == null)
        {
            return null;
        }

        List<Targetable> targets = combatManager.Targets;
        Targetable closest = null;
        float closestAlong = float.MaxValue;
        float length = a_move.magnitude;
        // With a zero move, such as a paused frame, length is 0 and the clamp below pins along to
        // 0, so only the start point is tested.
        Vector3 direction = length > 0.0f ? a_move / length : transform.forward;

        for (int i = 0; i < targets.Count; ++i)
        {
            Targetable target = targets[i];
            if (target == null || !target.isActiveAndEnabled || !IsOpponent(target) || target.Destroyable == null || target.Destroyable.IsDead)
            {
                continue;
            }

            Vector3 toTarget = target.AimTransform.position - a_start;
            // The clamp keeps the closest point on this frame's segment rather than on the
            // infinite line.
            float along = Mathf.Clamp(Vector3.Dot(toTarget, direction), 0.0f, length);
            Vector3 closestPoint = a_start + direction * along;
            Vector3 offset = target.AimTransform.position - closestPoint;
            offset.y = 0.0f;

            // The strict comparison means that on a tie the first target in the manager's list
            // wins.
            if (offset.magnitude <= target.Radius + m_radius && along < closestAlong)
            {
                closest = target;
                closestAlong = along;
            }
        }
        return closest;
    }

    private void OnTouch(Targetable a_target)
    {
        Actor actor = a_target.GetComponent<Actor>();
        IActionReflect reflectAction = actor != null ? actor.GetRunningAction<IActionReflect>() : null;
        if (reflectAction != null)
        {
            // Reflection is tried before defence, so an action that can do both reflects; a
            // projectile that can no longer be reflected may still be defended against.
            if (CanReflect && reflectAction.CanReflect(this))
            {
                reflectAction.OnReflect(this);
                Reflect(a_target, reflectAction.GetReflectTarget(this));
                return;
            }

            if (reflectAction.CanDefend(this))
            {
                reflectAction.OnDefend(this);
                Finish();
                return;
            }
        }

        CombatEffect.Apply(Effect, new CombatTarget(a_target), transform);
        Finish();
    }

    /// <summary>
    /// Sends the projectile back for a_reflector's side, towards a_target (or back the way it came).
    /// </summary>
    private void Reflect(Targetable a_reflector, Targetable a_target)
    {
        m_reflected = true;
        // Taking the reflector's team makes the shooter's side the opponents; the start time is
        // reset as well, giving a full new lifetime.
        m_team = a_reflector.Team;
        m_reflectTarget = a_target;
        m_startTime = Time.time;

        Vector3 direction = m_reflectTarget != null ? m_reflectTarget.AimTransform.position - transform.position : -transform.forward;
        // A zero direction happens when the projectile sits exactly on the reflect target's aim
        // point; the rotation is then left as it is.
        if (direction.sqrMagnitude > 0.0f)
        {
            transform.rotation = Quaternion.LookRotation(direction.normalized);
        }
    }

    private void Finish()
    {
        // Destroy only takes effect at the end of the frame, so this flag is what stops Update and
        // TestForFutureHit in the meantime.
        m_finished = true;

        CombatManager combatManager = CombatManager.Instance;
        if (combatManager != null)
        {
            combatManager.Projectiles.Remove(this);
        }

        Destroy(gameObject);
    }

    #endregion
}
