// Stand-in for NodeCanvas's Node: a graph element with connections that executes on an agent and
// keeps its status until reset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract partial class Node
    {
        [SerializeField]
        private string _name;

        [NonSerialized]
        private Graph m_graph;
        [NonSerialized]
        private int m_id;
        [NonSerialized]
        private Status m_status = Status.Resting;
        [NonSerialized]
        private bool m_isChecked;
        [NonSerialized]
        private List<Connection> m_inConnections = new List<Connection>();
        [NonSerialized]
        private List<Connection> m_outConnections = new List<Connection>();

        /// <summary>
        /// While above zero, the node may be entered again while it is still executing (loops through it).
        /// </summary>
        [NonSerialized]
        public int ignoreChecked;

        public Graph graph
        {
            get { return m_graph; }
            set { m_graph = value; }
        }

        public int ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public Status status
        {
            get { return m_status; }
            set { m_status = value; }
        }

        public string name
        {
            get { return string.IsNullOrEmpty(_name) ? GetType().Name : _name; }
            set { _name = value; }
        }

        public List<Connection> inConnections { get { return m_inConnections ?? (m_inConnections = new List<Connection>()); } }

        public List<Connection> outConnections { get { return m_outConnections ?? (m_outConnections = new List<Connection>()); } }

        public virtual int maxInConnections { get { return -1; } }

        public virtual int maxOutConnections { get { return -1; } }

        public virtual Type outConnectionType { get { return typeof(Connection); } }

        public virtual bool allowAsPrime { get { return true; } }

        public virtual bool showCommentsBottom { get { return true; } }

        public Status Execute(Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards)
        {
            if (m_isChecked && ignoreChecked <= 0)
            {
                Debug.LogError("Infinite loop: node " + ID + " '" + name + "' was entered again while executing");
                return Status.Error;
            }

            bool wasChecked = m_isChecked;
            m_isChecked = true;
            try
            {
                m_status = OnExecute(a_agent, a_blackboard, a_nestedBlackboards);
            }
            finally
            {
                m_isChecked = wasChecked;
            }
            return m_status;
        }

        /// <summary>
        /// Only the target nodes are reset here, and the connections keep whatever status they had,
        /// while NodeCanvas resets each out connection, which then resets its target.
        /// </summary>
        public void Reset(bool a_recursively = true)
        {
            if (m_status == Status.Resting || m_isChecked) { return; }

            OnReset();
            m_status = Status.Resting;
            m_isChecked = true;
            if (a_recursively)
            {
                foreach (var connection in outConnections)
                {
                    if (connection.targetNode != null)
                    {
                        connection.targetNode.Reset(true);
                    }
                }
            }
            m_isChecked = false;
        }

        internal int AssignIDToGraph(int a_lastID)
        {
            if (m_isChecked) { return a_lastID; }

            m_isChecked = true;
            m_id = ++a_lastID;
            foreach (var connection in outConnections)
            {
                if (connection.targetNode != null)
                {
                    a_lastID = connection.targetNode.AssignIDToGraph(a_lastID);
                }
            }
            return a_lastID;
        }

        internal void ResetRecursion()
        {
            m_isChecked = false;
        }

        protected virtual Status OnExecute(Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards)
        {
            return m_status;
        }

        protected virtual void OnReset()
        {
        }

        public virtual void OnGraphPaused()
        {
        }

        public virtual void OnGraphStarted()
        {
        }

        public virtual void OnGraphStoped()
        {
        }

        public virtual void OnChildConnected(int a_connectionIndex)
        {
        }

        public virtual void OnChildDisconnected(int a_connectionIndex)
        {
        }

        public virtual void OnDuplicate(Node a_sourceNode, bool[] a_outInfo)
        {
        }

        public virtual void OnDestroy()
        {
        }

        public override string ToString()
        {
            return name;
        }
    }
}
