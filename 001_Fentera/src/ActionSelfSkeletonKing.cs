/*
 * Plays a self-targeted ability animation that enough hits can knock the actor out of. Begin
 * triggers the ability state and subscribes to state exits, animation events and hits. When the
 * ability state exits, the action applies its own child combat effects to its own Targetable and
 * starts scrubbing an animator variable from 0 to 1 over m_scrubDuration. Only during that scrub
 * do Melee, AirMelee or Ranged hits count, and reaching m_hitsToCancel sends the animator to Idle
 * and completes. A parry event starts a ranged effect for non-player teams, which Complete stops.
 */
using Fentera;
using Fentera.Cameras;
using System.Linq;
using UnityEngine;

public class ActionSelfSkeletonKing : Action, IActionCondition, IActionAICombat, ICombatEffectContainer
{
    /// <summary>
    /// Parent whose child CombatEffects are applied when the ability state exits; when unset, this
    /// component's own transform is searched instead.
    /// </summary>
    [SerializeField]
    private Transform m_effects = default(Transform);
    [SerializeField]
    private float m_cooldown = default(float);
    [SerializeField]
    private string m_animation = "KingAbility";
    [SerializeField]
	private string m_animationOut = "KingAbilityEnd";
	[SerializeField]
    private string m_animationVariable = "King";
    [SerializeField]
    private float m_scrubDuration = 5f;
    [SerializeField]
    private int m_hitsToCancel = 3;
    /// <summary>
    /// Cached in Start and read by OnParryWindowOpen, whereas the Targetable property looks the
    /// component up on each use.
    /// </summary>
    private Targetable m_targetable;
    /// <summary>
    /// Time.time at which the ability state exited; non-null only while the scrub runs, which is
    /// also the only window in which hits count.
    /// </summary>
    private float? m_scrubTime;
    /// <summary>
    /// Set when a parry window opens, so Complete knows whether a ranged effect needs stopping.
    /// </summary>
    private float? m_parryTime;
    private float m_nextAvailableTime;
    private int m_hits;
    private CombatEffect[] m_cachedCombatEffects;

    private AIController Controller
    {
        get
        {
            return Actor.GetComponent<AIController>();
        }
    }

    private AnimatorProxy Animator
    {
        get
        {
            return Controller.Animator;
        }
    }

    private Targetable Targetable
    {
        get
        {
            return Actor.GetComponent<Targetable>();
        }
    }

    private bool IsCoolingDown
    {
        get
        {
            return m_nextAvailableTime > Time.time;
        }
    }

    private float Cooldown
    {
        get
        {
            return m_cooldown * Controller.CooldownMultiplier;
        }
    }

    protected override void Start()
    {
        base.Start();

        m_targetable = Actor.GetComponent<Targetable>();
    }

    public override bool Begin()
    {
        if (!base.Begin())
            return false;

        m_nextAvailableTime = Time.time + Cooldown;

        var animator = Animator;
        if (animator != null)
        {
            animator.Trigger(m_animation);
            animator.SetStateExitedDelegate(m_animation, OnAnimationExit);
			animator.SetStateExitedDelegate(m_animationOut, OnAnimationOutExit);
            animator.SetFloat(UnityEngine.Animator.StringToHash(m_animationVariable), 0f);

            var events = AnimatorEvents.Get(animator);
            events.OnAnimationEvent += OnAnimationEvent;
        }

        var controller = Controller;
        controller.OnHitBy += OnHitBy;

        return true;
    }

    public override bool Process()
    {
        if (!base.Process())
            return false;

        if (m_scrubTime != null)
        {
            // Example: 2.5 s into a 5 s scrub gives 0.5; once it clamps to 1 the timer is cleared
            // and hits stop counting.
            var scrubProgress = Mathf.Clamp01((Time.time - m_scrubTime.Value) / m_scrubDuration);

            var animator = Animator;
            animator.SetFloat(UnityEngine.Animator.StringToHash(m_animationVariable), scrubProgress);

            if (scrubProgress == 1f)
                m_scrubTime = null;
        }

        return true;
    }

