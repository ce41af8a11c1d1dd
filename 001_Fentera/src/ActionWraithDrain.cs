/*
 * Runs a channelled drain on the controller's current target. Begin starts the cooldown, resets an
 * optional shared combat timer, triggers the channel animation and starts the self and target
 * effects. Channelling begins on the "channeling_start" event or on the channel state's exit,
 * whichever comes first. From then on, OnHit applies the child CombatEffects and emits drain
 * projectiles every m_applyEffectsInterval seconds. A loop timer set on the channel state's exit
 * ends the hits and plays the loop-end animation, whose exit posts a stimulus or completes.
 * OnTargetDamaged adds up damage to the target that came from this action into m_healthStolen.
 */
using Fentera;
using System.Linq;
using UnityEngine;

public class ActionWraithDrain : Action, IActionCondition, IActionTarget, ICombatEffectContainer
{
    [SerializeField] Transform m_effects;

    /// <summary>
    /// Scaled by the controller's CooldownMultiplier in Cooldown.
    /// </summary>
    [SerializeField] float m_cooldown;                                  // seconds to cooldown after action
    [SerializeField] string m_animation = "Channel";                    // animation to play during action
    [SerializeField] string m_animationLoopEnd = "ChannelEnd";          // animation to play at end of loop
    [SerializeField] float m_animationLoopDuration = 5.0f;              // seconds to repeat animation

    [SerializeField] float m_applyEffectsInterval = 1f;                 // seconds interval to apply effects to target

    [SerializeField] string m_selfEffect = "wraith_drain_channel";
    [SerializeField] string m_targetEffect = "wraith_drain";

    [SerializeField] string m_timerId;                                  // combat manager timer to synch
    [SerializeField] bool m_resetInitialTimer = false;
    [SerializeField] bool m_showIndicator = false;

    private AIController m_controller;
    protected Targetable m_targetable;

    private Targetable m_target;
    private Controller m_targetController;

    /// <summary>
    /// Stays null unless a parry window opened during this run; OnParryWindowClose uses it to
    /// decide whether to stop the indicator.
    /// </summary>
    private float? m_parryTime = null;
    /// <summary>
    /// Set in Begin, so the cooldown is counted from the start of the action, not from its end.
    /// </summary>
    private float m_nextAvailableTime;

    /// <summary>
    /// MaxValue means no hits are scheduled; it is set to the current time when channelling starts.
    /// </summary>
    private float m_nextApplyIntervalTime;

    private bool m_channelingStarted;
    private float m_animationLoopEndTime;

    /// <summary>
    /// Reset at Begin and at loop end, and increased only by damage traced back to this action.
    /// </summary>
    private float m_healthStolen;

    private CombatEffect[] m_cachedCombatEffects;

    public float NextAvailableTime
    {
        get { return m_nextAvailableTime; }
    }

    private AnimatorProxy Animator
    {
        get { return m_controller.Animator; }
    }

    private bool IsCoolingDown
    {
        get { return m_nextAvailableTime > Time.time; }
    }

    private float Cooldown
    {
        // Example: a cooldown of 4 s with a multiplier of 1.5 gives 6 s.
        get { return m_cooldown * m_controller.CooldownMultiplier; }
    }

    protected override void Start()
    {
        base.Start();
        if (!string.IsNullOrEmpty(m_timerId))
            CombatManager.Instance.AddTimer(m_timerId, m_resetInitialTimer ? Time.time : float.MinValue);

        m_controller = Actor.GetComponent<AIController>();
        m_targetable = Actor.GetComponent<Targetable>();
    }

