using Fentera;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// An AI's way to its target: it keeps the nearest enemy in sight as its controller's target (the
/// one it has stays its target until it is farther than the sight range and its hysteresis), and
/// walks towards it, up to the inner ring while another AI holds the target's melee attacker slot,
/// and up to the target radius once the slot is its own.
/// </summary>
public class ActionChaseAI : Action, IActionFindTarget
{
    #region Member Variables

    private AIController m_controller;
    private NavMeshAgent m_navMeshAgent;

    #endregion

    #region Action

    protected override void Start()
    {
        base.Start();

        m_controller = Actor.GetComponent<AIController>();
        m_navMeshAgent = Actor.GetComponent<NavMeshAgent>();
    }

    public override bool Process()
    {
        if (!base.Process())
        {
            return false;
        }

        Targetable target = ActorDestroyable.IsDead ? null : FindTarget();
        m_controller.Target = target;

        bool moving = false;
        if (target != null)
        {
            AIManager.AIManagerData data = m_controller.AIData;
            float stopDistance = AIManager.Instance.IsCombatantLookingToAttack(target, m_controller) ? data.TargetRadius : data.InnerRadius;
            moving = ActorTargetable.Distance(target) > stopDistance;
            if (moving)
            {
                m_navMeshAgent.SetDestination(target.transform.position);
            }
        }
        m_navMeshAgent.isStopped = !moving;

        return true;
    }

    public override void Complete()
    {
        m_navMeshAgent.isStopped = true;

        base.Complete();
    }

    #endregion

    #region IActionFindTarget

    public Targetable FindTarget()
    {
        Targetable self = ActorTargetable;
        Targetable current = m_controller.Target;
        if (current != null && self.CanAttack(current) && self.Distance(current) <= m_controller.SightRange + m_controller.SightRangeHysteresis)
        {
            return current;
        }

        Targetable best = null;
        float bestSqrDistance = m_controller.SightRange * m_controller.SightRange;
        BetterList<Targetable> targets = self.EnumerateWithinRadiusLOS(m_controller.SightRange, self.GetEnemyTeams());
        for (int i = 0; i < targets.size; ++i)
        {
            Targetable other = targets[i];
            float sqrDistance = self.DistanceSq(other);
            if (self.CanAttack(other) && sqrDistance <= bestSqrDistance)
            {
                best = other;
                bestSqrDistance = sqrDistance;
            }
        }
        return best;
    }

    #endregion
}
