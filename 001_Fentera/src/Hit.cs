/*
 * One hit record: its id, effect, source and target, world position and direction, and three block
 * flags.
 */
using UnityEngine;

public struct Hit
{
	public string Id;

	public CombatEffectHit Effect;

	public Targetable Source;

	public Targetable Target;

	public Vector3 Position;

	public Vector3 Direction;

	public bool Blocked;

	public bool BlockBreaker;

	public bool HitWasBlockBreaker;
}
