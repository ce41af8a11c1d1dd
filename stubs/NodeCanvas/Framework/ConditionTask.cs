// Stand-in for NodeCanvas's ConditionTask: checks OnCheck on an agent, optionally inverted.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract class ConditionTask : Task
    {
        [SerializeField]
        private bool _invert;

        public bool invert
        {
            get { return _invert; }
            set { _invert = value; }
        }

        public override string summaryInfo { get { return (_invert ? "If <b>!</b> " : "If ") + info; } }

        public bool CheckCondition(Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards)
        {
            if (!isActive || !Set(a_agent, a_blackboard, a_nestedBlackboards))
            {
                return false;
            }
            return _invert ? !OnCheck() : OnCheck();
        }

        protected virtual bool OnCheck()
        {
            return true;
        }

        /// <summary>
        /// Whether the condition could still pass at all; possible unless a condition knows better.
        /// </summary>
        protected virtual bool OnCheckPossibility()
        {
            return true;
        }
    }

    [Serializable]
    public abstract class ConditionTask<T> : ConditionTask where T : class
    {
        public override Type agentType { get { return typeof(T); } }

        public T agentObject { get { return agent.As<T>(); } }

        protected override bool HasAgent()
        {
            return agentObject != null;
        }
    }
}
