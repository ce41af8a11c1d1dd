/*
 * Holds named bindings, each with a typed parameter value, and Apply copies every binding's value
 * into the variable of the same name on the given blackboard, in list order.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Serialization;
using UnityEngine;

/// <summary>
/// Sets the values of the given bindings on a BB's variables.
/// </summary>
public class BlackboardPrimer
{
    public static readonly char PublicPrefix = '@';

    [System.Serializable]
    public class Binding
    {
        public string Name;
        public BBParameter BBParameter;

        public Binding ()
        {
        }

        public Binding (string a_name, System.Type a_varType)
        {
            Name = a_name;
            // Builds a BBParameter of the runtime variable type through reflection, so one binding
            // list can hold values of mixed types.
            BBParameter = (BBParameter)System.Activator.CreateInstance(ReflectionTools.RTMakeGenericType(typeof(BBParameter<>), a_varType));
        }
    }

    //---

    [SerializeField]
    [HideInInspector]
    [IncludeParseVariables]
    public List<Binding> m_bindings = new List<Binding>();

    //---

    public void Apply (IBlackboard a_bb)
    {
        for(int i = 0; i < m_bindings.Count; ++i)
        {
            var binding = m_bindings[i];
            // Each binding name must match a variable on the blackboard, because the lookup result
            // is used directly.
            var variable = a_bb.GetVariable(binding.Name);
            variable.value = binding.BBParameter.value;
        }
    }
}
