// Stand-in for NGUI's EventDelegate: a callback held in lists that are executed in order.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] private MonoBehaviour m_target;
    [SerializeField] private string m_methodName;
    private Callback m_callback;

    public bool oneShot;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback a_callback)
    {
        Set(a_callback);
    }

    public bool Execute()
    {
        if (m_callback == null && m_target != null && !string.IsNullOrEmpty(m_methodName))
        {
            // Only an instance method with no parameters is found here, while NGUI's EventDelegate
            // can also call methods that take parameters set in the inspector.
            MethodInfo method = m_target.GetType().GetMethod(m_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (method != null)
            {
                m_callback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), m_target, method);
            }
        }
        if (m_callback == null)
        {
            return false;
        }
        m_callback();
        return true;
    }

    public void Set(Callback a_callback)
    {
        m_callback = a_callback;
        m_target = a_callback != null ? a_callback.Target as MonoBehaviour : null;
        m_methodName = a_callback != null ? a_callback.Method.Name : null;
    }

    public static void Execute(List<EventDelegate> a_list)
    {
        if (a_list == null)
        {
            return;
        }
        for (int i = 0; i < a_list.Count; )
        {
            EventDelegate del = a_list[i];
            if (del == null)
            {
                a_list.RemoveAt(i);
                continue;
            }
            del.Execute();
            if (i >= a_list.Count || a_list[i] != del)
            {
                continue;
            }
            if (del.oneShot)
            {
                a_list.RemoveAt(i);
                continue;
            }
            ++i;
        }
    }

    public static EventDelegate Set(List<EventDelegate> a_list, Callback a_callback)
    {
        if (a_list == null)
        {
            return null;
        }
        EventDelegate del = new EventDelegate(a_callback);
        a_list.Clear();
        a_list.Add(del);
        return del;
    }

    public static EventDelegate Add(List<EventDelegate> a_list, Callback a_callback)
    {
        return Add(a_list, a_callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> a_list, Callback a_callback, bool a_oneShot)
    {
        if (a_list == null)
        {
            return null;
        }
        for (int i = 0; i < a_list.Count; ++i)
        {
            if (a_list[i] != null && a_list[i].m_callback == a_callback)
            {
                return a_list[i];
            }
        }
        EventDelegate del = new EventDelegate(a_callback);
        del.oneShot = a_oneShot;
        a_list.Add(del);
        return del;
    }

    public static bool Remove(List<EventDelegate> a_list, Callback a_callback)
    {
        if (a_list == null)
        {
            return false;
        }
        for (int i = 0; i < a_list.Count; ++i)
        {
            if (a_list[i] != null && a_list[i].m_callback == a_callback)
            {
                a_list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
