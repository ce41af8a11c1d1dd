// Stand-in for NodeCanvas's Graph: a ScriptableObject holding nodes and connections (kept as JSON
// beside its engine object references), run on an agent and blackboard until stopped.
using System;
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Serialization;
using ParadoxNotion.Services;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class Graph : ScriptableObject, ITaskSystem, ISerializationCallbackReceiver
    {
        [SerializeField]
        private string _serializedGraph;
        [SerializeField]
        private List<UnityEngine.Object> _objectReferences = new List<UnityEngine.Object>();

        [NonSerialized]
        private List<Node> m_nodes;
        [NonSerialized]
        private Node m_primeNode;
        [NonSerialized]
        private Agent m_agent = Agent.Null;
        [NonSerialized]
        private IBlackboard m_blackboard;
        [NonSerialized]
        private List<IBlackboard> m_nestedBlackboards;
        [NonSerialized]
        private Action<bool> m_onFinish;
        [NonSerialized]
        private float m_timeStarted;
        [NonSerialized]
        private bool m_isUpdating;

        public virtual Type baseNodeType { get { return typeof(Node); } }

        public virtual bool requiresAgent { get { return true; } }

        public virtual bool requiresPrimeNode { get { return true; } }

        public virtual bool autoSort { get { return false; } }

        public bool isRunning { get; private set; }

        public bool isPaused { get; private set; }

        public List<Node> allNodes
        {
            get
            {
                if (m_nodes == null)
                {
                    LoadGraph(_serializedGraph, _objectReferences);
                }
                return m_nodes;
            }
        }

        public Node primeNode
        {
            get { return allNodes != null ? m_primeNode : null; }
            set { m_primeNode = value; }
        }

        public Agent agent { get { return m_agent; } }

        public IBlackboard blackboard
        {
            get { return m_blackboard; }
            set { m_blackboard = value; }
        }

        public List<IBlackboard> nestedBlackboards
        {
            get { return m_nestedBlackboards ?? (m_nestedBlackboards = new List<IBlackboard>()); }
            set { m_nestedBlackboards = value; }
        }

        public float elapsedTime { get { return isRunning ? Time.time - m_timeStarted : 0f; } }

        public UnityEngine.Object baseObject { get { return this; } }

        /// <summary>
        /// Every task the nodes hold, with the tasks nested inside them.
        /// </summary>
        public IEnumerable<Task> Tasks
        {
            get
            {
                var seen = new HashSet<Task>();
                foreach (var node in allNodes)
                {
                    var roots = new List<Task>();
                    var assignable = node as ITaskAssignable;
                    if (assignable != null && assignable.task != null) { roots.Add(assignable.task); }
                    var holder = node as ITaskHolder;
                    if (holder != null) { roots.AddRange(holder.Tasks.Where(t => t != null)); }

                    foreach (var task in roots.SelectMany(t => new[] { t }.Concat(Task.GetTasks(t))))
                    {
                        if (seen.Add(task)) { yield return task; }
                    }
                }
            }
        }

        public List<T> GetAllNodesOfType<T>() where T : Node
        {
            return allNodes.OfType<T>().ToList();
        }

        public T GetRunningNode<T>() where T : Node
        {
            return allNodes.OfType<T>().FirstOrDefault(n => n.status == Status.Running);
        }

        public void StartGraph(Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards, Action<bool> a_callback)
        {
            if (isRunning)
            {
                Stop(true);
            }

            m_agent = a_agent ?? Agent.Null;
            m_blackboard = a_blackboard;
            m_nestedBlackboards = a_nestedBlackboards;
            m_onFinish = a_callback;
            m_timeStarted = Time.time;
            isRunning = true;
            isPaused = false;

            SendTaskOwnerDefaults();
            foreach (var node in allNodes)
            {
                node.OnGraphStarted();
            }
            OnGraphStarted();

            if (isRunning && !m_isUpdating)
            {
                m_isUpdating = true;
                MonoManager.current.onUpdate += UpdateGraph;
            }
        }

        public void UpdateGraph()
        {
            if (!isRunning)
            {
                StopUpdating();
                return;
            }
            if (!isPaused)
            {
                OnGraphUpdate();
            }
        }

        public void Stop(bool a_success = true)
        {
            if (!isRunning) { return; }

            isRunning = false;
            isPaused = false;
            StopUpdating();
            foreach (var node in allNodes)
            {
                node.Reset(false);
                node.OnGraphStoped();
            }
            OnGraphStoped();

            var callback = m_onFinish;
            m_onFinish = null;
            if (callback != null)
            {
                callback(a_success);
            }
        }

        public void Pause()
        {
            if (!isRunning || isPaused) { return; }

            isPaused = true;
            foreach (var node in allNodes)
            {
                node.OnGraphPaused();
            }
            OnGraphPaused();
        }

        private void StopUpdating()
        {
            if (m_isUpdating)
            {
                m_isUpdating = false;
                MonoManager.current.onUpdate -= UpdateGraph;
            }
        }

        protected virtual void OnGraphStarted()
        {
        }

        protected virtual void OnGraphUpdate()
        {
        }

        protected virtual void OnGraphStoped()
        {
        }

        protected virtual void OnGraphPaused()
        {
        }

        public void SendTaskOwnerDefaults()
        {
            foreach (var task in Tasks)
            {
                task.SetOwnerSystem(this);
            }
        }

        public void SendEvent(EventData a_eventData)
        {
            var go = m_agent.gameObject;
            if (a_eventData != null && go != null)
            {
                go.SendMessage("OnCustomEvent", a_eventData, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Numbers the nodes from 1, following connections from the prime node first.
        /// </summary>
        public virtual void UpdateNodeIDs(bool a_alsoReorderList)
        {
            int lastID = 0;
            if (m_primeNode != null)
            {
                lastID = m_primeNode.AssignIDToGraph(lastID);
            }
            foreach (var node in m_nodes)
            {
                lastID = node.AssignIDToGraph(lastID);
            }
            m_nodes.ForEach(n => n.ResetRecursion());
            if (a_alsoReorderList)
            {
                m_nodes = m_nodes.OrderBy(n => n.ID).ToList();
            }
        }

        /// <summary>
        /// Called on an owner's own copy of the graph, with the owner's transform.
        /// </summary>
        public virtual void OnInstanced(Transform a_transform)
        {
        }

        protected virtual void PreGraphSerialize()
        {
        }

        protected virtual void PostGraphSerialize()
        {
        }

        /// <summary>
        /// A copy of this graph with its own nodes and tasks, read from the JSON the graph was loaded from (a graph made
        /// in code is written first).
        /// </summary>
        public Graph Clone()
        {
            var clone = Instantiate(this);
            clone.name = name;
            if (!string.IsNullOrEmpty(_serializedGraph))
            {
                clone.LoadGraph(_serializedGraph, new List<UnityEngine.Object>(_objectReferences));
                return clone;
            }
            var references = new List<UnityEngine.Object>();
            clone.LoadGraph(SerializeGraph(references), references);
            return clone;
        }

        private string SerializeGraph(List<UnityEngine.Object> a_references)
        {
            PreGraphSerialize();
            var data = new GraphSerializationData { nodes = allNodes, primeNode = m_primeNode };
            data.connections = m_nodes.SelectMany(n => n.outConnections).ToList();
            var json = JSONSerializer.Serialize(typeof(GraphSerializationData), data, false, a_references);
            PostGraphSerialize();
            return json;
        }

        private void LoadGraph(string a_json, List<UnityEngine.Object> a_references)
        {
            var data = string.IsNullOrEmpty(a_json) ? null : JSONSerializer.Deserialize<GraphSerializationData>(a_json, a_references);
            m_nodes = data != null && data.nodes != null ? data.nodes.Where(n => n != null).ToList() : new List<Node>();
            m_primeNode = data != null ? data.primeNode : null;

            foreach (var node in m_nodes)
            {
                node.graph = this;
                node.inConnections.Clear();
                node.outConnections.Clear();
            }
            if (data != null && data.connections != null)
            {
                foreach (var connection in data.connections.Where(c => c != null && c.sourceNode != null && c.targetNode != null))
                {
                    connection.sourceNode.outConnections.Add(connection);
                    connection.targetNode.inConnections.Add(connection);
                }
            }
            UpdateNodeIDs(false);

            foreach (var node in m_nodes)
            {
                var assignable = node as ITaskAssignable;
                var holder = node as ITaskHolder;
                var roots = new List<Task>();
                if (assignable != null && assignable.task != null) { roots.Add(assignable.task); }
                if (holder != null) { roots.AddRange(holder.Tasks.Where(t => t != null)); }
                foreach (var task in roots.SelectMany(t => new[] { t }.Concat(Task.GetTasks(t))))
                {
                    if (task.node == null) { task.node = node; }
                }
            }
        }

        protected virtual void OnDestroy()
        {
            if (m_nodes == null) { return; }

            Stop(true);
            foreach (var task in Tasks)
            {
                task.Dispose();
            }
        }

        /// <summary>
        /// A running game keeps the JSON a graph was loaded from; only a graph made in code is written.
        /// </summary>
        public virtual void OnBeforeSerialize()
        {
            if (m_nodes != null && string.IsNullOrEmpty(_serializedGraph))
            {
                _objectReferences = new List<UnityEngine.Object>();
                _serializedGraph = SerializeGraph(_objectReferences);
            }
        }

        public virtual void OnAfterDeserialize()
        {
            m_nodes = null;
        }
    }
}
