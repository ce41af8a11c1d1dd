/*
 * Runs the Ratman King's vanish-and-return as a timed action. Begin starts the cooldown, plays the
 * out animation and hides him, leaving m_completeTime at float.MaxValue so Process keeps going
 * until the out time passes. Process then moves him once, shows him, sends each living ally in
 * m_reactionRadius a StimulusRatmanKingReaction, plays the in animation and sets the real end
 * time. SetHidden owns the invulnerability count, the Hidden flag and the indicators. Complete
 * calls SetHidden as well, so an interrupted action never leaves him hidden.
 */
using System.Collections.Generic;
using Fentera;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The Ratman King escapes his attacker: he vanishes (invulnerable and hidden), reappears at a nav
/// point away from where he stood and calls the rats of his side around him to react, each by a
/// StimulusRatmanKingReaction that carries this action.
/// </summary>
public class ActionTeleportRatmanKing : Action, IActionCondition
{
    #region Inspector Variables

    [SerializeField]
    private string m_animationOut = "TeleportOut";
    [SerializeField]
    private string m_animationIn = "TeleportIn";
    [SerializeField]
    private string m_teleportEffect = "teleport";
    [SerializeField]
    private float m_outDuration = 0.6f;
    [SerializeField]
    private float m_inDuration = 0.6f;
    [SerializeField]
    private Vector2 m_range = new Vector2(6.0f, 15.0f);
    [SerializeField]
    private float m_reactionRadius = 20.0f;
    [SerializeField]
    private float m_cooldown = 8.0f;

    #endregion

    #region Member Variables

    private AIController m_controller;
    private Targetable m_targetable;
    private Destroyable m_destroyable;

    private float m_nextAvailableTime;
    private float m_teleportTime;
    private float m_completeTime;
    private bool m_teleported;
    /// <summary>
    /// Mirrors whether this action currently holds one Invulnerable count, so SetHidden changes the
    /// count only when the state really changes.
    /// </summary>
    private bool m_hidden;

    #endregion

    #region Properties

    private AnimatorProxy Animator
    {
        get { return m_controller != null ? m_controller.Animator : null; }
    }

    #endregion

    #region Action

    protected override void Start()
    {
        base.Start();

        m_controller = Actor.GetComponent<AIController>();
        m_targetable = Actor.GetComponent<Targetable>();
        m_destroyable = Actor.GetComponent<Destroyable>();
    }

    public override bool Begin()
    {
        if (!base.Begin())
        {
            return false;
        }

        // Counted from Begin. With a cooldown of 8 s and a multiplier of 1, he may teleport again
        // 8 s after vanishing, which is 6.8 s after he reappears with the default 0.6 s out and in
        // durations.
        m_nextAvailableTime = Time.time + m_cooldown * m_controller.CooldownMultiplier;
        m_teleportTime = Time.time + m_outDuration;
        // Keeps Process returning true until the teleport step replaces this with a real end time.
        m_completeTime = float.MaxValue;
        m_teleported = false;

        AnimatorProxy animator = Animator;
        if (animator != null)
        {
            animator.Trigger(m_animationOut);
        }

        SetHidden(true);

        return true;
    }

    public override bool Process()
    {
        if (!base.Process())
        {
            return false;
        }

        if (!m_teleported && Time.time >= m_teleportTime)
        {
            m_teleported = true;
            Teleport();
            SetHidden(false);
            PostReactions();

            AnimatorProxy animator = Animator;
            if (animator != null)
            {
                animator.Trigger(m_animationIn);
            }
            // With the defaults, the whole action lasts 0.6 + 0.6 = 1.2 s.
            m_completeTime = Time.time + m_inDuration;
        }

        return Time.time < m_completeTime;
    }

    public override void Complete()
    {
        // Does nothing when Process has already shown him, because of the m_hidden test in
        // SetHidden.
        SetHidden(false);

        AnimatorProxy animator = Animator;
        if (animator != null)
        {
            animator.ResetTrigger(m_animationOut);
            animator.ResetTrigger(m_animationIn);
        }

        base.Complete();
    }

    #endregion

    #region IActionCondition

    public int CheckCost
    {
        get { return 10; }
    }

    public bool Check()
    {
        return m_controller != null && m_nextAvailableTime <= Time.time && !m_destroyable.IsDead;
    }

    #endregion

    #region Private Functions

    private void SetHidden(bool a_hidden)
    {
        if (m_hidden == a_hidden)
        {
            return;
        }

        // Invulnerable is a counter: one for the time he is gone
        m_hidden = a_hidden;
        m_destroyable.Invulnerable += a_hidden ? 1 : -1;
        m_targetable.Hidden = a_hidden;
        m_controller.SetIndicatorsVisible(!a_hidden);
    }

    /// <summary>
    /// Moves to a nav point within m_range, the one furthest from his target.
    /// </summary>
    private void Teleport()
    {
        // Uses the LevelManager's current level when a manager exists, and Level.Instance
        // otherwise. With neither, he stays where he stood, but Process still shows him and posts
        // reactions.
        Level level = LevelManager.Instance != null ? LevelManager.Instance.CurrentLevel : Level.Instance;
        if (level == null)
        {
            return;
        }

        Vector3 start = ActorTransform.position;
        List<Vector3> points = level.GetNavPointsInRange(start, m_range);
        // No nav point in range also leaves him in place.
        if (points.Count == 0)
        {
            return;
        }

        Targetable target = m_controller.Target;
        // The random pick stands only when there is no target. Otherwise the loop below replaces
        // it with the point furthest from the target, compared by squared distance; among equal
        // points, the first one wins.
        Vector3 destination = points[Random.Range(0, points.Count)];
        if (target != null)
        {
            float furthest = float.MinValue;
            for (int i = 0; i < points.Count; ++i)
            {
                float sqrDistance = (points[i] - target.transform.position).sqrMagnitude;
                if (sqrDistance > furthest)
                {
                    furthest = sqrDistance;
                    destination = points[i];
                }
            }
        }

        // Faces the target on arrival, or back toward the spot he left when there is no target. A
        // zero flat offset keeps his current rotation.
        Vector3 lookAt = target != null ? target.transform.position - destination : start - destination;
        lookAt.y = 0.0f;
        Quaternion rotation = lookAt.sqrMagnitude > 0.0001f ? Quaternion.LookRotation(lookAt.normalized) : ActorTransform.rotation;

        m_controller.Teleport(m_teleportEffect, destination, rotation);
    }

    private void PostReactions()
    {
        // Skips the king himself, null entries, and allies without a Destroyable or already dead.
        // Each remaining actor gets its own stimulus object carrying this action.
        BetterList<Targetable> allies = m_targetable.EnumerateWithinRadius(m_reactionRadius, m_targetable.Team);
        for (int i = 0; i < allies.size; ++i)
        {
            Targetable ally = allies[i];
            if (ally == null || ally == m_targetable || ally.Destroyable == null || ally.Destroyable.IsDead)
            {
                continue;
            }

            Actor actor = ally.GetComponent<Actor>();
            if (actor != null)
            {
                actor.PostStimulus(new StimulusRatmanKingReaction(this));
            }
        }
    }

    #endregion
}
