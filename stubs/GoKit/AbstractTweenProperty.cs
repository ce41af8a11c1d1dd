// Stand-in for GoKit's AbstractTweenProperty: one value a GoTween moves, prepared when the tween begins and ticked each frame.
using System;

public abstract class AbstractTweenProperty
{
    protected GoTween _ownerTween;
    protected bool _isRelative;
    protected Func<float, float, float, float, float> _easeFunction;

    protected AbstractTweenProperty(bool a_isRelative = false)
    {
        _isRelative = a_isRelative;
    }

    public virtual bool validateTarget(object a_target)
    {
        return true;
    }

    public virtual void init(GoTween a_owner)
    {
        _ownerTween = a_owner;
        Func<float, float, float, float, float> ease = GoTweenUtils.easeFunctionForType(a_owner.easeType);
        _easeFunction = (a_t, a_b, a_c, a_d) => a_d > 0f ? ease(a_t, a_b, a_c, a_d) : a_b + a_c;
    }

    public abstract void prepareForUse();

    public abstract void tick(float a_totalElapsedTime);
}
