// Stand-in for NodeCanvas's ActionTask: executes on an agent, runs OnUpdate every frame until
// EndAction, then reports success or failure to the caller's callback.
using System;
using System.Collections.Generic;
using ParadoxNotion.Services;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract class ActionTask : Task
    {
        [NonSerialized]
        private Status m_status = Status.Resting;
        [NonSerialized]
        private bool m_isPaused;
        [NonSerialized]
        private float m_timeStarted;
        [NonSerialized]
        private Action<bool> m_callback;
        [NonSerialized]
        private bool m_isUpdating;

        public bool isRunning { get { return m_status == Status.Running; } }

        public bool isPaused { get { return m_isPaused; } }

        public float elapsedTime { get { return isRunning ? Time.time - m_timeStarted : 0f; } }

        /// <summary>
        /// Runs the action on a_agent; a_callback gets the result once EndAction is called (at once
        /// if the action ends inside OnExecute). A paused running action resumes instead.
        /// </summary>
        public void ExecuteAction(Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards, Action<bool> a_callback)
        {
            if (isRunning)
            {
                m_callback = a_callback;
                m_isPaused = false;
                return;
            }

            if (!isActive)
            {
                if (a_callback != null) { a_callback(true); }
                return;
            }

            m_callback = a_callback;
            if (!Set(a_agent, a_blackboard, a_nestedBlackboards))
            {
                m_status = Status.Failure;
                Finish(false);
                return;
            }

            m_isPaused = false;
            m_status = Status.Running;
            m_timeStarted = Time.time;
            OnExecute();

            if (isRunning && !m_isUpdating)
            {
                m_isUpdating = true;
                MonoManager.current.onUpdate += UpdateAction;
            }
        }

        /// <summary>
        /// Runs the action on a_agent with the blackboards it was last bound to.
        /// </summary>
        public void ExecuteAction(Agent a_agent, Action<bool> a_callback)
        {
            ExecuteAction(a_agent, blackboard, nestedBlackboards, a_callback);
        }

        public Status ExecuteAction(Agent a_agent, IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards)
        {
            if (!isRunning)
            {
                ExecuteAction(a_agent, a_blackboard, a_nestedBlackboards, null);
            }
            return m_status;
        }

        /// <summary>
        /// One frame of a running action (the engine's frame loop calls it through MonoManager).
        /// </summary>
        public void UpdateAction()
        {
            if (!isRunning)
            {
                StopUpdating();
                return;
            }
            if (!m_isPaused)
            {
                OnUpdate();
            }
        }

        public void EndAction()
        {
            EndAction(true);
        }

        /// <summary>
        /// Ends a running action with success (true), failure (false) or interruption (null).
        /// </summary>
        public void EndAction(bool? a_success)
        {
            if (!isRunning) { return; }

            m_status = a_success == true ? Status.Success : Status.Failure;
            m_isPaused = false;
            StopUpdating();
            OnStop();
            if (a_success.HasValue)
            {
                Finish(a_success.Value);
            }
        }

        /// <summary>
        /// Clears the result of the last run so the action can be run again; a running action is left alone.
        /// </summary>
        public void ResetStatus()
        {
            if (!isRunning)
            {
                m_status = Status.Resting;
            }
        }

        public void PauseAction()
        {
            if (!isRunning || m_isPaused) { return; }
            m_isPaused = true;
            OnPause();
        }

        private void Finish(bool a_success)
        {
            var callback = m_callback;
            m_callback = null;
            if (callback != null)
            {
                callback(a_success);
            }
        }

        private void StopUpdating()
        {
            if (m_isUpdating)
            {
                m_isUpdating = false;
                MonoManager.current.onUpdate -= UpdateAction;
            }
        }

        protected virtual void OnExecute()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnPause()
        {
        }
    }

    [Serializable]
    public abstract class ActionTask<T> : ActionTask where T : class
    {
        public override Type agentType { get { return typeof(T); } }

        public T agentObject { get { return agent.As<T>(); } }

        protected override bool HasAgent()
        {
            return agentObject != null;
        }
    }
}
