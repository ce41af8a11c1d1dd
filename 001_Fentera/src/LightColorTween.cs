/*
 * Animates a Light's colour for its owning GoTween. init stores the target light, prepareForUse
 * fixes the start colour and the difference to apply, and each tick writes the eased colour.
 */
using UnityEngine;


public class LightColorTween : AbstractTweenProperty
{
	private Light m_target;

	private readonly Color m_originalEndValue;
	private Color m_startValue;
	private Color m_endValue;
	private Color m_diffValue;

	
	public LightColorTween(Color a_endValue, bool a_isRelative = false) : base(a_isRelative) {
		m_originalEndValue = a_endValue;
	}
	
	
	public override bool validateTarget(object target) {
		return target is Light;
	}

	public override void init(GoTween owner) {
		var target = owner.target as Light;
		if (target != null){
			m_target = target;
		}

		base.init( owner );
	}
	
	public override void prepareForUse() {
		m_endValue = m_originalEndValue;
		
		// A from-tween swaps the roles, so the given colour is the start and the light's current
		// colour the end. A relative to-tween uses the given colour itself as the difference
		// instead of end minus start.
		if (_ownerTween.isFrom) {
			m_startValue = m_endValue;
			m_endValue = m_target.color;
		} else {
			m_startValue = m_target.color;
		}
		
		if (_isRelative && !_ownerTween.isFrom) {
			m_diffValue = m_endValue;
		} else {
			m_diffValue = m_endValue - m_startValue;
		}
	}
	
	public override void tick(float totalElapsedTime) {
		// The ease turns elapsed time into a progress value from 0 at the start to 1 at the
		// duration.
		float time = _easeFunction(totalElapsedTime, 0, 1, _ownerTween.duration);
		Color newValue = GoTweenUtils.unclampedColorLerp(m_startValue, m_diffValue, time);
		m_target.color = newValue;
	}
}
