// Stand-in for the engine's coroutine scheduler: resumes iterators per frame by what they yielded.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Child,
            Operation
        }

        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour a_owner, IEnumerator a_routine, string a_methodName)
        {
            if (a_routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (Object.IsNull(a_owner) || !a_owner.gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.IsNull(a_owner) ? "null" : a_owner.name) + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_owner = a_owner, m_routine = a_routine, m_methodName = a_methodName };
            s_running.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine a_co)
        {
            bool more;
            try
            {
                more = a_co.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (a_co.m_done)
            {
                return;
            }
            if (!more)
            {
                a_co.m_done = true;
                Coroutine waiter = a_co.m_waiter;
                if (waiter != null && !waiter.m_done && waiter.m_wait == Wait.Child && waiter.m_child == a_co)
                {
                    Advance(waiter);
                }
                return;
            }
            SetWait(a_co, a_co.m_routine.Current);
        }

        private static void SetWait(Coroutine a_co, object a_yielded)
        {
            a_co.m_wait = Wait.NextFrame;
            a_co.m_resumeFrame = Time.frameCount + 1;
            a_co.m_child = null;
            a_co.m_operation = null;
            switch (a_yielded)
            {
                case WaitForSeconds w:
                    a_co.m_wait = Wait.Seconds;
                    a_co.m_until = Time.time + w.m_seconds;
                    break;
                case WaitForEndOfFrame _:
                    a_co.m_wait = Wait.EndOfFrame;
                    break;
                case WaitForFixedUpdate _:
                    a_co.m_wait = Wait.FixedUpdate;
                    break;
                case AsyncOperation op:
                    a_co.m_wait = Wait.Operation;
                    a_co.m_operation = op;
                    break;
                case Coroutine child:
                    WaitForChild(a_co, child);
                    break;
                case IEnumerator nested:
                    Coroutine inner = new Coroutine { m_owner = a_co.m_owner, m_routine = nested, m_implicit = true };
                    s_running.Add(inner);
                    Advance(inner);
                    WaitForChild(a_co, inner);
                    break;
            }
        }

        private static void WaitForChild(Coroutine a_co, Coroutine a_child)
        {
            if (!a_child.m_done)
            {
                a_co.m_wait = Wait.Child;
                a_co.m_child = a_child;
                a_child.m_waiter = a_co;
            }
        }

        private static bool Ready(Coroutine a_co)
        {
            switch (a_co.m_wait)
            {
                case Wait.NextFrame:
                    return Time.frameCount >= a_co.m_resumeFrame;
                case Wait.Seconds:
                    return Time.frameCount >= a_co.m_resumeFrame && Time.time >= a_co.m_until;
                case Wait.Child:
                    return a_co.m_child.m_done;
                case Wait.Operation:
                    return a_co.m_operation.isDone;
                default:
                    return false;
            }
        }

        internal static void Run(Wait a_phase)
        {
            foreach (Coroutine co in s_running.ToArray())
            {
                if (co.m_done)
                {
                    continue;
                }
                if (!co.m_owner.gameObject.IsLive)
                {
                    co.m_done = true;
                    continue;
                }
                if (a_phase == Wait.NextFrame ? Ready(co) : co.m_wait == a_phase)
                {
                    Advance(co);
                }
            }
            s_running.RemoveAll(c => c.m_done);
        }

        internal static void Stop(MonoBehaviour a_owner, IEnumerator a_routine, Coroutine a_coroutine, string a_methodName)
        {
            foreach (Coroutine co in s_running)
            {
                if (ReferenceEquals(co.m_owner, a_owner) && !co.m_implicit && (co == a_coroutine || (a_routine != null && co.m_routine == a_routine) || (a_methodName != null && co.m_methodName == a_methodName)))
                {
                    End(co);
                }
            }
        }

        internal static void StopAll(MonoBehaviour a_owner)
        {
            foreach (Coroutine co in s_running)
            {
                if (ReferenceEquals(co.m_owner, a_owner))
                {
                    co.m_done = true;
                }
            }
        }

        private static void End(Coroutine a_co)
        {
            a_co.m_done = true;
            if (a_co.m_child != null && a_co.m_child.m_implicit)
            {
                End(a_co.m_child);
            }
        }

        internal static void Clear()
        {
            s_running.Clear();
        }
    }
}
