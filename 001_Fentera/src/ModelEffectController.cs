/*
 * Visual effect that is done only after at least m_minimumDuration seconds since enabling and once
 * the base class agrees; a non-positive minimum means it never reports done.
 */
using UnityEngine;

public class ModelEffectController : EffectController
{
	[SerializeField]
	private float m_minimumDuration;

	private float m_time;

	public override bool IsDone
	{
		get
		{
			if (m_minimumDuration <= 0f)
			{
				return false;
			}
			return Time.time - m_time >= m_minimumDuration && base.IsDone;
		}
	}

	public void Hide()
	{
		base.gameObject.SetActive(value: false);
	}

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
