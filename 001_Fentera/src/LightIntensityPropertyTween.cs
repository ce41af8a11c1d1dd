/*
 * Animates a Light's intensity for its owning GoTween. prepareForUse sets the start and the
 * difference, and each tick writes start + difference × eased progress.
 */
using UnityEngine;

public class LightIntensityPropertyTween : AbstractTweenProperty
{
	private Light m_target;
	
	private readonly float m_originalEndValue;
	private float m_startValue;
	private float m_endValue;
	private float m_diffValue;
	
	
	public LightIntensityPropertyTween(float a_endValue, bool a_isRelative = false) : base(a_isRelative) {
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
		
		// A from-tween starts at the given value and ends at the current intensity. A relative
		// to-tween treats the given value as the difference, so current 2 with value 1 ends at 3.
		if (_ownerTween.isFrom) {
			m_startValue = m_endValue;
			m_endValue = m_target.intensity;
		} else {
			m_startValue = m_target.intensity;
		}
		
		if (_isRelative && !_ownerTween.isFrom) {
			m_diffValue = m_endValue;
		} else {
			m_diffValue = m_endValue - m_startValue;
		}
	}
	
	public override void tick(float totalElapsedTime) {
		float time = _easeFunction(totalElapsedTime, 0, 1, _ownerTween.duration);
		float newValue = m_startValue + m_diffValue*time;
		m_target.intensity = newValue;
		// The light is switched off while the interpolated intensity is zero or below and switched
		// back on once it rises above zero.
		m_target.enabled = newValue > 0;
	}
}
