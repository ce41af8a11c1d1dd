namespace Fentera
{
    using NodeCanvas.Framework;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Runs the processes of one triggered event, one after another, for one agent. The queue
    /// starts itself on the frame after it is made, waits until it is Ready, and calls back with
    /// the agent when the last process is done or the agent stops being valid.
    /// </summary>
    public abstract class EventProcessQueue
    {
        /// <summary>
        /// Drives every queue's waiting from the frame loop.
        /// </summary>
        private class Runner : MonoBehaviour
        {
        }

        private static Runner s_runner = null;

        protected Event m_event = null;
        protected Agent m_agent = null;
        private Action<Agent> m_callback = null;
        private bool m_started = false;
        private bool m_complete = false;

        public Event Event
        {
            get { return m_event; }
        }

        public Agent Agent
        {
            get { return m_agent; }
        }

        public bool IsComplete
        {
            get { return m_complete; }
        }

        /// <summary>
        /// The queue waits with its first process until this is true.
        /// </summary>
        protected virtual bool Ready
        {
            get { return true; }
        }

        /// <summary>
        /// Checked before each process; an invalid agent aborts the rest of the queue.
        /// </summary>
        protected virtual bool AgentIsValid
        {
            get { return true; }
        }

        protected abstract int PendingCount { get; }

        protected abstract EventProcess CurrentEventProcess { get; }

        protected abstract EventProcess TakeNextProcess();

        protected abstract void ClearPending();

        protected void Init(Event a_event, Agent a_agent, List<IEventListener> a_listeners, Action<Agent> a_callback)
        {
            m_event = a_event;
            m_agent = a_agent != null ? a_agent : Agent.Null;
            m_callback = a_callback;

            if (a_listeners != null)
            {
                for (int i = 0; i < a_listeners.Count; i++)
                {
                    if (a_listeners[i] != null)
                    {
                        AddProcess(a_event, a_listeners[i], a_listeners);
                    }
                }
            }

            StartRoutine(Run());
        }

        protected abstract void AddProcess(Event a_event, IEventListener a_listener, List<IEventListener> a_sourceList);

        private IEnumerator Run()
        {
            // Subclasses finish their own setup after Init, so nothing runs on the frame the
            // queue is made.
            yield return null;

            while (!Ready)
            {
                yield return null;
            }

            m_started = true;
            StartNextProcess();
        }

        private void StartNextProcess()
        {
            if (m_complete)
            {
                return;
            }

            if (PendingCount > 0 && !AgentIsValid)
            {
                Abort();
                return;
            }

            EventProcess next = PendingCount > 0 ? TakeNextProcess() : null;
            if (next == null)
            {
                Finish();
                return;
            }

            next.Start(this, m_agent);
        }

        internal void OnProcessComplete(EventProcess a_process, bool a_success, float a_remainingDuration)
        {
            if (a_remainingDuration > 0.0f)
            {
                StartRoutine(CompleteAfter(a_process, a_success, a_remainingDuration));
            }
            else
            {
                OnCurrentProcessComplete(a_process, a_success);
            }
        }

        private IEnumerator CompleteAfter(EventProcess a_process, bool a_success, float a_delay)
        {
            yield return new WaitForSeconds(a_delay);
            OnCurrentProcessComplete(a_process, a_success);
        }

        /// <summary>
        /// Moves on to the next process. Overrides that need to wait call this later themselves.
        /// </summary>
        protected virtual void OnCurrentProcessComplete(EventProcess a_eventProcess, bool a_success)
        {
            if (!m_started || a_eventProcess != CurrentEventProcess)
            {
                return;
            }

            StartNextProcess();
        }

        /// <summary>
        /// Drops every process still waiting and ends the queue.
        /// </summary>
        protected virtual void Abort()
        {
            ClearPending();
            Finish();
        }

        private void Finish()
        {
            if (m_complete)
            {
                return;
            }

            m_complete = true;
            OnFinished();

            if (m_callback != null)
            {
                m_callback(m_agent);
            }
        }

        protected virtual void OnFinished()
        {
        }

        private static void StartRoutine(IEnumerator a_routine)
        {
            if (s_runner == null)
            {
                GameObject go = new GameObject("EventProcessQueue");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_runner = go.AddComponent<Runner>();
            }

            s_runner.StartCoroutine(a_routine);
        }
    }

    /// <summary>
    /// A queue of one kind of process. Processes holds the ones still waiting; the running one is
    /// CurrentProcess.
    /// </summary>
    public abstract class EventProcessQueue<TProcess> : EventProcessQueue where TProcess : EventProcess
    {
        private List<TProcess> m_processes = new List<TProcess>();
        private TProcess m_currentProcess = null;

        public List<TProcess> Processes
        {
            get { return m_processes; }
        }

        public TProcess CurrentProcess
        {
            get { return m_currentProcess; }
        }

        protected override int PendingCount
        {
            get { return m_processes.Count; }
        }

        protected override EventProcess CurrentEventProcess
        {
            get { return m_currentProcess; }
        }

        protected abstract TProcess CreateProcess(Event a_event, IEventListener a_listener, List<IEventListener> a_sourceList);

        protected override void AddProcess(Event a_event, IEventListener a_listener, List<IEventListener> a_sourceList)
        {
            TProcess process = CreateProcess(a_event, a_listener, a_sourceList);
            if (process != null)
            {
                m_processes.Add(process);
            }
        }

        protected override EventProcess TakeNextProcess()
        {
            m_currentProcess = m_processes[0];
            m_processes.RemoveAt(0);
            return m_currentProcess;
        }

        protected override void ClearPending()
        {
            m_processes.Clear();
        }
    }
}
