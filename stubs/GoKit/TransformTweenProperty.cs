// Stand-in for GoKit's transform tween properties (position, localPosition, scale, local euler rotation).
using UnityEngine;

internal sealed class TransformTweenProperty : AbstractTweenProperty
{
    internal enum Kind
    {
        Position,
        LocalPosition,
        Scale,
        LocalEulers
    }

    private readonly Kind m_kind;
    private readonly Vector3 m_endValue;
    private Transform m_target;
    private Vector3 m_startValue;
    private Vector3 m_diffValue;

    internal TransformTweenProperty(Kind a_kind, Vector3 a_endValue, bool a_isRelative) : base(a_isRelative)
    {
        m_kind = a_kind;
        m_endValue = a_endValue;
    }

    public override bool validateTarget(object a_target)
    {
        return a_target is Transform;
    }

    public override void init(GoTween a_owner)
    {
        m_target = (Transform)a_owner.target;
        base.init(a_owner);
    }

    public override void prepareForUse()
    {
        Vector3 current = read();
        Vector3 end = m_endValue;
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
        Vector3 value = m_startValue + m_diffValue * eased;
        switch (m_kind)
        {
            case Kind.Position: m_target.position = value; break;
            case Kind.LocalPosition: m_target.localPosition = value; break;
            case Kind.Scale: m_target.localScale = value; break;
            default: m_target.localEulerAngles = value; break;
        }
    }

    private Vector3 read()
    {
        switch (m_kind)
        {
            case Kind.Position: return m_target.position;
            case Kind.LocalPosition: return m_target.localPosition;
            case Kind.Scale: return m_target.localScale;
            default: return m_target.localEulerAngles;
        }
    }
}
