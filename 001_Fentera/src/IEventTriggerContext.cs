/*
 * Trigger context carrying a single Unity Object.
 */
using UnityEngine;

public interface IEventTriggerContext
{
	Object Object { get; }
}
