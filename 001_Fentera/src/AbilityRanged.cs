using UnityEngine;

/// <summary>
/// An ability aimed at a distance: it picks the closest enemy within Range and Angle of the
/// direction the player pushes (of the player's facing when none), or lands at full range ahead
/// when there is none.
/// </summary>
public class AbilityRanged : Ability
{
    [SerializeField]
    private float m_range = 8.0f;
    [SerializeField]
    private float m_angle = 45.0f;

    /// <summary>
    /// How far the ability reaches.
    /// </summary>
    public float Range
    {
        get { return m_range; }
    }

    /// <summary>
    /// Degrees either side of the aim within which a target is taken.
    /// </summary>
    public float Angle
    {
        get { return m_angle; }
    }
}
