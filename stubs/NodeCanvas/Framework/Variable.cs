// Stand-in for NodeCanvas's Variable/Variable<T>: a named, typed blackboard value, optionally bound
// to a property of a component on the blackboard's game object.
using System;
using System.Reflection;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract class Variable
    {
        [SerializeField]
        private string _name;
        [SerializeField]
        private string _propertyPath;

        [NonSerialized]
        private PropertyInfo m_property;
        [NonSerialized]
        private GameObject m_owner;

        public event Action<string, object> onValueChanged;

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public abstract Type varType { get; }

        public object value
        {
            get { return GetValueBoxed(); }
            set { SetValueBoxed(value); }
        }

        public bool hasBinding { get { return !string.IsNullOrEmpty(_propertyPath); } }

        /// <summary>
        /// Only properties can be bound here, while NodeCanvas binds any member, fields as well, in
        /// BindProperty.
        /// </summary>
        public void BindProperty(PropertyInfo a_property, GameObject a_target = null)
        {
            m_property = a_property;
            _propertyPath = a_property == null ? null : a_property.DeclaringType.FullName + "." + a_property.Name;
            if (a_target != null)
            {
                m_owner = a_target;
            }
        }

        public void UnBindProperty()
        {
            m_property = null;
            _propertyPath = null;
        }

        internal void SetOwner(GameObject a_owner)
        {
            m_owner = a_owner;
        }

        /// <summary>
        /// The bound property is read from the owner's component of the property's declaring type
        /// (or statically); null when unbound or no such component.
        /// </summary>
        protected bool TryGetBinding(out PropertyInfo a_property, out object a_target)
        {
            a_property = ResolveProperty();
            a_target = null;
            if (a_property == null) { return false; }

            var getter = a_property.GetGetMethod(true);
            if (getter != null && getter.IsStatic) { return true; }

            if (m_owner == null) { return false; }
            a_target = m_owner.GetComponent(a_property.DeclaringType);
            return a_target != null;
        }

        private PropertyInfo ResolveProperty()
        {
            if (m_property == null && hasBinding)
            {
                int dot = _propertyPath.LastIndexOf('.');
                var type = ParadoxNotion.ReflectionTools.GetType(_propertyPath.Substring(0, dot));
                m_property = type == null ? null : type.GetProperty(_propertyPath.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            }
            return m_property;
        }

        protected void RaiseValueChanged(object a_value)
        {
            if (onValueChanged != null)
            {
                onValueChanged(_name, a_value);
            }
        }

        protected abstract object GetValueBoxed();

        protected abstract void SetValueBoxed(object a_value);

        public override string ToString()
        {
            return _name;
        }
    }

    [Serializable]
    public class Variable<T> : Variable
    {
        [SerializeField]
        private T _value;

        public override Type varType { get { return typeof(T); } }

        public new T value
        {
            get
            {
                PropertyInfo property;
                object target;
                if (TryGetBinding(out property, out target))
                {
                    return (T)property.GetValue(target, null);
                }
                return _value;
            }
            set
            {
                PropertyInfo property;
                object target;
                if (TryGetBinding(out property, out target))
                {
                    if (property.CanWrite) { property.SetValue(target, value, null); }
                }
                else
                {
                    _value = value;
                }
                RaiseValueChanged(value);
            }
        }

        protected override object GetValueBoxed()
        {
            return value;
        }

        protected override void SetValueBoxed(object a_value)
        {
            value = (T)BBParameter.ConvertValue(a_value, typeof(T));
        }
    }
}
