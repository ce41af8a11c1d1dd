/*
 * An effect controller that calls Play on a ShaderProperty, passing the effect's model, when it is
 * initialised. It reports done only when the property is missing or inactive and the base
 * controller is also done. Stop passes the call on to the property.
 */
using UnityEngine;

public class ShaderPropertyTweenController : EffectController
{
    [SerializeField]
    private ShaderProperty m_propertyTween;

    public override bool IsDone
    {
        get
        {
            return (m_propertyTween == null || !m_propertyTween.IsActive) && base.IsDone;
        }
    }

    public override void Init (EffectInstance a_effectInstance, Effect.Attachment a_attachment, Model a_model, EffectContext? a_context)
    {
        base.Init(a_effectInstance, a_attachment, a_model, a_context);
        if ( m_propertyTween == null )
        {
            return;
        }
        m_propertyTween.Play(a_model);
    }

    public override EffectChannel Channel()
    {
        return EffectChannel.Visual;
    }

    public void Stop( )
    {
        if (m_propertyTween == null)
        {
            return;
        }
        m_propertyTween.Stop( );
    }
}
