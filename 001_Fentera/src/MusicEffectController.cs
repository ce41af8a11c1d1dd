/*
 * Audio effect that pushes its sound set onto the music manager while enabled and pops it when
 * disabled; it never reports done on its own.
 */
using UnityEngine;

public class MusicEffectController : EffectController
{
	[SerializeField]
	private SoundSet m_soundSet;

	public override bool IsDone => false;

	public SoundSet SoundSet
	{
		get => m_soundSet;
		set => m_soundSet = value;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		MusicManager.Instance.Push(m_soundSet, false);
	}

	protected override void OnDisable()
	{
		MusicManager instance = MusicManager.Instance;
		// If the manager no longer exists when this disables, the pop is skipped.
		if (instance != null)
		{
			instance.Pop(m_soundSet);
		}
		base.OnDisable();
	}

	public override EffectChannel Channel()
	{
		return EffectChannel.Audio;
	}
}
