// Stand-in for NodeCanvas's Blackboard component: variables by name, kept in serialized JSON form
// (with engine objects beside it) so engine copies carry them; save/load of values, reset to defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ParadoxNotion.Serialization;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public partial class Blackboard : MonoBehaviour, IBlackboard, ISerializationCallbackReceiver
    {
        [SerializeField]
        private string _serializedBlackboard;
        [SerializeField]
        private List<UnityEngine.Object> _objectReferences = new List<UnityEngine.Object>();

        [NonSerialized]
        private Dictionary<string, Variable> m_variables;
        [NonSerialized]
        private string m_defaults;

        public new virtual string name
        {
            get { return base.name; }
            set { base.name = value; }
        }

        public Dictionary<string, Variable> variables
        {
            get
            {
                if (m_variables == null)
                {
                    m_variables = string.IsNullOrEmpty(_serializedBlackboard)
                        ? new Dictionary<string, Variable>()
                        : JSONSerializer.Deserialize<Dictionary<string, Variable>>(_serializedBlackboard, _objectReferences) ?? new Dictionary<string, Variable>();
                    m_defaults = SerializeValues(m_variables.Values);
                }
                foreach (var variable in m_variables.Values)
                {
                    variable.SetOwner(this != null ? gameObject : null);
                }
                return m_variables;
            }
        }

        public Variable AddVariable(string a_name, Type a_type)
        {
            Variable existing;
            if (variables.TryGetValue(a_name, out existing) && existing.varType == a_type)
            {
                return existing;
            }

            var variable = (Variable)Activator.CreateInstance(typeof(Variable<>).MakeGenericType(a_type));
            variable.name = a_name;
            variable.SetOwner(gameObject);
            variables[a_name] = variable;
            return variable;
        }

        public Variable AddVariable(string a_name, object a_value)
        {
            var variable = AddVariable(a_name, a_value == null ? typeof(object) : a_value.GetType());
            variable.value = a_value;
            return variable;
        }

        public Variable GetVariable(string a_name, Type a_ofType = null)
        {
            Variable variable;
            if (a_name != null && variables.TryGetValue(a_name, out variable))
            {
                if (a_ofType == null || a_ofType.IsAssignableFrom(variable.varType) || variable.varType.IsAssignableFrom(a_ofType))
                {
                    return variable;
                }
            }
            return null;
        }

        public Variable<T> GetVariable<T>(string a_name)
        {
            return GetVariable(a_name, typeof(T)) as Variable<T>;
        }

        public T GetValue<T>(string a_name)
        {
            var variable = GetVariable(a_name);
            return variable == null ? default(T) : (T)BBParameter.ConvertValue(variable.value, typeof(T));
        }

        public Variable SetValue(string a_name, object a_value)
        {
            var variable = GetVariable(a_name);
            if (variable == null)
            {
                return AddVariable(a_name, a_value);
            }
            variable.value = a_value;
            return variable;
        }

        public void ResetToDefault()
        {
            if (m_variables != null)
            {
                LoadValues(m_defaults);
            }
        }

        internal static string SerializeValues(IEnumerable<Variable> a_variables)
        {
            var values = a_variables.Where(v => !typeof(UnityEngine.Object).IsAssignableFrom(v.varType))
                                    .ToDictionary(v => v.name, v => v.value);
            return JSONSerializer.Serialize(typeof(Dictionary<string, object>), values);
        }

        internal void LoadValues(string a_json)
        {
            if (string.IsNullOrEmpty(a_json)) { return; }

            var values = JSONSerializer.Deserialize<Dictionary<string, object>>(a_json);
            foreach (var pair in values)
            {
                var variable = GetVariable(pair.Key);
                if (variable != null)
                {
                    variable.value = pair.Value;
                }
            }
        }

        public virtual void OnBeforeSerialize()
        {
            if (m_variables != null)
            {
                _objectReferences = new List<UnityEngine.Object>();
                _serializedBlackboard = JSONSerializer.Serialize(typeof(Dictionary<string, Variable>), m_variables, false, _objectReferences);
            }
        }

        public virtual void OnAfterDeserialize()
        {
            m_variables = null;
        }
    }
}
