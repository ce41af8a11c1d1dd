/*
 * Shared base for an AI's attack actions. On Start it fetches the AIController and NavMeshAgent
 * from the acting object, and subclasses fill m_target and use the agent and Animator while the
 * attack runs. As an ICombatEffectContainer it reports the actor as source and borrows Model and
 * EffectSet from the controller. It offers the CombatEffect children found under m_effects, or
 * under its own transform when m_effects is unset. The block, intercept and stage answers are
 * fixed here, except IsBlockable, which is set in the inspector, and Category, which each subclass
 * gives.
 */
using System.Linq;
using Fentera;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// What an AI's attacks share: the controller and nav agent they stop, the target they are aimed
/// at, and the effects under the action that the attack carries.
/// </summary>
public abstract class ActionAttackAI : Action, IActionTarget, ICombatEffectContainer
{
    #region Inspector Variables

    [SerializeField]
    private Transform m_effects;
    [SerializeField]
    private bool m_isBlockable = true;

    #endregion

    #region Member Variables

    protected AIController m_controller;
    protected NavMeshAgent m_navMeshAgent;
    protected Targetable m_target;
    private CombatEffect[] m_cachedCombatEffects;

    #endregion

    #region Properties

    protected AnimatorProxy Animator
    {
        // Null until Start has found a controller, so callers must check it before use.
        get { return m_controller != null ? m_controller.Animator : null; }
    }

    #endregion

    #region Action

    protected override void Start()
    {
        base.Start();

        m_controller = Actor.GetComponent<AIController>();
        m_navMeshAgent = Actor.GetComponent<NavMeshAgent>();
    }

    #endregion

    #region IActionTarget

    public Targetable Target
    {
        get { return m_target; }
    }

    #endregion

    #region ICombatEffectContainer

    public Targetable Source
    {
        get { return ActorTargetable; }
    }

    public Model Model
    {
        get { return m_controller.Model; }
    }

    public EffectSet EffectSet
    {
        get { return m_controller.EffectSet; }
    }

    public CombatEffect[] CombatEffects
    {
        get
        {
            if (m_cachedCombatEffects == null)
            {
                // Gathered once on first read and then kept, so effects added under the node later
                // are never picked up.
                m_cachedCombatEffects = ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : transform).ToArray();
            }
            return m_cachedCombatEffects;
        }
    }

    public CombatSourceInfo CombatSourceInfo
    {
        get { return null; }
    }

    public abstract CombatCategory Category { get; }

    public CombatStage Stage
    {
        get { return CombatStage.Damage; }
    }

    public bool IsBlockable
    {
        get { return m_isBlockable; }
    }

    public bool IsInterceptable
    {
        get { return true; }
    }

    public bool IgnoreBlock
    {
        get { return false; }
    }

    #endregion
}
