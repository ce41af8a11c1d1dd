// Stand-in for the engine's yield instructions: Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation and kin.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Gives the yield instruction types that coroutines can return: a coroutine handle, timed
    /// waits and AsyncOperation with its completed event.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal bool m_done;
        internal bool m_implicit;
        internal Coroutines.Wait m_wait;
        internal int m_resumeFrame;
        internal float m_until;
        internal Coroutine m_child;
        internal Coroutine m_waiter;
        internal AsyncOperation m_operation;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float a_seconds)
        {
            m_seconds = a_seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_until = -1f;

        public WaitForSecondsRealtime(float a_time)
        {
            waitTime = a_time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0f)
                {
                    m_until = Time.realtimeSinceStartup + waitTime;
                }
                bool wait = Time.realtimeSinceStartup < m_until;
                if (!wait)
                {
                    m_until = -1f;
                }
                return wait;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool m_isDone;
        private Action<AsyncOperation> m_completed;

        public bool isDone
        {
            get { return m_isDone; }
        }

        public float progress
        {
            // Only 0 or 1 here, unlike Unity, where progress passes through fractions while the
            // operation runs.
            get { return m_isDone ? 1f : 0f; }
        }

        public int priority { get; set; }

        /// <summary>
        /// Stored but never read in this stub, whereas Unity holds a scene load short of activation
        /// while it is false.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_isDone)
                {
                    value?.Invoke(this);
                }
                else
                {
                    m_completed += value;
                }
            }
            remove { m_completed -= value; }
        }

        internal void Complete()
        {
            if (m_isDone)
            {
                return;
            }
            m_isDone = true;
            Action<AsyncOperation> done = m_completed;
            m_completed = null;
            done?.Invoke(this);
        }
    }
}