    public override void Complete()
    {
        var animator = Animator;
        if (animator != null)
        {
            // Removing the exit delegates means a Complete triggered by hits is not followed by a
            // second one from the closing state's exit.
            animator.SetStateExitedDelegate(m_animation, null);
            animator.SetStateExitedDelegate(m_animationOut, null);
            animator.ResetTrigger(m_animation);
            animator.ResetTrigger("Idle");

            var events = AnimatorEvents.Get(animator);
            events.OnAnimationEvent -= OnAnimationEvent;
        }

        var controller = Controller;
        controller.OnHitBy -= OnHitBy;

        // Stops the ranged effect only if a parry window opened during this run.
        OnParryWindowClose();

        m_parryTime = null;
        m_scrubTime = null;
        m_hits = 0;

        base.Complete();
    }

    private void OnHitBy(Hit a_hit)
    {
        // Hits before the ability state exits, or after the scrub has finished, are ignored.
        if (m_scrubTime == null)
            return;

        var effect = a_hit.Effect;
        if (effect.Container == null)
            return;

        if ((effect.Container.Category & (CombatCategory.Melee | CombatCategory.AirMelee | CombatCategory.Ranged)) != 0)
        {
            // With m_hitsToCancel = 3, the third qualifying hit during the scrub cancels the
            // ability.
            if (++m_hits >= m_hitsToCancel)
            {
                var animator = Animator;
                animator.Trigger("Idle");
                Complete();
            }
        }
    }

    private void OnAnimationExit(AnimatorStateInfo? a_stateInfo)
    {
        m_scrubTime = Time.time;

        var targetable = Targetable;
        var parentTransform = Actor.transform;
        // The action is its own ICombatEffectContainer, so the applied effects report this
        // action's Ability category, Source and effect set.
        CombatEffect.Apply(this, new CombatTarget(targetable), parentTransform);
    }

	private void OnAnimationOutExit(AnimatorStateInfo? a_stateInfo)
    {
        Complete();
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        // Only events raised from the ability state are handled, and only the parry name is acted
        // on.
        if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
            return;

        var eventName = a_animationEvent.stringParameter;
        switch (eventName)
        {
        case "parry":
            OnParryWindowOpen();
            break;
        }
    }

    private void OnParryWindowOpen()
    {
        // Player-team actors never open the window, so m_parryTime stays null and Complete stops
        // nothing for them.
        if (m_targetable.Team == TeamType.Player)
            return;

        m_parryTime = Time.time;

        var effectSet = EffectSet;
        var model = Model;
        CombatUtils.StartRangedEffect(effectSet, model);
    }

    private void OnParryWindowClose()
    {
        if (m_parryTime == null)
            return;

        var effectSet = EffectSet;
        var model = Model;
        CombatUtils.StopRangedEffect(effectSet, model);
    }

    #region IActionCondition
    public int CheckCost
    {
        get
        {
            return 1;
        }
    }

    public bool Check()
    {
        if (IsCoolingDown)
            return false;

        return true;
    }
    #endregion

    #region IActionAICombat
    public bool IsPolite
    {
        get
        {
            return true;
        }
    }
    #endregion

    #region ICombatEffectContainer
    public Targetable Source
    {
        get
        {
            return Targetable;
        }
    }

    public Model Model
    {
        get
        {
            return Controller.Model;
        }
    }

    public EffectSet EffectSet
    {
        get
        {
            return Controller.EffectSet;
        }
    }

    public CombatSourceInfo CombatSourceInfo
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// OnHitBy only counts hits whose container category shares a flag with Melee, AirMelee or
    /// Ranged.
    /// </summary>
    CombatCategory ICombatEffectContainer.Category
    {
        get
        {
            return CombatCategory.Ability;
        }
    }

    CombatStage ICombatEffectContainer.Stage
    {
        get
        {
            return default(CombatStage);
        }
    }

    public bool IsBlockable
    {
        get
        {
            return false;
        }
    }

    public bool IsInterceptable
    {
        get
        {
            return false;
        }
    }

    public bool IgnoreBlock
    {
        get
        {
            return false;
        }
    }

    public CombatEffect[] CombatEffects
    {
        get
        {
            // Collected on first access and kept for the component's lifetime, so child effects
            // added later are not picked up.
            if (m_cachedCombatEffects == null)
                m_cachedCombatEffects = ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : transform).ToArray();

            return m_cachedCombatEffects;
        }
    }
    #endregion
}
