using Fentera;
using UnityEngine;

/// <summary>
/// An AI's melee attack: when its target is within reach and the AI manager has given it the
/// target's melee attacker slot, the AI stops and plays the attack. The animation's "parry" event
/// opens the window in which the attack can be countered; its "hit" event closes it and strikes the
/// target with this action's effects, unless the target is evading. A counter stops the attack
/// (and holds the AI still for the counter pause when it may be paused). The attack ends when its
/// animation state is left, and the slot goes back to the AI manager.
/// </summary>
public class ActionMeleeAI : ActionAttackAI, IActionCondition, IActionAICombat, IActionParry
{
    #region Inspector Variables

    [SerializeField]
    private string m_animation = "Attack";
    [SerializeField]
    private float m_range = 2.5f;
    [SerializeField]
    private bool m_canCounter = true;
    [SerializeField]
    private float m_counterPause = 1.0f;
    [SerializeField]
    private bool m_isPushBack;
    [SerializeField]
    private CombatCategory m_category = CombatCategory.Melee;

    #endregion

    #region Member Variables

    private float? m_parryTime;
    private float? m_pauseEndTime;
    private bool m_countered;
    private bool m_done;

    #endregion

    #region Action

    public override bool Begin()
    {
        if (!base.Begin())
        {
            return false;
        }

        m_target = m_controller.Target;
        m_parryTime = null;
        m_countered = false;
        m_done = false;

        if (m_navMeshAgent != null)
        {
            m_navMeshAgent.SetDestination(ActorTransform.position);
            m_navMeshAgent.isStopped = true;
        }

        AnimatorProxy animator = Animator;
        animator.Trigger(m_animation);
        animator.SetStateExitedDelegate(m_animation, OnAnimationExit);
        AnimatorEvents.Get(animator).OnAnimationEvent += OnAnimationEvent;

        return true;
    }

    public override bool Process()
    {
        if (!base.Process())
        {
            return false;
        }

        if (m_pauseEndTime != null && Time.time >= m_pauseEndTime.Value)
        {
            CounterCancel();
        }

        return !m_done;
    }

    public override void Complete()
    {
        AnimatorProxy animator = Animator;
        if (animator != null)
        {
            animator.SetStateExitedDelegate(m_animation, null);
            animator.ResetTrigger(m_animation);
            AnimatorEvents.Get(animator).OnAnimationEvent -= OnAnimationEvent;

            CounterCancel();
        }

        // The slot is handed back whether the attack landed or was countered
        AIManager.Instance.OnCombatantMeleeAttack(m_target, m_controller, !m_countered);

        m_parryTime = null;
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
        Targetable target = m_controller != null ? m_controller.Target : null;
        if (target == null || target.Destroyable == null || target.Destroyable.IsDead || ActorDestroyable.IsDead)
        {
            return false;
        }

        return ActorTargetable.Distance(target) <= m_range && AIManager.Instance.CanCombatantAttack(target, m_controller);
    }

    #endregion

    #region IActionAICombat

    public bool IsPolite
    {
        get { return true; }
    }

    #endregion

    #region IActionParry

    public ICombatEffectContainer Container
    {
        get { return this; }
    }

    public float? ParryTime
    {
        get { return m_parryTime; }
    }

    public bool CanCounter
    {
        get { return m_canCounter && !m_countered; }
    }

    public bool CanBePaused
    {
        get { return m_counterPause > 0.0f; }
    }

    public bool IsPushBack
    {
        get { return m_isPushBack; }
    }

    public void Counter(bool a_pause)
    {
        m_countered = true;
        m_parryTime = null;

        if (a_pause)
        {
            Animator.SetGlobalSpeed(0.0f);
            m_pauseEndTime = Time.time + m_counterPause;
        }
    }

    public void CounterCancel()
    {
        if (m_pauseEndTime != null)
        {
            m_pauseEndTime = null;
            Animator.SetGlobalSpeed(1.0f);
        }
    }

    #endregion

    #region ICombatEffectContainer

    public override CombatCategory Category
    {
        get { return m_category; }
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// The target's running evade takes the hit instead, once; the AI manager then hears that the
    /// target got away.
    /// </summary>
    private void Hit()
    {
        if (m_target == null || m_target.Destroyable.IsDead)
        {
            return;
        }

        Actor targetActor = m_target.GetComponent<Actor>();
        IActionEvade evade = targetActor != null ? targetActor.GetRunningAction<IActionEvade>() : null;
        if (evade != null && !evade.Vulnerable)
        {
            evade.ConsumeEvade();
            AIManager.Instance.TargetEvaded(m_target, m_controller);
            return;
        }

        CombatEffect.Apply(this, new CombatTarget(m_target), ActorTransform);
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        if (m_countered)
        {
            return;
        }

        switch (a_animationEvent.stringParameter)
        {
            case "parry":
                m_parryTime = Time.time;
                break;
            case "hit":
                m_parryTime = null;
                Hit();
                break;
        }
    }

    private void OnAnimationExit(AnimatorStateInfo? a_stateInfo)
    {
        m_done = true;
    }

    #endregion
}
