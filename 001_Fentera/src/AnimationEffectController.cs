/*
 * A visual-channel effect that counts as done only after its animation has stopped, a minimum time
 * has passed since enable, and the base effect is also done.
 */
using UnityEngine;

public class AnimationEffectController : EffectController
{
	#region Inspector
	[SerializeField]
	private Animation m_animation;
	[SerializeField]
	private float m_minimumDuration;
	#endregion
	private float m_time;
	

	/// <summary>
	/// A missing animation skips both the playing check and the minimum-duration check.
	/// </summary>
	public override bool IsDone { get { return (((m_animation == null) || (!m_animation.isPlaying && Time.time - m_time >= m_minimumDuration)) && base.IsDone); } }

	protected override void OnEnable()
	{
		base.OnEnable();
		m_time = Time.time;
	}

	public override EffectChannel Channel()
	{
		return EffectChannel.Visual;
	}
}
