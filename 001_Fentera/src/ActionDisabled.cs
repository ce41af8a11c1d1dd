using Fentera;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Base of the actions that hold a character while it is disabled (stunned, prone, frozen,
/// snared): it plays the start effect and animation, keeps running while the disabled state lasts
/// and then completes: it plays the stop effect and the recovery, and ends once the recovery time
/// has passed.
/// </summary>
public abstract class ActionDisabled : Action
{
    #region Inspector Variables

    [SerializeField]
    private DisabledState m_state;
    [SerializeField]
    private string m_startEffect;
    [SerializeField]
    private string m_stopEffect;
    [SerializeField]
    private bool m_disableNavMesh;
    [SerializeField]
    private string m_animation;
    [SerializeField]
    private string m_recoverAnimation;
    [SerializeField]
    private float m_recoverDuration = 0.5f;

    #endregion

    #region Member Variables

    private bool m_isCompleting;
    private float m_recoveredTime;
    private bool m_navMeshDisabled;

    #endregion

    #region Properties

    /// <summary>
    /// The effect of the controller's effect set played when the action begins.
    /// </summary>
    protected virtual string StartEffect
    {
        get { return m_startEffect; }
    }

    /// <summary>
    /// The effect played when the disabled state is over.
    /// </summary>
    protected virtual string StopEffect
    {
        get { return m_stopEffect; }
    }

    /// <summary>
    /// Whether the navmesh agent is switched off while the action runs.
    /// </summary>
    protected virtual bool DisableNavMesh
    {
        get { return m_disableNavMesh; }
    }

    /// <summary>
    /// The disabled state is over and the character is recovering.
    /// </summary>
    protected bool IsCompleting
    {
        get { return m_isCompleting; }
    }

    protected Controller Controller
    {
        get { return ActorController; }
    }

    protected Targetable Targetable
    {
        get { return ActorTargetable; }
    }

    protected AnimatorProxy Animator
    {
        get
        {
            Controller controller = Controller;
            return controller != null ? controller.Animator : null;
        }
    }

    #endregion

    #region Action

    public override bool Begin()
    {
        if (!base.Begin())
        {
            return false;
        }

        m_isCompleting = false;
        m_recoveredTime = float.MaxValue;

        TriggerEffect(StartEffect);

        AnimatorProxy animator = Animator;
        if (animator != null && !string.IsNullOrEmpty(m_animation))
        {
            animator.Trigger(m_animation);
        }

        if (DisableNavMesh)
        {
            NavMeshAgent agent = Actor.GetComponent<NavMeshAgent>();
            if (agent != null && agent.enabled)
            {
                agent.enabled = false;
                m_navMeshDisabled = true;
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

        if (!m_isCompleting && !CheckDisabledConditions())
        {
            m_isCompleting = true;
            m_recoveredTime = Time.time + m_recoverDuration;
            OnCompleting();
        }

        // Runs on until the recovery is over
        return !m_isCompleting || Time.time < m_recoveredTime;
    }

    public override void Complete()
    {
        // Ended before the state was over (interrupted): the stop effect has not played yet
        if (!m_isCompleting)
        {
            TriggerEffect(StopEffect);
        }
        m_isCompleting = false;

        if (m_navMeshDisabled)
        {
            m_navMeshDisabled = false;
            NavMeshAgent agent = Actor.GetComponent<NavMeshAgent>();
            if (agent != null)
            {
                agent.enabled = true;
            }
        }

        base.Complete();
    }

    #endregion

    #region Virtual Functions

    /// <summary>
    /// The disabled state is over: plays the stop effect and the recovery animation.
    /// </summary>
    protected virtual void OnCompleting()
    {
        TriggerEffect(StopEffect);

        AnimatorProxy animator = Animator;
        if (animator != null && !string.IsNullOrEmpty(m_recoverAnimation))
        {
            animator.Trigger(m_recoverAnimation);
        }
    }

    /// <summary>
    /// Whether the character is still disabled; by default, whether the controller is still in the
    /// action's disabled state.
    /// </summary>
    protected virtual bool CheckDisabledConditions()
    {
        Controller controller = Controller;
        if (controller == null)
        {
            return false;
        }

        switch (m_state)
        {
            case DisabledState.Stunned:
                return controller.IsStunned();
            case DisabledState.Prone:
                return controller.IsProne();
            case DisabledState.Frozen:
                return controller.IsFrozen();
            case DisabledState.Snared:
                return controller.IsSnared();
        }

        return false;
    }

    #endregion

    #region Private Functions

    private void TriggerEffect(string a_effect)
    {
        Controller controller = Controller;
        if (string.IsNullOrEmpty(a_effect) || controller == null)
        {
            return;
        }

        EffectSet effectSet = controller.EffectSet;
        Model model = controller.Model;
        if (effectSet != null && model != null)
        {
            effectSet.Trigger(a_effect, model);
        }
    }

    #endregion
}
