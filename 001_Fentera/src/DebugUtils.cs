using System.Text;
using UnityEngine;

/// <summary>
/// Helpers for log messages.
/// </summary>
public static class DebugUtils
{
    /// <summary>
    /// The object's full path in the hierarchy, e.g. "Root/Panel/Button", followed by the
    /// context's type in brackets when a context is given. A missing object reads "(null)".
    /// </summary>
    public static string GetGameObjectPathAndName(GameObject a_gameObject, Object a_context = null)
    {
        if (a_gameObject == null)
        {
            return "(null)";
        }

        StringBuilder path = new StringBuilder(a_gameObject.name);
        for (Transform parent = a_gameObject.transform.parent; parent != null; parent = parent.parent)
        {
            path.Insert(0, parent.name + "/");
        }

        if (!ReferenceEquals(a_context, null))
        {
            path.Append(" [").Append(a_context.GetType().Name).Append("]");
        }

        return path.ToString();
    }
}
