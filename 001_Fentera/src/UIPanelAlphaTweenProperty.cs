/*
 * Lets GoKit tweens animate the alpha of an NGUI UIPanel. The constructor keeps the requested end
 * value. prepareForUse reads the panel's alpha at that moment to fix the start and the difference,
 * and tick writes start plus difference times the eased progress.
 */
using System;
using UnityEngine;

/// <summary>
/// Class for getting the correct values for the alpha property to tween a given UIPanel instance
/// </summary>
public class UIPanelAlphaTweenProperty : AbstractTweenProperty
{
    protected UIPanel _target;
    protected float _originalEndValue;

    protected float _startValue;
    protected float _endValue;
    protected float _diffValue;

    public UIPanelAlphaTweenProperty(float endValue, bool isRelative = false) : base(isRelative)
    {
        _originalEndValue = endValue;
    }

    public override bool validateTarget(object target)
    {
        return target is UIPanel;
    }

    public override void init(GoTween owner)
    {
        if (owner.target is UIPanel)
        {
            _target = (UIPanel)owner.target;
        }

        base.init(owner);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    /// <summary>
    /// The end value is reloaded from the constructor value each time, so a prepared tween that is
    /// run again does not build on its last result.
    /// </summary>
    public override void prepareForUse()
    {
        _endValue = _originalEndValue;

        // For a from tween the roles swap: it animates from the stored value to the panel's
        // present alpha.
        if (_ownerTween.isFrom)
        {
            _startValue = _endValue;
            _endValue = _target.alpha;
        }
        else
        {
            _startValue = _target.alpha;
        }

        // Relative mode treats the stored value as an amount to add, not a target, and from tweens
        // ignore it. Example: start 0.4 and stored 0.5 give a difference of 0.5 (ending at 0.9)
        // when relative, else 0.1.
        if (_isRelative && !_ownerTween.isFrom)
        {
            _diffValue = _endValue;
        }
        else
        {
            _diffValue = _endValue - _startValue;
        }
    }

    public override void tick(float totalElapsedTime)
    {
        // The ease runs from 0 to 1 over the duration, so its result scales the whole difference.
        float newVal = _easeFunction(totalElapsedTime, 0, 1, _ownerTween.duration);

        float vecX = _startValue + _diffValue * newVal;

        _target.alpha = vecX;
    }
}
