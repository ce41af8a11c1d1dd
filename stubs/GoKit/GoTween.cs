// Stand-in for GoKit's GoTween: a tween of one target whose properties are ticked by the tween clock.
using System.Collections.Generic;
using UnityEngine;

public class GoTween : AbstractGoTween
{
    private readonly List<AbstractTweenProperty> m_properties = new List<AbstractTweenProperty>();

    internal GoTween(object a_target, float a_duration, GoTweenConfig a_config) : base(a_duration, a_config)
    {
        target = a_target;
        easeType = a_config.easeType;
        foreach (AbstractTweenProperty property in a_config.tweenProperties)
        {
            if (property.validateTarget(a_target))
            {
                property.init(this);
                m_properties.Add(property);
            }
            else
            {
                Debug.LogWarning("GoTween: " + property.GetType().Name + " cannot tween target " + a_target);
            }
        }
    }

    public object target { get; private set; }

    public GoEaseType easeType { get; private set; }

    /// <summary>
    /// Nothing in this stub ever sets isFrom, so it is always false and the from-branches of the
    /// properties never run; GoKit sets it for from-tweens made with Go.from.
    /// </summary>
    public bool isFrom { get; private set; }

    internal bool isTargetDestroyed
    {
        get
        {
            Object engineObject = target as Object;
            return target == null || (engineObject is not null && engineObject == null);
        }
    }

    protected override void onBegin()
    {
        foreach (AbstractTweenProperty property in m_properties)
        {
            property.prepareForUse();
        }
    }

    protected override void tickProperties(float a_time)
    {
        foreach (AbstractTweenProperty property in m_properties)
        {
            property.tick(a_time);
        }
    }
}
