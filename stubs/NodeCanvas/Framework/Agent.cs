// Stand-in for this project's NodeCanvas Agent: the object a task acts on (a component, an asset link,
// a stat...), with its component and game object where it has them.
using UnityEngine;

namespace NodeCanvas.Framework
{
    public interface IAgentComponent
    {
        Component Component { get; }
    }

    public sealed class Agent
    {
        public static readonly Agent Null = new Agent(null);

        private readonly object m_object;

        private Agent(object a_object)
        {
            m_object = a_object;
        }

        public static Agent Make(object a_object)
        {
            return a_object == null ? Null : new Agent(a_object);
        }

        /// <summary>
        /// The wrapped object; null also when it is a destroyed engine object.
        /// </summary>
        public object Object
        {
            get
            {
                var engineObject = m_object as UnityEngine.Object;
                return engineObject is object && engineObject == null ? null : m_object;
            }
        }

        public bool IsNull { get { return Object == null; } }

        public Component Component
        {
            get
            {
                var obj = Object;
                var component = obj as Component;
                if (component != null) { return component; }

                var agentComponent = obj as IAgentComponent;
                if (agentComponent != null) { return agentComponent.Component; }

                var go = obj as GameObject;
                return go != null ? go.transform : null;
            }
        }

        public GameObject gameObject
        {
            get
            {
                var go = Object as GameObject;
                if (go != null) { return go; }
                var component = Component;
                return component != null ? component.gameObject : null;
            }
        }

        /// <summary>
        /// The agent as a T: the object itself, a T component beside its component, or a T built
        /// from it (a T with a constructor taking the object, such as an asset link).
        /// </summary>
        public T As<T>() where T : class
        {
            var obj = Object;
            if (obj == null) { return null; }

            var direct = obj as T;
            if (direct != null) { return direct; }

            if (typeof(Component).IsAssignableFrom(typeof(T)) || typeof(T).IsInterface)
            {
                var component = Component;
                if (component != null)
                {
                    var found = component.GetComponent(typeof(T)) as T;
                    if (found != null) { return found; }
                }
            }

            var constructor = typeof(T).GetConstructor(new[] { obj.GetType() });
            return constructor != null ? (T)constructor.Invoke(new[] { obj }) : null;
        }

        public override string ToString()
        {
            return IsNull ? "null" : Object.ToString();
        }
    }
}
