/*
 * Makes the actor vanish and come back somewhere else. Begin plays the disappear animation and
 * marks the actor invulnerable and hidden. When that animation state exits, the actor is
 * teleported to a random nav point nearby, preferring points inside the camera view, and its
 * NavMeshAgent baseOffset is dropped to -1000 so it sits out of sight. Each Process while
 * disappeared checks the appear condition. When it passes, the reappear animation starts,
 * invulnerability is removed, the offset is restored after 0.05 s and the actor turns to face its
 * target. The exit of the reappear state calls Complete, which undoes these changes.
 */
using Fentera;
using Fentera.Cameras;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ActionWraithDisappear : Action
{
    [SerializeField] string m_animationDisappear = "Disappear";
    [SerializeField] string m_animationAppear = "Reappear";
    /// <summary>
    /// When no condition is assigned, the actor starts reappearing on the first Process after it
    /// has disappeared.
    /// </summary>
    [SerializeField] ConditionAND m_appearCondition;

    private AIController m_controller;
    protected Targetable m_targetable;
    private NavMeshAgent m_navMeshAgent;
    private Destroyable m_destroyable;

    /// <summary>
    /// Saved when the disappear state exits and written back in Complete.
    /// </summary>
    private int m_lastAvoidancePriority;
    private float m_baseOffset;

    private bool m_disappeared;
    /// <summary>
    /// Makes the Invulnerable decrement happen at most once per Begin, whether reappearing or
    /// Complete comes first.
    /// </summary>
    private bool m_clearedInvulnerable;

    protected override void Start()
    {
        base.Start();
        m_controller = Actor.GetComponent<AIController>();
        m_targetable = Actor.GetComponent<Targetable>();
        m_navMeshAgent = Actor.GetComponent<NavMeshAgent>();
        m_destroyable = Actor.GetComponent<Destroyable>();
    }

    private AnimatorProxy Animator
    {
        get { return m_controller.Animator; }
    }

    public override bool Begin()
    {
        if (!base.Begin())
            return false;

        AnimatorProxy animator = Animator;
        if (animator != null)
        {
            // start animation
            animator.Trigger(m_animationDisappear);
            // These exit callbacks drive the phases: the disappear exit teleports and sinks the
            // actor, and the appear exit completes the action.
            animator.SetStateExitedDelegate(m_animationDisappear, OnAnimationDisappearExit);
            animator.SetStateExitedDelegate(m_animationAppear, OnAnimationAppearExit);

            AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
            animatorEvents.OnAnimationEvent += OnAnimationEvent;

            AnimatorMove animatorMove = animator.Animator.GetComponent<AnimatorMove>();
            if (animatorMove != null)
                animatorMove.OnMove += OnDeltaMove;
        }

        // Invulnerable works as a counter; this increment is paired with the single decrement in
        // ClearInvulnerable.
        m_destroyable.Invulnerable++;
        m_controller.Targetable.Hidden = true;
        m_clearedInvulnerable = false;
        m_disappeared = false;
        // AlwaysAnimate keeps the animator updating while the actor is off screen, so the
        // state-exit callbacks still fire.
        Animator.Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

        return true;
    }

    public override bool Process()
    {
        if (!base.Process())
            return false;

        if (m_disappeared)
        {
            if (CheckDisappearConditions())
            {
                m_disappeared = false;
                Animator.Trigger(m_animationAppear);

                // Cancels any pending invoke so that only one delayed ResetBaseOffset is queued.
                CancelInvoke();
                ClearInvulnerable();

                // Reset baseOffset after a short delay.
                Invoke("ResetBaseOffset", 0.05f);

                // turn before appearing
                Targetable target = m_controller.Target;
                // The look direction is flattened to the horizontal plane, so the actor only turns
                // around the vertical axis.
                if (target != null)
                {
                    Transform trans = ActorTransform;
                    Vector3 lookDir = target.transform.position - trans.position;
                    lookDir.y = 0f;
                    lookDir.Normalize();
                    trans.rotation = Quaternion.LookRotation(lookDir);
                }
            }
        }

        return true;
    }

    private void ResetBaseOffset()
    {
        m_controller.GetComponent<NavMeshAgent>().baseOffset = m_baseOffset;
    }

    private void ClearInvulnerable()
    {
        // Guarded by the flag, so calling it from both Process and Complete lowers the counter
        // only once.
        if (!m_clearedInvulnerable)
        {
            m_clearedInvulnerable = true;
            m_destroyable.Invulnerable--;
            m_controller.Targetable.Hidden = false;
        }
    }

    public override void Complete()
    {
        // The actor is still sunk when it disappeared or when the delayed reset has not run yet;
        // in both cases the offset is restored at once here.
        bool sunk = m_disappeared || IsInvoking("ResetBaseOffset");
        CancelInvoke();
        if (sunk)
            ResetBaseOffset();
        m_disappeared = false;
        ClearInvulnerable();

        // Indicators were hidden when the disappear state exited.
        m_controller.SetIndicatorsVisible(true);

        Animator.Animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
        m_navMeshAgent.avoidancePriority = m_lastAvoidancePriority;

        AnimatorProxy animator = Animator;
        if (animator != null)
        {
            animator.SetStateExitedDelegate(m_animationAppear, null);
            animator.SetStateExitedDelegate(m_animationDisappear, null);
            animator.ResetTrigger(m_animationAppear);
            animator.ResetTrigger(m_animationDisappear);

            AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
            animatorEvents.OnAnimationEvent -= OnAnimationEvent;

            AnimatorMove animatorMove = animator.Animator.GetComponent<AnimatorMove>();
            if (animatorMove != null)
                animatorMove.OnMove -= OnDeltaMove;
        }

        // Also stops any coroutines this component is running.
        StopAllCoroutines();

        base.Complete();
    }

    private void OnAnimationDisappearExit(AnimatorStateInfo? a_stateInfo)
    {
        m_disappeared = true;

        // Priority 99 is kept for the whole time the actor is disappeared, and the saved value
        // returns only in Complete.
        m_lastAvoidancePriority = m_navMeshAgent.avoidancePriority;
        m_navMeshAgent.avoidancePriority = 99;

        DoTeleport();

        m_baseOffset = m_navMeshAgent.baseOffset;
        // The saved offset is restored by ResetBaseOffset; -1000 moves the actor far below its nav
        // position.
        m_navMeshAgent.baseOffset = -1000f;

        m_controller.SetIndicatorsVisible(false);
    }

    private void DoTeleport()
    {
        Vector3 startPos = m_controller.transform.position;

        // get nav points in range
        List<Vector3> levelPts = LevelManager.Instance.CurrentLevel.GetNavPointsInRange(startPos, new Vector2(6f, 15f));

        // Find valid teleport points also in view of the camera
        List<Vector3> teleportPts = new List<Vector3>();
        for (int i = 0; i < levelPts.Count; ++i)
        {
            Vector3 navPos = levelPts[i];
            // A zero-size Bounds turns the frustum test into a test of the single point.
            if (PlayerCamera.Instance.IsWithinFrustum(new Bounds(navPos, Vector3.zero)))
            {
                teleportPts.Add(navPos);
            }
        }

        // If nothing is in view, take something random
        if (teleportPts.Count == 0 && levelPts.Count > 0)
        {
            // Fallback when no candidate is in view: one random point from the whole set. With no
            // points at all, the actor stays where it is.
            int i = Random.Range(0, levelPts.Count);
            teleportPts.Add(levelPts[i]);
        }

        // Teleport somewhere random
        if (teleportPts.Count > 0)
        {
            int i = Random.Range(0, teleportPts.Count);
            Vector3 warpPos = teleportPts[i];

            // Points from the destination back toward the start, so the actor arrives facing where
            // it came from.
            Vector3 direction = startPos - warpPos;
            direction.y = 0f;
            direction.Normalize();
            {
                // disable pathing so can teleport
                m_navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                // This reads 99, because the disappear-exit handler has just set it, so restoring
                // it afterwards leaves the priority at 99.
                int currentAvoidance = m_navMeshAgent.avoidancePriority;
                m_navMeshAgent.avoidancePriority = 99;                  // Having the teleporting set as super high pri (lowest avoidance - 99)

                // The teleport happens with obstacle avoidance off, and avoidance is then set to
                // LowQuality no matter what type it had before.
                m_controller.Teleport(null, warpPos, Quaternion.LookRotation(direction));

                // restore after warp
                m_navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
                m_navMeshAgent.avoidancePriority = currentAvoidance;
            }
        }
    }

    private void OnAnimationAppearExit(AnimatorStateInfo? a_stateInfo)
    {
        // The end of the reappear animation ends the whole action.
        Complete();
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        // Only events from the appear or disappear states get through; the switch below has no
        // cases of its own.
        if (!a_animatorEvents.IsEventFromState(m_animationAppear, a_animationEvent) &&
            !a_animatorEvents.IsEventFromState(m_animationDisappear, a_animationEvent))
            return;

        switch (a_animationEvent.stringParameter)
        {
            default:
                break;
        }
    }

    protected bool CheckDisappearConditions()
    {
        // With no condition assigned, this returns true.
        return m_appearCondition == null || m_appearCondition.Check();
    }

    private void OnDeltaMove(Vector3 a_deltaPosition, Quaternion a_deltaRotation)
    {
        Transform transform = ActorTransform;
        // The root-motion deltas are added to the actor's current position and rotation.
        transform.SetPositionAndRotation(transform.position + a_deltaPosition, transform.rotation * a_deltaRotation);
    }
}
