/// <summary>
/// Tweens the relative value of a UIRect.AnchorPoint between a start and an end value. init stores
/// the target, prepareForUse reads the anchor's current relative value to set the start and the
/// difference, and each tick writes start plus difference scaled by eased progress, so
/// prepareForUse needs a target stored by init first.
/// </summary>
public class AnchorRelativeTween : AbstractTweenProperty
{
    private UIRect.AnchorPoint m_target;
    private float m_startValue;
    private float m_endValue;
    private float m_diffValue;

    /// <summary>
    /// Kept apart from m_endValue because from-tweens overwrite m_endValue, and each prepareForUse
    /// must begin again from the constructor value.
    /// </summary>
    private readonly float m_originalEndValue;

    public AnchorRelativeTween (float a_endValue, bool a_isRelative = false) : base(a_isRelative)
    {
        m_originalEndValue = a_endValue;
    }

    override public bool validateTarget(object target)
    {
        return target is UIRect.AnchorPoint;
    }

    override public void init (GoTween owner)
    {
        UIRect.AnchorPoint anchorPoint = owner.target as UIRect.AnchorPoint;
        if (anchorPoint != null)
        {
            m_target = anchorPoint;
        }
        base.init (owner);
    }

    override public void prepareForUse()
    {
        m_endValue = m_originalEndValue;
        // if it's an isFrom tween we calculate the startValue, we don't have an endValue
        if (_ownerTween.isFrom)
        {
            // For a from-tween the given value becomes the start and the anchor's current value
            // the end: given 0.2 with the anchor at 0.8, the tween runs 0.2 to 0.8.
            m_startValue = m_endValue;
            m_endValue = m_target.relative;
        }
        else
        {
            m_startValue = m_target.relative;
        }

        // determine how we should be tweening
        if (_isRelative && !_ownerTween.isFrom)
            m_diffValue = m_endValue;
        else
            m_diffValue = m_endValue - m_startValue;
    }

    override public void tick(float totalElapsedTime)
    {
        // Eases from 0 to 1 over the owner's duration, so newVal is a progress fraction rather
        // than an anchor value.
        float newVal = _easeFunction(totalElapsedTime, 0f, 1f, _ownerTween.duration);

        // For example, start 0.5, difference 0.3 and progress 0.5 give 0.65.
        float v = m_startValue + m_diffValue * newVal;
        m_target.relative = v;
    }
}
