// Stand-in for NodeCanvas's GraphOwner/GraphOwner<T>: the component that runs its own copy of a
// graph with itself as agent and its blackboard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class GraphOwner : MonoBehaviour
    {
        [SerializeField]
        private Blackboard _blackboard;

        [NonSerialized]
        private IBlackboard m_blackboard;
        [NonSerialized]
        private bool m_isInstanced;

        public abstract Graph graph { get; set; }

        public virtual string DefaultPrefabDirectory { get { return string.Empty; } }

        public IBlackboard blackboard
        {
            get
            {
                if (m_blackboard == null)
                {
                    m_blackboard = _blackboard != null ? _blackboard : GetComponent<Blackboard>();
                }
                return m_blackboard;
            }
            set { m_blackboard = value; }
        }

        public Agent agent { get { return Agent.Make(this); } }

        /// <summary>
        /// The blackboards below this owner (such as nested owners instanced under it).
        /// </summary>
        public List<IBlackboard> nestedBlackboards
        {
            get { return GetComponentsInChildren<Blackboard>(true).Where(b => !ReferenceEquals(b, blackboard)).Cast<IBlackboard>().ToList(); }
        }

        public bool isRunning { get { return graph != null && graph.isRunning; } }

        public bool isPaused { get { return graph != null && graph.isPaused; } }

        /// <summary>
        /// Awake only makes this owner's copy of the graph and nothing here starts or stops it when
        /// the component is enabled or disabled, unlike NodeCanvas, whose owner by default starts
        /// its graph in OnEnable and stops it in OnDisable.
        /// </summary>
        protected virtual void Awake()
        {
            EnsureInstance();
        }

        /// <summary>
        /// Gives this owner its own copy of the graph (once), so running it never touches the asset.
        /// </summary>
        private void EnsureInstance()
        {
            if (m_isInstanced || graph == null) { return; }

            m_isInstanced = true;
            graph = graph.Clone();
            graph.OnInstanced(transform);
        }

        public void StartBehaviour()
        {
            StartBehaviour((Action)null);
        }

        public void StartBehaviour(Action a_callback)
        {
            EnsureInstance();
            if (graph == null) { return; }

            // The success flag the graph reports is dropped and the callback takes no argument,
            // while NodeCanvas hands its StartBehaviour callback an Action<bool> with that flag.
            graph.StartGraph(agent, blackboard, nestedBlackboards, a_success =>
            {
                if (a_callback != null)
                {
                    a_callback();
                }
            });
        }

        public void StopBehaviour()
        {
            if (graph != null)
            {
                graph.Stop(true);
            }
        }

        protected virtual void OnDestroy()
        {
            if (m_isInstanced && graph != null)
            {
                Destroy(graph);
            }
        }

        public void PauseBehaviour()
        {
            if (graph != null)
            {
                graph.Pause();
            }
        }
    }

    public abstract class GraphOwner<T> : GraphOwner where T : Graph
    {
        [SerializeField]
        private T _graph;

        public override Graph graph
        {
            get { return _graph; }
            set { _graph = (T)value; }
        }

        public T behaviour { get { return _graph; } }
    }
}
