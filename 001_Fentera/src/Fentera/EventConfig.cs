using UnityEngine;

namespace Fentera
{
    /// <summary>
    /// Scene settings that an event hands to each of its processes, e.g. where and how long the
    /// processes present themselves.
    /// </summary>
    public class EventConfig : MonoBehaviour
    {
    }
}
