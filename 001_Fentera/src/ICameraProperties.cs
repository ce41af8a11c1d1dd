/*
 * Camera target state: position, rotation, a 2D distance, listener distance and FOV, with Refresh,
 * ease types for position, rotation and FOV, and one ease duration.
 */
using UnityEngine;

public interface ICameraProperties
{
	Vector3 Position { get; }

	Quaternion Rotation { get; }

	Vector2 Distance { get; }

	float ListenerDistance { get; }

	float FOV { get; }

	void Refresh();

	GoEaseType PositionEaseType { get; }

	GoEaseType RotationEaseType { get; }

	GoEaseType FOVEaseType { get; }

	float EaseDuration { get; }
}
