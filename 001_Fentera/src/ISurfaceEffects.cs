/*
 * Surface effect source: effect set, model, collision surface effects, and Trigger by event name
 * with an optional position.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ISurfaceEffects
{
	EffectSet EffectSet { get; }

	Model Model { get; }

	List<CollisionSurfaceEffect> CollisionSurfaceEffects { get; }

	void Trigger(string a_event, Vector3? a_position);
}
