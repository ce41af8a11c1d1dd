/*
 * Optional placement for an effect; a null Position or Rotation means that value was not supplied.
 */
using UnityEngine;

public struct EffectContext
{
	public Vector3? Position;

	public Quaternion? Rotation;

	public Transform Transform;
}
