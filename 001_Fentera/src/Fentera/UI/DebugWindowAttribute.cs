using System;

namespace Fentera.UI
{
    /// <summary>
    /// Names an IDebugWindow's tab. Only marked windows are created by the DebugManager.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class DebugWindowAttribute : Attribute
    {
        public DebugWindowAttribute(string a_name)
        {
            Name = a_name;
        }

        public string Name { get; private set; }
    }
}
