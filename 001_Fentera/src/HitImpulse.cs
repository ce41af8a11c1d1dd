using System;

/// <summary>
/// How a hit pushes what it lands on: Strength along the hit direction turned by Pitch, Yaw and
/// Roll (degrees) for loose bodies and broken pieces, and Push, the distance a hit character
/// slides back.
/// </summary>
[Serializable]
public struct HitImpulse
{
    public float Strength;
    public float Pitch;
    public float Yaw;
    public float Roll;
    public float Push;
}
