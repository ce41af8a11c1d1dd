using System;
using UnityEngine;

namespace Fentera
{
    /// <summary>
    /// Lists a static member in the debug menu: a bool, int or float field or property becomes a
    /// value row, a parameterless method becomes a button. Hotkeys, when given, are held together
    /// to toggle the value or run the method while the menu is closed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class DebugAttribute : Attribute
    {
        public DebugAttribute(string a_name, string a_description, params KeyCode[] a_hotKeys)
        {
            Name = a_name;
            Description = a_description;
            HotKeys = a_hotKeys;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public KeyCode[] HotKeys { get; private set; }
    }
}
