using UnityEngine;

/// <summary>
/// An ability thrown at a point on the ground: the player steers the throw helper (starting
/// InitialDistance ahead, at most Range away) and confirms, then ThrowAnimation plays and the
/// effects land on the point, within Radius.
/// </summary>
public class AbilityThrown : Ability
{
    [SerializeField]
    private float m_range = 10.0f;
    [SerializeField]
    private float m_radius = 2.0f;
    [SerializeField]
    private float m_initialDistance = 4.0f;
    [SerializeField]
    private string m_throwAnimation = "Throw";

    public float Range
    {
        get { return m_range; }
    }

    public float Radius
    {
        get { return m_radius; }
    }

    public float InitialDistance
    {
        get { return m_initialDistance; }
    }

    public string ThrowAnimation
    {
        get { return m_throwAnimation; }
    }
}
