using System;
using System.Collections.Generic;

/// <summary>
/// Tracks the effects created by an effects instance.
/// </summary>
[Serializable]
public class EffectInstance
{
	private Effect m_sourceEffect = null;

	private Model m_model = null;

	private List<EffectController> m_instances = null;
	private float m_time;
	/// <summary>
	/// Starts at one because the creator holds the first reference; with a stop event, each
	/// AddReference needs a matching RemoveReference before the instance can expire.
	/// </summary>
	private int m_referenceCount = 1;

	/// <summary>
	/// Whether the system can remove the effect instance.
	/// </summary>
	/// <value><c>true</c> if the instance has expired or been stopped; otherwise, <c>false</c>.</value>
	public bool CanRemove
	{
		// Removable only once the minimum duration has passed and, for effects with a stop event,
		// every reference has been released.
		get { return (m_time - UnityEngine.Time.time <= 0.0f) && (m_sourceEffect.HasStopEvent == false || m_referenceCount == 0); }
	}

	/// <summary>
	/// Initializes a new instance of the class.
	/// </summary>
	/// <param name="a_sourceEffect">The effect description.</param>
	/// <param name="a_model">The model image to attach to.</param>
	/// <param name="a_capacity">An initial capacity.</param>
	public EffectInstance(Effect a_sourceEffect, Model a_model, int a_capacity)
	{
		m_sourceEffect	= a_sourceEffect;
		m_model			= a_model;
		m_instances		= new List<EffectController>(a_capacity);
		// Sets the earliest removal time; reads SourceEffect, so the effect description must not
		// be null.
		m_time			= UnityEngine.Time.time + SourceEffect.MinimumDuration;
	}

	/// <summary>
	/// Gets the item description.
	/// </summary>
	/// <value>The item description.</value>
	public Effect SourceEffect
	{
		get { return m_sourceEffect; }
	}

	/// <summary>
	/// Gets the model image.
	/// </summary>
	/// <value>The model image.</value>
	public Model Model
	{
		get { return m_model; }
	}

	/// <summary>
	/// Gets a flag indicating whether there are any managed effects.
	/// </summary>
	/// <value><c>true</c> if empty; otherwise, <c>false</c>.</value>
	public bool IsEmpty
	{
		get { return m_instances.Count == 0; }
	}

	/// <summary>
	/// Adds a reference to the effect instance.
	/// </summary>
	public void AddReference()
	{
		m_referenceCount++;
	}

	/// <summary>
	/// Removes a reference from the effect instance.
	/// </summary>
	public void RemoveReference()
	{
		m_referenceCount--;
	}

	/// <summary>
	/// Adds the specified instance.
	/// </summary>
	/// <param name="a_instance">The instance to add.</param>
	public void Add(EffectController a_instance)
	{
		m_instances.Add(a_instance);
	}

	/// <summary>
	/// Removes the specified instance.
	/// </summary>
	/// <param name="a_instance">The instance to remove.</param>
	public void Remove(EffectController a_instance)
	{
		m_instances.Remove(a_instance);
	}

	/// <summary>
	/// Removes all managed instances.
	/// </summary>
	/// <param name="a_forceDestroy">Whether to force destroy the effects.</param>
	public void RemoveAll(bool a_forceDestroy)
	{
		// Walks backwards and skips null entries, which covers controllers destroyed elsewhere
		// while still listed.
		for (int i = m_instances.Count - 1; i >= 0; --i)
		{
			EffectController effectController = m_instances[i];
			if (effectController != null)
			{
				if (a_forceDestroy)
				{
					ObjectUtils.Destroy(effectController.gameObject);
				}
				else
				{
					EffectUtils.Stop(effectController);
				}
			}
		}
		// The list is cleared whether the controllers were destroyed or only stopped, so the
		// instance no longer tracks either.
		m_instances.Clear();
	}
}
