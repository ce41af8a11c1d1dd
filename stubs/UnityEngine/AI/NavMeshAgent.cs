// Stand-in for the engine's UnityEngine.AI.NavMeshAgent: destination, path and settings kept as state; Move shifts the transform;
// after Update an agent that has a path and is not stopped walks straight to its destination at its speed.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0,
        LowQualityObstacleAvoidance = 1,
        MedQualityObstacleAvoidance = 2,
        GoodQualityObstacleAvoidance = 3,
        HighQualityObstacleAvoidance = 4
    }

    public class NavMeshAgent : Behaviour
    {
        private static readonly List<NavMeshAgent> s_agents = new List<NavMeshAgent>();
        private Vector3 m_destination;
        private NavMeshPath m_path = new NavMeshPath();

        public bool isStopped { get; set; }
        public float speed { get; set; } = 3.5f;
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public float baseOffset { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int areaMask { get; set; } = NavMesh.AllAreas;

        public NavMeshAgent()
        {
            s_agents.Add(this);
        }

        public Vector3 destination
        {
            get { return m_destination; }
            set { SetDestination(value); }
        }

        public NavMeshPath path
        {
            get
            {
                NavMeshPath l_copy = new NavMeshPath();
                l_copy.corners = (Vector3[])m_path.corners.Clone();
                l_copy.status = m_path.status;
                return l_copy;
            }
        }

        public bool SetDestination(Vector3 a_target)
        {
            NavMeshHit l_hit;
            if (!NavMesh.SamplePosition(a_target, out l_hit, float.PositiveInfinity, areaMask))
            {
                return false;
            }
            m_destination = l_hit.position;
            NavMesh.CalculatePath(transform.position, m_destination, areaMask, m_path);
            return true;
        }

        public void Move(Vector3 a_offset)
        {
            // The offset is added to the transform as given, height included; Unity's
            // NavMeshAgent.Move keeps the agent constrained to the NavMesh surface.
            transform.position += a_offset;
        }

        internal static void UpdateAll(float a_deltaTime)
        {
            s_agents.RemoveAll(a => a.m_destroyed);
            foreach (NavMeshAgent agent in s_agents.ToArray())
            {
                if (agent.isActiveAndEnabled && agent.gameObject.IsLive && !agent.isStopped && agent.m_path.status == NavMeshPathStatus.PathComplete)
                {
                    Vector3 l_offset = agent.m_destination - NavMesh.OnPlane(agent.transform.position);
                    float l_step = agent.speed * a_deltaTime;
                    agent.transform.position += l_offset.magnitude <= l_step ? l_offset : l_offset.normalized * l_step;
                }
            }
        }

        internal static void ResetAll()
        {
            s_agents.Clear();
        }
    }
}
