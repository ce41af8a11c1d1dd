/*
 * Visual effect controller that plays its tween when enabled and counts as done only once the
 * tween is inactive and the base controller is done.
 */
using UnityEngine;

public class TweenController : EffectController
{
	[SerializeField] private TweenEffect m_tween = null;

	public override bool IsDone
	{
		get
		{
			return ((m_tween == null || m_tween.IsActive == false) && base.IsDone);
		}
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        m_tween.Play();
    }

    public override EffectChannel Channel()
	{
		return EffectChannel.Visual;
	}

}