    public override bool Begin()
    {
        if (!base.Begin())
            return false;

        m_target = m_controller.Target;

        m_healthStolen = 0f;
        // m_target is dereferenced here, so Begin needs the controller to have a target.
        Destroyable targetDestroyable = m_target.GetComponent<Destroyable>();
        targetDestroyable.OnDamaged += OnTargetDamaged;

        m_targetController = m_target.GetComponent<Controller>();

        // Example: Begin at time 10 with a 6 s cooldown makes Check return false until after time
        // 16.
        m_nextAvailableTime = Time.time + Cooldown;
        // No hits until OnChannelingStart; the loop end stays unscheduled until the channel state
        // exits.
        m_nextApplyIntervalTime = float.MaxValue;
        m_channelingStarted = false;
        m_animationLoopEndTime = float.MaxValue;

        AnimatorProxy animatorProxy = Animator;
        if (animatorProxy != null)
        {
            animatorProxy.Trigger(m_animation);
            animatorProxy.SetStateExitedDelegate(m_animation, OnAnimationExit);
            animatorProxy.SetStateExitedDelegate(m_animationLoopEnd, OnAnimationLoopEndExit);

            AnimatorEvents animatorEvents = AnimatorEvents.Get(animatorProxy);
            animatorEvents.OnAnimationEvent += OnAnimationEvent;
        }

        if (!string.IsNullOrEmpty(m_timerId))
            CombatManager.Instance.ResetTimer(m_timerId);

        // Effect names are built by appending a suffix, for example "wraith_drain_channel_start",
        // matched by "_stop" in Complete.
        m_controller.EffectSet.Trigger($"{m_selfEffect}_start", m_controller.Model);

        m_controller.EffectSet.Trigger($"{m_targetEffect}_start", m_targetController.Model);

        return true;
    }

    public override bool Process()
    {
        if (!base.Process())
            return false;

        // The next hit is timed from the current frame, so with a 1 s interval starting at t = 2,
        // hits fall at about 2, 3, 4 and so on, drifting with frame timing.
        if (Time.time >= m_nextApplyIntervalTime)
        {
            OnHit();
            m_nextApplyIntervalTime = Time.time + m_applyEffectsInterval;
        }

        // Reached only after the channel state has exited and m_animationLoopDuration seconds have
        // passed; setting MaxValue again makes this run once.
        if (Time.time >= m_animationLoopEndTime)
        {
            m_healthStolen = 0f;

            m_animationLoopEndTime = float.MaxValue;
            AnimationLoopEnd();
        }
        else
        {
            // The actor turns toward the target only while the loop has not ended.
            UpdateTurn();
        }

        return true;
    }

    private void UpdateTurn()
    {
        Transform trans = ActorTransform;
        Vector3 lookDir = m_target.transform.position - trans.position;
        lookDir.y = 0f;
        lookDir.Normalize();
        // A target directly above or below gives a zero vector after flattening, and the guard
        // keeps the current rotation in that case.
        if (lookDir.sqrMagnitude > 0f)
        {
            trans.rotation = Quaternion.LookRotation(lookDir);
        }
    }

    public override void Complete()
    {
        m_controller.EffectSet.Trigger($"{m_selfEffect}_stop", m_controller.Model);

        m_controller.EffectSet.Trigger($"{m_targetEffect}_stop", m_targetController.Model);

        AnimatorProxy animatorProxy = Animator;
        if (animatorProxy != null)
        {
            animatorProxy.SetStateExitedDelegate(m_animation, null);
            animatorProxy.SetStateExitedDelegate(m_animationLoopEnd, null);
            animatorProxy.ResetTrigger(m_animationLoopEnd);
            animatorProxy.ResetTrigger(m_animation);
            animatorProxy.SetGlobalSpeed(1f);

            AnimatorEvents animatorEvents = AnimatorEvents.Get(animatorProxy);
            animatorEvents.OnAnimationEvent -= OnAnimationEvent;
        }

        // Stops the melee indicator if a window was opened, then clears the window state for the
        // next run.
        OnParryWindowClose();
        m_parryTime = null;

        Destroyable targetDestroyable = m_target.GetComponent<Destroyable>();
        // Unhooks the handler added in Begin before the target reference is dropped.
        targetDestroyable.OnDamaged -= OnTargetDamaged;
        m_target = null;

        StopAllCoroutines();

        base.Complete();
    }

    private void AnimationLoopEnd()
    {
        // Stops further hits before the loop-end animation plays.
        m_nextApplyIntervalTime = float.MaxValue;

        Animator.Trigger(m_animationLoopEnd);
    }

