/*
 * Contract for event listeners: each exposes its GameObject and event bindings, answers CanTrigger
 * and IsSilent for an Agent, and has a Trigger that takes a context and returns a bool through a
 * callback.
 */
using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using UnityEngine;

namespace Fentera
{
	public interface IEventListener
	{
		GameObject GameObject { get; }

		List<EventListener.EventBinding> EventBindings { get; }

		bool CanTrigger(Agent a_agent);

		bool IsSilent(Agent a_agent);

		void Trigger(Agent a_agent, IEventTriggerContext a_context, Action<bool> a_callback);
	}
}
