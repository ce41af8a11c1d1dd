// Stand-in for NodeCanvas's ActionList: runs its actions in sequence (or all at once) as one action.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NodeCanvas.Framework
{
    [Serializable]
    public class ActionList : ActionTask
    {
        public enum ActionsExecutionMode
        {
            ActionsRunInSequence,
            ActionsRunInParallel
        }

        public ActionsExecutionMode executionMode;
        public List<ActionTask> actions = new List<ActionTask>();

        [NonSerialized]
        private int m_currentActionIndex = -1;
        [NonSerialized]
        private int m_pending;
        [NonSerialized]
        private int m_run;

        public int CurrentActionIndex { get { return m_currentActionIndex; } }

        protected override string info
        {
            get
            {
                if (actions.Count == 0) { return "No Actions"; }
                return string.Join("\n", actions.Where(a => a != null).Select(a => a.summaryInfo));
            }
        }

        protected override void OnExecute()
        {
            int run = ++m_run;
            if (executionMode == ActionsExecutionMode.ActionsRunInParallel)
            {
                var active = actions.Where(a => a != null && a.isActive).ToList();
                m_pending = active.Count;
                if (m_pending == 0)
                {
                    EndAction(true);
                    return;
                }
                foreach (var action in active)
                {
                    action.ExecuteAction(agent, blackboard, nestedBlackboards, a_success => OnParallelDone(run, a_success));
                }
                return;
            }

            m_currentActionIndex = -1;
            RunNext(run);
        }

        /// <summary>
        /// Starts the next active action; actions that finish at once are followed in the same call,
        /// one still running continues the sequence from its callback.
        /// </summary>
        private void RunNext(int a_run)
        {
            while (a_run == m_run && isRunning)
            {
                m_currentActionIndex++;
                if (m_currentActionIndex >= actions.Count)
                {
                    EndAction(true);
                    return;
                }

                var action = actions[m_currentActionIndex];
                if (action == null || !action.isActive) { continue; }

                bool isSync = true;
                bool? syncResult = null;
                action.ExecuteAction(agent, blackboard, nestedBlackboards, a_success =>
                {
                    if (isSync) { syncResult = a_success; }
                    else { OnStepDone(a_run, a_success); }
                });
                isSync = false;

                if (!syncResult.HasValue) { return; }
                if (!syncResult.Value)
                {
                    EndAction(false);
                    return;
                }
            }
        }

        private void OnStepDone(int a_run, bool a_success)
        {
            if (a_run != m_run || !isRunning) { return; }
            if (!a_success)
            {
                EndAction(false);
                return;
            }
            RunNext(a_run);
        }

        private void OnParallelDone(int a_run, bool a_success)
        {
            if (a_run != m_run || !isRunning) { return; }
            if (!a_success)
            {
                EndAction(false);
                return;
            }
            if (--m_pending == 0)
            {
                EndAction(true);
            }
        }

        protected override void OnStop()
        {
            m_run++;
            foreach (var action in actions)
            {
                if (action != null && action.isRunning)
                {
                    action.EndAction(null);
                }
            }
        }

        protected override void OnPause()
        {
            foreach (var action in actions)
            {
                if (action != null)
                {
                    action.PauseAction();
                }
            }
        }
    }
}
