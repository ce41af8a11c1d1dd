using System;
using UnityEngine;

/// <summary>
/// The root of one spawned effect (particles, sound, a model...). It registers with the effect
/// manager while enabled, and the manager destroys it once it reports IsDone.
/// </summary>
public class EffectController : MonoBehaviour
{
	/// <summary>
	/// What an effect plays on; an effect set fires each channel at most once an event.
	/// </summary>
	[Flags]
	public enum EffectChannel
	{
		None = 0,
		Visual = 1 << 0,
		Audio = 1 << 1,
		Unassigned = 1 << 2,
	}

	private EffectInstance m_effectInstance;

	/// <summary>
	/// Whether the controller has finished and can be destroyed. The base waits for the instance
	/// that spawned it to be removable; subclasses add their own conditions to this.
	/// </summary>
	public virtual bool IsDone
	{
		get { return m_effectInstance == null || m_effectInstance.CanRemove; }
	}

	/// <summary>
	/// Called once after the controller is spawned by an effect.
	/// </summary>
	public virtual void Init(EffectInstance a_effectInstance, Effect.Attachment a_attachment, Model a_model, EffectContext? a_context)
	{
		m_effectInstance = a_effectInstance;
	}

	protected virtual void OnEnable()
	{
		EffectManager effectManager = EffectManager.Instance;
		if (effectManager != null)
		{
			effectManager.Add(this);
		}
	}

	protected virtual void OnDisable()
	{
		EffectManager effectManager = EffectManager.Instance;
		if (effectManager != null)
		{
			effectManager.Remove(this);
		}
	}

	/// <summary>
	/// Called before the effect is stepped to a_time by a_dt outside the normal frame update; with
	/// a_jump the effect restarts and is stepped from zero.
	/// </summary>
	public virtual void PreSimulate(float a_time, float a_dt, bool a_playing, bool a_jump)
	{
	}

	public virtual void Simulate(float a_time, float a_dt, bool a_playing, bool a_jump)
	{
	}

	/// <summary>
	/// The channel the controller plays on.
	/// </summary>
	public virtual EffectChannel Channel()
	{
		return EffectChannel.Unassigned;
	}
}
