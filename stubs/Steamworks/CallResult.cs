// Stand-in for Steamworks.NET's CallResult<T>: waits for an API call's result and hands it to the handler during SteamAPI.RunCallbacks.
using System.Collections.Generic;

namespace Steamworks
{
    public abstract class CallResult
    {
        private static ulong s_nextCall = 1;
        private static readonly Dictionary<ulong, object> s_completed = new Dictionary<ulong, object>();
        private static readonly List<CallResult> s_waiting = new List<CallResult>();

        internal abstract SteamAPICall_t Call { get; }
        internal abstract void Dispatch(object a_result);

        /// <summary>
        /// A result here is stored as complete the moment the call is made, while Steam finishes
        /// calls later on its own; either way, a handler receives it only when the waiting list is
        /// run.
        /// </summary>
        internal static SteamAPICall_t Complete(object a_result)
        {
            var call = new SteamAPICall_t(s_nextCall++);
            s_completed[call.m_SteamAPICall] = a_result;
            return call;
        }

        internal static void Register(CallResult a_callResult)
        {
            if (!s_waiting.Contains(a_callResult))
            {
                s_waiting.Add(a_callResult);
            }
        }

        internal static void Unregister(CallResult a_callResult)
        {
            s_waiting.Remove(a_callResult);
        }

        internal static void RunAll()
        {
            foreach (CallResult callResult in s_waiting.ToArray())
            {
                object result;
                ulong call = callResult.Call.m_SteamAPICall;
                if (s_completed.TryGetValue(call, out result))
                {
                    s_completed.Remove(call);
                    s_waiting.Remove(callResult);
                    callResult.Dispatch(result);
                }
            }
        }
    }

    public sealed class CallResult<T> : CallResult where T : struct
    {
        public delegate void APIDispatchDelegate(T a_param, bool a_bIOFailure);

        private APIDispatchDelegate m_func;
        private SteamAPICall_t m_call = SteamAPICall_t.Invalid;

        public CallResult(APIDispatchDelegate a_func = null)
        {
            m_func = a_func;
        }

        public static CallResult<T> Create(APIDispatchDelegate a_func = null)
        {
            return new CallResult<T>(a_func);
        }

        internal override SteamAPICall_t Call
        {
            get { return m_call; }
        }

        public void Set(SteamAPICall_t a_hAPICall, APIDispatchDelegate a_func = null)
        {
            if (a_func != null)
            {
                m_func = a_func;
            }
            m_call = a_hAPICall;
            if (m_call == SteamAPICall_t.Invalid)
            {
                Unregister(this);
            }
            else
            {
                Register(this);
            }
        }

        internal override void Dispatch(object a_result)
        {
            m_call = SteamAPICall_t.Invalid;
            bool failed = !(a_result is T);
            if (m_func != null)
            {
                m_func(failed ? default(T) : (T)a_result, failed);
            }
        }
    }
}
