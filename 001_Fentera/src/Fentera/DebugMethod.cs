using System.Reflection;
using UnityEngine;

namespace Fentera
{
    /// <summary>
    /// Wraps one reflected parameterless method so the debug menu can show it as a button and run
    /// it. A static method is run with no instance.
    /// </summary>
    public class DebugMethod
    {
        public DebugMethod(string a_name, string a_description, KeyCode[] a_hotkeys, MethodInfo a_method, object a_instance = null)
        {
            Name = a_name;
            Description = a_description;
            HotKeys = a_hotkeys;

            m_method = a_method;
            m_instance = a_instance;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public KeyCode[] HotKeys { get; private set; }

        /// <summary>
        /// An exception thrown by the method is logged with the button's name and does not escape
        /// into the GUI or input pass that ran it.
        /// </summary>
        public void Invoke()
        {
            try
            {
                m_method.Invoke(m_instance, null);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogError("Debug method '" + Name + "' failed: " + exception.InnerException);
            }
        }

        private readonly MethodInfo m_method;
        private readonly object m_instance;
    }
}
