// Stand-in for the engine's UnityEngine.Event (immediate-mode GUI input event): the current event kept as settable state.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        Used = 12,
        Ignore = 11
    }

    public class Event
    {
        public static Event current { get; set; } = new Event { type = EventType.Layout };

        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }

        public void Use()
        {
            type = EventType.Used;
        }
    }
}
