/*
 * Holds an action with a display name and an optional description, which DynamicDebugMethodControl
 * draws as a button that runs the action.
 */
using System;

namespace Fentera
{
    public class DynamicDebugMethod
    {
        public DynamicDebugMethod(System.Action a_action, string a_name, string a_description = "")
        {
            Action = a_action;
            Name = a_name;
            Description = a_description;
        }

        public System.Action Action { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
    }
}
