/*
 * Runs a channelled snare ability for an AI actor. Begin plays the snare animation and hooks
 * animator exits, animation events, root motion and the controller's hit callback. Complete
 * unhooks all of these. While channelling, qualifying hits turn the child combat effects back on
 * the attacker and apply the on-hit effects to the actor itself. Finishing runs through animator
 * state exits: either the main animation alone, or a timed loop followed by a loop-end animation.
 * Either path ends in a custom stimulus or in Complete. Check gates reuse on a cooldown.
 */
using UnityEngine;
using Fentera;
using UnityEngine.AI;
using System.Linq;

public class ActionMageSnareAI : Action, IActionCondition, ICombatEffectContainer, IActionTransition {
    [SerializeField]
    private string m_animation = "AbilitySnare";
    [SerializeField]
    private string m_animationLoopEnd = "AbilitySnareEnd";
    [SerializeField]
    private Transform m_effects;
    [SerializeField]
    private CombatEffectContainer m_startEffects;
    [SerializeField]
    private CombatEffectContainer m_onHitEffects;
    [SerializeField]
    private float m_cooldown;
    [SerializeField]
    private float m_animationLoopDuration;
    [SerializeField]
    private float m_activationDelay;
    [SerializeField]
    private string m_timerId;
    [SerializeField]
    private bool m_resetInitialTimer;

    private AIController m_controller;
    protected Targetable m_targetable;
    private Targetable m_target;
    private float? m_parryTime = null;
    private float m_nextAvailableTime;
    /// <summary>
    /// float.MaxValue means no loop end is scheduled.
    /// </summary>
    private float m_animationLoopEndTime;
    private NavMeshAgent m_navMeshAgent;
    private int m_lastAvoidancePriority;
    private bool m_stoppedChanneling;
    private CombatEffect[] m_cachedCombatEffects;

    public float NextAvailableTime {
        get { return m_nextAvailableTime; }
    }

    AnimatorProxy Animator {
        get { return m_controller.Animator; }
    }

    bool IsCoolingDown {
        get { return m_nextAvailableTime > Time.time; }
    }

    /// <summary>
    /// The base cooldown is scaled by the controller's multiplier, e.g. 10 s × 0.5 gives 5 s
    /// between uses.
    /// </summary>
    float Cooldown {
        get { return m_cooldown * (float)m_controller.CooldownMultiplier; }
    }

    protected override void Start() {
        base.Start();

        // A reset timer starts at the current time, while otherwise float.MinValue makes it count
        // as long expired.
        if (!string.IsNullOrEmpty(m_timerId)) {
            CombatManager.Instance.AddTimer(m_timerId,
                m_resetInitialTimer ? Time.time : float.MinValue);
        }

        m_controller = Actor.GetComponent<AIController>();
        m_targetable = Actor.GetComponent<Targetable>();
        m_navMeshAgent = Actor.GetComponent<NavMeshAgent>();
    }

    public override bool Begin() {
        if (!base.Begin()) {
            return false;
        }

        m_stoppedChanneling = false;
        // The cooldown is measured from the start of the cast, not from its end.
        m_nextAvailableTime = Time.time + Cooldown;
        m_animationLoopEndTime = float.MaxValue;

        AnimatorProxy animator = Animator;
        if (animator != null) {
            animator.Trigger(m_animation);
            animator.SetStateExitedDelegate(m_animation, OnAnimationExit);

            if (!string.IsNullOrEmpty(m_animationLoopEnd)) {
                animator.SetStateExitedDelegate(
                    m_animationLoopEnd, OnAnimationLoopEndExit);
            }

            AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
            animatorEvents.OnAnimationEvent += OnAnimationEvent;

            // Root motion from the animator is applied to the actor through OnDeltaMove while the
            // ability runs.
            AnimatorMove animatorMove = animator.Animator
                .GetComponent<AnimatorMove>();
            if (animatorMove != null) {
                animatorMove.OnMove += OnDeltaMove;
            }
        }

        if (!string.IsNullOrEmpty(m_timerId)) {
            CombatManager.Instance.ResetTimer(m_timerId);
        }

        if (m_startEffects != null) {
            m_startEffects.Apply(
                new CombatTarget(m_targetable), m_controller.transform);
        }

        OnParryWindowOpen();
        // Unity treats lower avoidance priority as more important, so with 1 other agents steer
        // around the channelling mage. The old value is stored for Complete to restore.
        m_lastAvoidancePriority = m_navMeshAgent.avoidancePriority;
        m_navMeshAgent.avoidancePriority = 1;
        m_controller.OnHitBy += OnHitBy;

        return true;
    }

    public override bool Process() {
        if (!base.Process()) {
            return false;
        }

        // Resetting to MaxValue before triggering makes sure the loop-end animation is triggered
        // only once per cast.
        if (Time.time >= m_animationLoopEndTime) {
            m_animationLoopEndTime = float.MaxValue;
            AnimationLoopEnd();
        }

        return true;
    }

