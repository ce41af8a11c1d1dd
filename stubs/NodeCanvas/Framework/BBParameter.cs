// Stand-in for NodeCanvas's BBParameter/BBParameter<T>: a value that is either kept locally or
// bound by name to a blackboard variable ("bbName/var" names a nested or global blackboard).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract class BBParameter
    {
        [SerializeField]
        private string _name;

        [NonSerialized]
        private IBlackboard m_bb;
        [NonSerialized]
        private List<IBlackboard> m_nestedBlackboards;
        [NonSerialized]
        private Variable m_varRef;

        public string name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    m_varRef = null;
                }
            }
        }

        public bool useBlackboard
        {
            get { return _name != null; }
            set
            {
                if (!value) { name = null; }
                else if (_name == null) { name = string.Empty; }
            }
        }

        public bool isNone { get { return _name == string.Empty; } }

        public bool isNull
        {
            get
            {
                var obj = value;
                return obj == null || obj is UnityEngine.Object && (UnityEngine.Object)obj == null;
            }
        }

        public IBlackboard bb
        {
            get { return m_bb; }
            set
            {
                m_bb = value;
                m_varRef = null;
            }
        }

        public List<IBlackboard> nestedBlackboards
        {
            get { return m_nestedBlackboards; }
            set
            {
                m_nestedBlackboards = value;
                m_varRef = null;
            }
        }

        public Variable varRef
        {
            get
            {
                if (m_varRef == null && !string.IsNullOrEmpty(_name))
                {
                    m_varRef = Resolve(m_bb, m_nestedBlackboards);
                }
                return m_varRef;
            }
        }

        public Type refType { get { return varRef != null ? varRef.varType : null; } }

        public abstract Type varType { get; }

        public object value
        {
            get { return GetValueBoxed(); }
            set { SetValueBoxed(value); }
        }

        protected abstract object GetValueBoxed();

        protected abstract void SetValueBoxed(object a_value);

        private Variable Resolve(IBlackboard a_bb, List<IBlackboard> a_nested)
        {
            if (string.IsNullOrEmpty(_name)) { return null; }

            int slash = _name.IndexOf('/');
            if (slash < 0)
            {
                return a_bb != null ? a_bb.GetVariable(_name) : null;
            }

            string bbName = _name.Substring(0, slash);
            string varName = _name.Substring(slash + 1);
            if (a_nested != null)
            {
                foreach (var nested in a_nested)
                {
                    if (nested != null && nested.name == bbName)
                    {
                        return nested.GetVariable(varName);
                    }
                }
            }

            var global = GlobalBlackboard.Find(bbName);
            return global != null ? global.GetVariable(varName) : null;
        }

        public bool ResolvesToBlackBoard(IBlackboard a_bb, List<IBlackboard> a_nestedBlackboards)
        {
            return Resolve(a_bb, a_nestedBlackboards) != null;
        }

        public static BBParameter CreateInstance(Type a_type, IBlackboard a_bb, List<IBlackboard> a_nestedBlackboards = null)
        {
            var parameter = (BBParameter)Activator.CreateInstance(typeof(BBParameter<>).MakeGenericType(a_type));
            parameter.bb = a_bb;
            parameter.nestedBlackboards = a_nestedBlackboards;
            return parameter;
        }

        /// <summary>
        /// Binds every BBParameter reachable from a_object (see BBParameterEnumerator) to the blackboards.
        /// </summary>
        public static void SetBBFields(object a_object, IBlackboard a_bb, List<IBlackboard> a_nestedBlackboards = null)
        {
            if (a_object == null) { return; }

            var parameters = new List<BBParameter>(BBParameterEnumerator.Enumerate(a_object));
            foreach (var parameter in parameters)
            {
                if (parameter != null)
                {
                    parameter.bb = a_bb;
                    parameter.nestedBlackboards = a_nestedBlackboards;
                }
            }
        }

        /// <summary>
        /// Value conversion between blackboard and parameter types: same type, numeric, enum, string, or nothing.
        /// </summary>
        public static object ConvertValue(object a_value, Type a_type)
        {
            if (a_value == null)
            {
                return a_type.IsValueType ? Activator.CreateInstance(a_type) : null;
            }
            if (a_type.IsInstanceOfType(a_value)) { return a_value; }
            if (a_type.IsEnum)
            {
                return a_value is string ? Enum.Parse(a_type, (string)a_value) : Enum.ToObject(a_type, a_value);
            }
            if (a_type == typeof(string)) { return a_value.ToString(); }
            if (a_value is IConvertible && typeof(IConvertible).IsAssignableFrom(a_type))
            {
                return Convert.ChangeType(a_value, a_type, CultureInfo.InvariantCulture);
            }
            throw new InvalidCastException("Cannot convert " + a_value.GetType() + " to " + a_type);
        }

        public override string ToString()
        {
            if (isNone) { return "<b>NONE</b>"; }
            if (useBlackboard) { return "<b>$" + _name + "</b>"; }
            if (isNull) { return "<b>NULL</b>"; }
            var obj = value;
            return obj is string ? "\"" + obj + "\"" : obj.ToString();
        }
    }

    [Serializable]
    public class BBParameter<T> : BBParameter
    {
        [SerializeField]
        protected T _value;

        public BBParameter()
        {
        }

        public BBParameter(T a_value)
        {
            _value = a_value;
        }

        public override Type varType { get { return typeof(T); } }

        public new T value
        {
            get
            {
                if (useBlackboard)
                {
                    var variable = varRef;
                    if (variable != null)
                    {
                        return (T)ConvertValue(variable.value, typeof(T));
                    }
                }
                return _value;
            }
            set
            {
                if (useBlackboard)
                {
                    var variable = varRef;
                    if (variable != null)
                    {
                        variable.value = value;
                        return;
                    }
                    if (!isNone && bb != null && name.IndexOf('/') < 0)
                    {
                        bb.SetValue(name, value);
                        return;
                    }
                }
                _value = value;
            }
        }

        protected override object GetValueBoxed()
        {
            return value;
        }

        protected override void SetValueBoxed(object a_value)
        {
            value = (T)ConvertValue(a_value, varType);
        }

        public static implicit operator BBParameter<T>(T a_value)
        {
            return new BBParameter<T>(a_value);
        }

        public static implicit operator T(BBParameter<T> a_parameter)
        {
            return a_parameter.value;
        }
    }
}
