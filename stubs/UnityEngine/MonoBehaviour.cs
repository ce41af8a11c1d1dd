// Stand-in for the engine's UnityEngine.MonoBehaviour: script component with lifecycle messages, coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_onEnabled;

        public Coroutine StartCoroutine(IEnumerator a_routine)
        {
            return Coroutines.Start(this, a_routine, null);
        }

        public Coroutine StartCoroutine(string a_methodName)
        {
            return StartCoroutine(a_methodName, null);
        }

        public Coroutine StartCoroutine(string a_methodName, object a_value)
        {
            object result = Messages.Call(this, a_methodName, a_value, true);
            IEnumerator routine = result as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + a_methodName + "' couldn't be started!");
                return null;
            }
            return Coroutines.Start(this, routine, a_methodName);
        }

        public void StopCoroutine(IEnumerator a_routine)
        {
            Coroutines.Stop(this, a_routine, null, null);
        }

        public void StopCoroutine(Coroutine a_routine)
        {
            Coroutines.Stop(this, null, a_routine, null);
        }

        public void StopCoroutine(string a_methodName)
        {
            Coroutines.Stop(this, null, null, a_methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public void Invoke(string a_methodName, float a_time)
        {
            Invokes.Add(this, a_methodName, a_time, -1f);
        }

        public void InvokeRepeating(string a_methodName, float a_time, float a_repeatRate)
        {
            Invokes.Add(this, a_methodName, a_time, a_repeatRate);
        }

        public void CancelInvoke()
        {
            Invokes.Cancel(this, null);
        }

        public void CancelInvoke(string a_methodName)
        {
            Invokes.Cancel(this, a_methodName);
        }

        public bool IsInvoking()
        {
            return Invokes.IsInvoking(this, null);
        }

        public bool IsInvoking(string a_methodName)
        {
            return Invokes.IsInvoking(this, a_methodName);
        }

        public static void print(object a_message)
        {
            Debug.Log(a_message);
        }
    }
}