    public override void Complete() {
        // Every subscription made in Begin is undone here. Otherwise later animator exits, events,
        // moves or hits would reach this finished action.
        m_navMeshAgent.avoidancePriority = m_lastAvoidancePriority;

        AnimatorProxy animator = Animator;
        if (animator != null) {
            animator.SetStateExitedDelegate(m_animation, null);

            if (!string.IsNullOrEmpty(m_animationLoopEnd)) {
                animator.SetStateExitedDelegate(m_animationLoopEnd, null);
                // Clearing the triggers stops a pending trigger from replaying the ability after
                // it completes.
                animator.ResetTrigger(m_animationLoopEnd);
            }

            animator.ResetTrigger(m_animation);

            AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
            animatorEvents.OnAnimationEvent -= OnAnimationEvent;

            AnimatorMove animatorMove = animator.Animator
                .GetComponent<AnimatorMove>();
            if (animatorMove != null) {
                animatorMove.OnMove -= OnDeltaMove;
            }
        }

        OnParryWindowClose();
        m_parryTime = null;
        StopAllCoroutines();
        m_controller.OnHitBy -= OnHitBy;

        base.Complete();
    }

    private void AnimationLoopEnd() {
        Animator.Trigger(m_animationLoopEnd);
    }

    /// <summary>
    /// Without a loop-end animation, the ability finishes when the main animation exits. Otherwise
    /// the loop-end trigger is scheduled m_animationLoopDuration seconds later and fired by
    /// Process.
    /// </summary>
    private void OnAnimationExit(AnimatorStateInfo? a_stateInfo) {
        if (string.IsNullOrEmpty(m_animationLoopEnd)) {
            if (PostStimulii) {
                PostCustomStimulus();
            } else {
                Complete();
            }
        } else {
            m_animationLoopEndTime = Time.time + m_animationLoopDuration;
        }
    }

    private void OnAnimationLoopEndExit(AnimatorStateInfo? a_stateInfo) {
        if (PostStimulii) {
            PostCustomStimulus();
        } else {
            Complete();
        }
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents,
        AnimationEvent a_animationEvent) {
        // Events from other animator states are ignored, so only the snare and loop-end states can
        // open the parry window or stop channelling.
        if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent) &&
            !a_animatorEvents.IsEventFromState(
                m_animationLoopEnd, a_animationEvent)) {
            return;
        }

        switch (a_animationEvent.stringParameter) {
        case "parry":
            OnParryWindowOpen();
            break;
        case "stop_channeling":
            OnStopChanneling();
            break;
        default:
            break;
        }
    }

    private void OnParryWindowOpen() { }

    private void OnParryWindowClose() {
        if (m_parryTime != null) {
            CombatUtils.StopMeleeEffect(EffectSet, Model, false);
        }
    }

    private void OnStopChanneling() {
        m_stoppedChanneling = true;
        OnParryWindowClose();
    }

    private void OnHitBy(Hit a_hit) {
        if (!CombatUtils.CanAffectProtection(
                a_hit.Effect.Container as CombatEffect)) {
            return;
        }

        // Hits are ignored after channelling stops, or during the activation delay. For example,
        // with a 0.5 s delay, a hit 0.3 s after Begin gives 0.5 > 0.3 and is ignored.
        if (m_stoppedChanneling ||
            m_activationDelay > Time.time - LastBeginTime) {
            return;
        }

        // This action is itself the effect container, so the attacker receives the child
        // CombatEffects, with the actor's transform as origin.
        CombatEffect.Apply(this, new CombatTarget(a_hit.Effect.Source),
            ActorTransform);

        if (m_onHitEffects != null) {
            m_onHitEffects.Apply(new CombatTarget(m_targetable),
                m_controller.transform);
        }
    }

    /// <summary>
    /// The animator's delta is added to the current pose, so the actor moves by root motion rather
    /// than by the nav agent.
    /// </summary>
    private void OnDeltaMove(Vector3 a_deltaPosition,
        Quaternion a_deltaRotation) {
        Transform actorTransform = ActorTransform;
        actorTransform.SetPositionAndRotation(
            actorTransform.position + a_deltaPosition,
            actorTransform.rotation * a_deltaRotation);
    }

    public virtual int CheckCost {
        get { return 1; }
    }

    public virtual bool Check() {
        if (IsCoolingDown) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Other actions may take over only after the stop_channeling event has fired.
    /// </summary>
    public bool CanTransition {
        get { return m_stoppedChanneling; }
    }

    public bool HasReachedPointOfNoReturn {
        get { return true; }
    }

    public Targetable Source {
        get { return m_targetable; }
    }

    public Model Model {
        get { return m_controller.Model; }
    }

    public EffectSet EffectSet {
        get { return m_controller.EffectSet; }
    }

    public CombatSourceInfo CombatSourceInfo {
        get { return null; }
    }

    CombatCategory ICombatEffectContainer.Category {
        get {
            return CombatCategory.Ability;
        }
    }

    CombatStage ICombatEffectContainer.Stage {
        get { return CombatStage.Damage; }
    }

    public bool IsBlockable {
        get { return false; }
    }

    public bool IsInterceptable {
        get { return false; }
    }

    public bool IgnoreBlock {
        get { return false; }
    }

    public CombatEffect[] CombatEffects {
        get {
            // The effects are collected once, from m_effects or else from this object's own
            // children. Children added later are not picked up.
            if (m_cachedCombatEffects == null) {
                m_cachedCombatEffects = ObjectUtils.GetChildren<CombatEffect>(
                    m_effects != null ? m_effects : transform).ToArray();
            }

            return m_cachedCombatEffects;
        }
    }
}
