using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One effect of an effect set: on its start event it spawns its controller prefab on each of its
/// attachments of the model, and on its stop event it releases what it spawned. Effects without a
/// stop event run for their minimum duration.
/// </summary>
public class Effect : MonoBehaviour, IEffect
{
	/// <summary>
	/// Where on the model a controller is spawned: a named attach node, or the model itself when
	/// no node is named or the node is missing.
	/// </summary>
	[Serializable]
	public class Attachment
	{
		public string AttachTo;
	}

	#region Inspector
	[SerializeField]
	private string m_startEvent;
	[SerializeField]
	private string m_stopEvent;
	[SerializeField]
	private EffectController m_effectController;
	[SerializeField]
	private Attachment[] m_attachments = new Attachment[0];
	[SerializeField]
	private float m_minimumDuration;
	[SerializeField]
	private bool m_forceDestroyOnRemove;
	#endregion

	public string StartEvent
	{
		get { return m_startEvent; }
	}

	public string StopEvent
	{
		get { return m_stopEvent; }
	}

	public bool HasStopEvent
	{
		get { return !string.IsNullOrEmpty(m_stopEvent); }
	}

	/// <summary>
	/// The controller prefab spawned by the start event.
	/// </summary>
	public EffectController EffectController
	{
		get { return m_effectController; }
	}

	/// <summary>
	/// The shortest time in seconds an instance of the effect lives.
	/// </summary>
	public float MinimumDuration
	{
		get { return m_minimumDuration; }
	}

	/// <summary>
	/// Whether a removed instance destroys its controllers at once rather than letting them stop
	/// and fade.
	/// </summary>
	public bool ForceDestroyOnRemove
	{
		get { return m_forceDestroyOnRemove; }
	}

	/// <summary>
	/// The channel of the controller prefab; Unassigned without a prefab.
	/// </summary>
	public EffectController.EffectChannel GetChannels()
	{
		if (m_effectController == null)
		{
			return EffectController.EffectChannel.Unassigned;
		}

		return m_effectController.Channel();
	}

	public void Trigger(string a_event, Model a_model, EffectContext? a_context, EffectController.EffectChannel a_channelsTriggered)
	{
		if (string.IsNullOrEmpty(a_event))
		{
			return;
		}

		if (a_event == m_startEvent)
		{
			Play(a_model, a_context);
		}
		else if (a_event == m_stopEvent)
		{
			Stop(a_model);
		}
	}

	/// <summary>
	/// A stoppable effect already running on the model only gains a reference, so each start needs
	/// its own stop.
	/// </summary>
	private void Play(Model a_model, EffectContext? a_context)
	{
		if (m_effectController == null)
		{
			return;
		}

		EffectInstance running = GetRunningInstance(a_model);
		if (running != null && HasStopEvent)
		{
			running.AddReference();
			return;
		}

		Attachment[] attachments = m_attachments != null && m_attachments.Length > 0 ? m_attachments : new Attachment[] { null };
		EffectInstance effectInstance = new EffectInstance(this, a_model, attachments.Length);

		for (int i = 0; i < attachments.Length; i++)
		{
			Transform parent = GetAttachNode(attachments[i], a_model, a_context);
			EffectController controller = UnityEngine.Object.Instantiate(m_effectController, parent, false);

			if (a_context.HasValue)
			{
				EffectContext context = a_context.Value;
				if (context.Position.HasValue)
				{
					controller.transform.position = context.Position.Value;
				}
				if (context.Rotation.HasValue)
				{
					controller.transform.rotation = context.Rotation.Value;
				}
			}

			controller.Init(effectInstance, attachments[i], a_model, a_context);
			effectInstance.Add(controller);
		}

		// The manager removes instances through their model, so only instances on a model are
		// handed to it; the others end with their controllers.
		if (a_model != null)
		{
			a_model.Add(effectInstance);
			if (EffectManager.Instance != null)
			{
				EffectManager.Instance.Add(effectInstance);
			}
		}
	}

	private void Stop(Model a_model)
	{
		EffectInstance running = GetRunningInstance(a_model);
		if (running != null)
		{
			running.RemoveReference();
		}
	}

	/// <summary>
	/// An instance counts as running until the manager has removed its controllers.
	/// </summary>
	private EffectInstance GetRunningInstance(Model a_model)
	{
		if (a_model == null)
		{
			return null;
		}

		EffectInstance effectInstance = a_model.GetEffectInstance(this);
		if (effectInstance != null && !effectInstance.IsEmpty)
		{
			return effectInstance;
		}

		return null;
	}

	private Transform GetAttachNode(Attachment a_attachment, Model a_model, EffectContext? a_context)
	{
		if (a_model != null)
		{
			Transform node = a_attachment != null ? a_model.FindAttachNode(a_attachment.AttachTo) : null;
			return node != null ? node : a_model.transform;
		}

		if (a_context.HasValue && a_context.Value.Transform != null)
		{
			return a_context.Value.Transform;
		}

		return transform;
	}
}
