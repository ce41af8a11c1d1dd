/*
 * Lets GoKit tweens animate the color of an NGUI UIWidget. The constructor keeps the requested end
 * color. prepareForUse reads the widget's color at that moment to fix the start and the
 * difference, and tick writes start plus difference times the eased progress.
 */
using System;
using UnityEngine;

/// <summary>
/// Class for getting the correct values for the color property to tween a given UIWidget instance
/// </summary>
public class UIWidgetColorTweenProperty : AbstractTweenProperty
{
    protected UIWidget _target;
    protected Color _originalEndValue;

    protected Color _startValue;
    protected Color _endValue;
    protected Color _diffValue;

    public UIWidgetColorTweenProperty(Color endValue, bool isRelative = false) : base(isRelative)
    {
        _originalEndValue = endValue;
    }

    public override bool validateTarget(object target)
    {
        return target is UIWidget;
    }

    public override void init(GoTween owner)
    {
        if (owner.target is UIWidget)
        {
            _target = (UIWidget)owner.target;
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
    /// The end color is reloaded from the constructor value each time, so a second run starts again
    /// from the stored target.
    /// </summary>
    public override void prepareForUse()
    {
        _endValue = _originalEndValue;

        // For a from tween the roles swap: it animates from the stored color to the widget's
        // present color.
        if (_ownerTween.isFrom)
        {
            _startValue = _endValue;
            _endValue = _target.color;
        }
        else
        {
            _startValue = _target.color;
        }

        // Relative mode adds the stored color to the start instead of reaching it. Example: start
        // (0.2,0.2,0.2,1) and stored (0.5,0,0,0) end at (0.7,0.2,0.2,1) when relative.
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
        float newVal = _easeFunction(totalElapsedTime, 0, 1, _ownerTween.duration);

        // Color arithmetic works per channel, alpha included, and nothing here clamps the result.
        Color newColor = _startValue + _diffValue * newVal;

        _target.color = newColor;
    }
}
