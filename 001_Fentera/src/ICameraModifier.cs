/*
 * Camera modifier that knows its camera and applies itself to a transform.
 */
using UnityEngine;

public interface ICameraModifier
{
	IModifiableCamera Camera { get; }

	void Apply(Transform a_transform);
}
