using Fentera;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The player's dodge: a quick step along the move stick, or back from where the hero faces
/// without it. For its first part the hero evades: the first attack that would land then misses.
/// A running melee attack can only be broken off by a dodge once it allows it.
/// </summary>
public class ActionDodge : Action, IActionCondition, IActionEvade
{
    #region Inspector Variables

    [SerializeField]
    private string m_animation = "Dodge";
    [SerializeField]
    private float m_distance = 3.0f;
    [SerializeField]
    private float m_duration = 0.5f;
    [SerializeField]
    private float m_evadeTime = 0.4f;

    #endregion

    #region Member Variables

    private NavMeshAgent m_navMeshAgent;
    private Vector3 m_direction;
    private bool m_evadeConsumed;

    #endregion

    #region Action

    protected override void Start()
    {
        base.Start();

        m_navMeshAgent = Actor.GetComponent<NavMeshAgent>();
    }

    public override bool Begin()
    {
        if (!base.Begin())
        {
            return false;
        }

        Vector2 relative = InputManager.Instance.GetRelativeAxis(InputAxis.Move);
        m_direction = relative.sqrMagnitude > 0.0f ? new Vector3(relative.x, 0.0f, relative.y).normalized : -ActorTransform.forward;
        m_evadeConsumed = false;

        m_navMeshAgent.SetDestination(ActorTransform.position);
        m_navMeshAgent.isStopped = true;

        ActorController.Animator.Trigger(m_animation);

        return true;
    }

    public override bool Process()
    {
        if (!base.Process())
        {
            return false;
        }

        m_navMeshAgent.Move(m_direction * (m_distance / m_duration * Time.deltaTime));

        return Time.time < LastBeginTime + m_duration;
    }

    public override void Complete()
    {
        ActorController.Animator.ResetTrigger(m_animation);

        base.Complete();
    }

    #endregion

    #region IActionCondition

    public int CheckCost
    {
        get { return 1; }
    }

    public bool Check()
    {
        ActionMelee melee = Actor.GetRunningAction<ActionMelee>();
        return melee == null || melee.CanDodge;
    }

    #endregion

    #region IActionEvade

    public bool Vulnerable
    {
        get { return m_evadeConsumed || Time.time > LastBeginTime + m_evadeTime; }
    }

    public void ConsumeEvade()
    {
        m_evadeConsumed = true;
    }

    #endregion
}