    private void OnAnimationExit(AnimatorStateInfo? a_stateInfo)
    {
        // The loop timer counts from the channel state's exit; channelling also starts here if the
        // animation event did not start it first.
        m_animationLoopEndTime = Time.time + m_animationLoopDuration;
        OnChannelingStart();
    }

    private void OnChannelingStart()
    {
        // Whichever of the event and the state exit comes first schedules the first hit, and the
        // later one is ignored.
        if (m_channelingStarted)
            return;

        m_channelingStarted = true;
        m_nextApplyIntervalTime = Time.time;
    }

    private void OnAnimationLoopEndExit(AnimatorStateInfo? a_stateInfo)
    {
        // When the base action's PostStimulii is set, a custom stimulus is posted instead of
        // completing the action here.
        if (PostStimulii)
            PostCustomStimulus();
        else
            Complete();
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent) &&
            !a_animatorEvents.IsEventFromState(m_animationLoopEnd, a_animationEvent))
            return;

        switch (a_animationEvent.stringParameter)
        {
            case "channeling_start":
                OnChannelingStart();
                break;
            case "parry":
                OnParryWindowOpen();
                break;
            default:
                break;
        }
    }

    private void OnHit()
    {
        // The CombatTarget passed is this actor's own Targetable, with ActorTransform as the
        // origin.
        CombatEffect.Apply(this, new CombatTarget(m_targetable), ActorTransform);

        Transform targetTransform = m_target.transform;
        Controller targetController = m_target.GetComponent<Controller>();
        if (targetController != null && targetController.Model != null)
        {
            // Projectiles aim at the target model's "hit" attach node when one is available, and
            // at the target's transform otherwise.
            targetTransform = targetController.Model.FindAttachNode("hit");
        }
        EffectContext ctx = new EffectContext() { Transform = targetTransform };
        m_controller.EffectSet.Trigger("emit_drain_projectiles", m_controller.Model, ctx);
    }

    private void OnParryWindowOpen()
    {
        // Parry windows open only when the drain target is the player.
        if (m_target != Player.Instance.PlayerController.Targetable)
            return;

        m_parryTime = Time.time;

        if (m_showIndicator)
            CombatUtils.StartMeleeEffect(this.EffectSet, this.Model);
    }

    private void OnParryWindowClose()
    {
        if (m_parryTime == null)
            return;

        if (m_showIndicator)
            CombatUtils.StopMeleeEffect(this.EffectSet, this.Model);
    }

    private void OnTargetDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage)
    {
        ICombatEffectContainer topContainer = CombatUtils.GetTopContainer(a_damage.Container);
        // Only damage whose outermost container is this exact action object counts toward the
        // stolen health.
        if (!System.Object.ReferenceEquals(topContainer, this))
            return;

        m_healthStolen += a_damage.Amount;
    }

    public virtual int CheckCost => 1;

    public virtual bool Check()
    {
        // Availability depends only on the cooldown set in Begin.
        if (IsCoolingDown)
            return false;

        return true;
    }

    public Targetable Target
    {
        get { return m_target; }
    }

    public Targetable Source
    {
        get { return m_targetable; }
    }

    public Model Model
    {
        get { return m_controller.Model; }
    }

    public EffectSet EffectSet
    {
        get { return m_controller.EffectSet; }
    }

    public CombatSourceInfo CombatSourceInfo
    {
        // Returns no source info, unlike an implementation that builds one from Source.
        get { return null; }
    }

    CombatCategory ICombatEffectContainer.Category
    {
        get { return CombatCategory.Ability; }
    }

    CombatStage ICombatEffectContainer.Stage
    {
        // Reports the default CombatStage value.
        get { return default(CombatStage); }
    }

    public bool IsBlockable
    {
        get { return false; }
    }

    public bool IsInterceptable
    {
        get { return false; }
    }

    public bool IgnoreBlock
    {
        get { return false; }
    }

    public CombatEffect[] CombatEffects
    {
        get
        {
            // Collects CombatEffects under m_effects when it is assigned and under this object
            // otherwise, and caches them on first access.
            if (m_cachedCombatEffects == null)
                m_cachedCombatEffects = ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : this.transform).ToArray();

            return m_cachedCombatEffects;
        }
    }
}
