// Stand-in for GoKit's reflected tween properties (floatProp, intProp, colorProp, vector2Prop, vector4Prop): a public property or field of the target.
using System;
using System.Reflection;
using UnityEngine;

internal sealed class MemberTweenProperty : AbstractTweenProperty
{
    private const BindingFlags k_flags = BindingFlags.Public | BindingFlags.Instance;
    private readonly string m_name;
    private readonly object m_endValue;
    private object m_target;
    private PropertyInfo m_property;
    private FieldInfo m_field;
    private Vector4 m_startValue;
    private Vector4 m_diffValue;

    internal MemberTweenProperty(string a_name, object a_endValue, bool a_isRelative) : base(a_isRelative)
    {
        m_name = a_name;
        m_endValue = a_endValue;
    }

    public override bool validateTarget(object a_target)
    {
        if (a_target == null)
        {
            return false;
        }
        Type type = a_target.GetType();
        PropertyInfo property = type.GetProperty(m_name, k_flags);
        if (property != null)
        {
            return property.PropertyType == m_endValue.GetType() && property.CanRead && property.CanWrite;
        }
        FieldInfo field = type.GetField(m_name, k_flags);
        return field != null && field.FieldType == m_endValue.GetType() && !field.IsInitOnly;
    }

    public override void init(GoTween a_owner)
    {
        m_target = a_owner.target;
        m_property = m_target.GetType().GetProperty(m_name, k_flags);
        m_field = m_property == null ? m_target.GetType().GetField(m_name, k_flags) : null;
        base.init(a_owner);
    }

    public override void prepareForUse()
    {
        Vector4 current = toVector(m_property != null ? m_property.GetValue(m_target) : m_field.GetValue(m_target));
        Vector4 end = toVector(m_endValue);
        if (_ownerTween.isFrom)
        {
            m_startValue = end;
            end = current;
        }
        else
        {
            m_startValue = current;
        }
        m_diffValue = (_isRelative && !_ownerTween.isFrom) ? end : end - m_startValue;
    }

    public override void tick(float a_totalElapsedTime)
    {
        float eased = _easeFunction(a_totalElapsedTime, 0f, 1f, _ownerTween.duration);
        object value = fromVector(m_startValue + m_diffValue * eased);
        if (m_property != null)
        {
            m_property.SetValue(m_target, value);
        }
        else
        {
            m_field.SetValue(m_target, value);
        }
    }

    private static Vector4 toVector(object a_value)
    {
        switch (a_value)
        {
            case float f: return new Vector4(f, 0f, 0f, 0f);
            case int i: return new Vector4(i, 0f, 0f, 0f);
            case Vector2 v: return new Vector4(v.x, v.y, 0f, 0f);
            case Color c: return new Vector4(c.r, c.g, c.b, c.a);
            default: return (Vector4)a_value;
        }
    }

    private object fromVector(Vector4 a_value)
    {
        switch (m_endValue)
        {
            case float: return a_value.x;
            case int: return (int)Math.Round(a_value.x);
            case Vector2: return new Vector2(a_value.x, a_value.y);
            case Color: return new Color(a_value.x, a_value.y, a_value.z, a_value.w);
            default: return a_value;
        }
    }
}
