// Stand-in for NodeCanvas's Task: the base of actions and conditions; owner system, agent (own or
// overridden), blackboard binding of the task's BBParameters, naming and validation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ParadoxNotion.Design;
using ParadoxNotion.Services;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract partial class Task
    {
        [AttributeUsage(AttributeTargets.Class)]
        public class AllowNullAgentAttribute : Attribute
        {
        }

        /// <summary>
        /// The agent a task uses in place of its owner's: a value or a blackboard variable.
        /// </summary>
        [Serializable]
        public class TaskAgent : BBParameter<object>
        {
        }

        [SerializeField]
        public Node _node;
        [SerializeField]
        public bool _isActive = true;
        [SerializeField]
        public TaskAgent overrideAgent;

        [NonSerialized]
        private ITaskSystem m_ownerSystem;
        [NonSerialized]
        private Agent m_agent = Agent.Null;
        [NonSerialized]
        private IBlackboard m_blackboard;
        [NonSerialized]
        private List<IBlackboard> m_nestedBlackboards;

        public ITaskSystem ownerSystem { get { return m_ownerSystem; } }

        public Node node
        {
            get { return _node; }
            set { _node = value; }
        }

        public Agent agent { get { return m_agent; } }

        public IBlackboard blackboard { get { return m_blackboard; } }

        public List<IBlackboard> nestedBlackboards { get { return m_nestedBlackboards; } }

        public bool isActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        public virtual Type agentType { get { return null; } }

        public bool agentIsOverride
        {
            get { return overrideAgent != null; }
            set
            {
                if (!value) { overrideAgent = null; }
                else if (overrideAgent == null) { overrideAgent = new TaskAgent(); }
            }
        }

        public bool AgentIsOverride
        {
            get { return agentIsOverride; }
            set { agentIsOverride = value; }
        }

        public TaskAgent OverrideAgent
        {
            get { return overrideAgent; }
            set { overrideAgent = value; }
        }

        public string agentInfo { get { return agentIsOverride ? overrideAgent.ToString() : "<b>owner</b>"; } }

        public string name
        {
            get
            {
                var nameAttribute = GetType().GetCustomAttribute<NameAttribute>(true);
                if (nameAttribute != null) { return nameAttribute.name; }
                var typeName = GetType().Name;
                int tick = typeName.IndexOf('`');
                return tick < 0 ? typeName : typeName.Substring(0, tick);
            }
        }

        protected virtual string info { get { return name; } }

        public virtual string summaryInfo { get { return info; } }

        public void SetOwnerSystem(ITaskSystem a_newOwnerSystem)
        {
            m_ownerSystem = a_newOwnerSystem;
            if (a_newOwnerSystem != null)
            {
                // The parameters, the override agent's too, are bound to the owner's blackboard before the task is
                // validated, so validation sees the agent the blackboard names.
                if (a_newOwnerSystem.blackboard != null)
                {
                    BBParameter.SetBBFields(this, a_newOwnerSystem.blackboard, a_newOwnerSystem.nestedBlackboards);
                    if (agentIsOverride)
                    {
                        overrideAgent.bb = a_newOwnerSystem.blackboard;
                        overrideAgent.nestedBlackboards = a_newOwnerSystem.nestedBlackboards;
                        if (overrideAgent.value != null)
                        {
                            m_agent = Agent.Make(overrideAgent.value);
                        }
                    }
                }
                OnValidate(a_newOwnerSystem);
            }
        }

        protected virtual void OnValidate(ITaskSystem a_ownerSystem)
        {
        }

        /// <summary>
        /// Makes the task ready to run on a_agent: the override agent (if any) replaces it, and the
        /// task's BBParameters are bound to the blackboards. False if a required agent is missing.
        /// </summary>
        protected bool Set(Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards)
        {
            m_blackboard = a_blackboard;
            m_nestedBlackboards = a_nestedBlackboards;
            BBParameter.SetBBFields(this, a_blackboard, a_nestedBlackboards);

            if (agentIsOverride)
            {
                overrideAgent.bb = a_blackboard;
                overrideAgent.nestedBlackboards = a_nestedBlackboards;
                a_agent = Agent.Make(overrideAgent.value);
            }
            m_agent = a_agent ?? Agent.Null;

            if (agentType != null && !HasAgent() && !GetType().IsDefined(typeof(AllowNullAgentAttribute), true))
            {
                Debug.LogWarning("Task '" + name + "' needs an agent of type " + agentType.Name + " but has " + m_agent);
                return false;
            }
            return true;
        }

        protected virtual bool HasAgent()
        {
            return !m_agent.IsNull;
        }

        protected Coroutine StartCoroutine(IEnumerator a_routine)
        {
            return MonoManager.current.StartCoroutine(a_routine);
        }

        protected void StopCoroutine(Coroutine a_routine)
        {
            if (a_routine != null)
            {
                MonoManager.current.StopCoroutine(a_routine);
            }
        }

        /// <summary>
        /// Errors found on the task: [RequiredField] members left empty. Empty when none.
        /// </summary>
        public virtual string Validate()
        {
            var errors = new List<string>();
            foreach (var field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsDefined(typeof(RequiredFieldAttribute), true)) { continue; }
                var value = field.GetValue(this);
                var parameter = value as BBParameter;
                if (value == null || parameter != null && (parameter.isNone || !parameter.useBlackboard && parameter.isNull) || value is string && ((string)value).Length == 0)
                {
                    errors.Add(string.Format("{0}: '{1}' -> required field '{2}' is empty", node == null ? string.Empty : "Node " + node.ID, name, field.Name));
                }
            }
            return string.Join("\n", errors);
        }

        /// <summary>
        /// Every task held inside a_task (in fields, lists of tasks and task holders), depth first.
        /// </summary>
        public static IEnumerable<Task> GetTasks(Task a_task)
        {
            var found = new List<Task>();
            if (a_task != null)
            {
                Collect(a_task, found, new HashSet<object> { a_task });
            }
            return found;
        }

        private static void Collect(object a_holder, List<Task> a_found, HashSet<object> a_seen)
        {
            for (var type = a_holder.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.FieldType.IsValueType || field.FieldType == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || typeof(Node).IsAssignableFrom(field.FieldType)) { continue; }

                    var value = field.GetValue(a_holder);
                    var items = value is Task || value is ITaskAssignable ? new[] { value } : (value as IEnumerable)?.Cast<object>();
                    if (items == null) { continue; }

                    foreach (var item in items)
                    {
                        var task = item as Task ?? (item is ITaskAssignable ? ((ITaskAssignable)item).task : null);
                        if (task != null && a_seen.Add(task))
                        {
                            a_found.Add(task);
                            Collect(task, a_found, a_seen);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases what the task holds outside itself (subscriptions...); called when its graph goes away.
        /// </summary>
        public virtual void Dispose()
        {
        }

        public override string ToString()
        {
            return summaryInfo;
        }
    }
}
