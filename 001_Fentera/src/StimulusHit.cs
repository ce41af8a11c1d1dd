/*
 * Records one combat hit: its id, effect, incoming direction, block flags and the Time.time at
 * creation. CalculateAngle turns the direction into a signed horizontal angle relative to a
 * transform, turned a quarter for sideways hits. CalculateVerticalDirection maps the effect's
 * vertical kind to a number.
 */
using UnityEngine;

public class StimulusHit : Stimulus
{
    private string m_id;
    private CombatEffectHit m_effect;
    private Vector3 m_direction;
    /// <summary>
    /// Captured once in the constructor, so elapsed time since the hit can be measured later.
    /// </summary>
    private float m_time;
    private bool m_blocked;
    private bool m_blockBreaker;

    public StimulusHit(string a_id, CombatEffectHit a_effect, Vector3 a_direction, bool a_blocked, bool a_blockBreaker)
    {
        m_id = a_id;
        m_effect = a_effect;
        m_direction = a_direction;
        m_time = UnityEngine.Time.time;
        m_blocked = a_blocked;
        m_blockBreaker = a_blockBreaker;
    }

    /// <summary>
    /// Same as the first constructor, with the id taken from the effect's HitId.
    /// </summary>
    public StimulusHit(CombatEffectHit a_effect, Vector3 a_direction, bool a_blocked, bool a_blockBreaker)
    {
        m_id = a_effect.HitId;
        m_effect = a_effect;
        m_direction = a_direction;
        m_time = UnityEngine.Time.time;
        m_blocked = a_blocked;
        m_blockBreaker = a_blockBreaker;
    }

    public string Id
    {
        get { return m_id; }
    }

    public CombatEffectHit Effect
    {
        get { return m_effect; }
    } 

    public Vector3 Direction
    {
        get { return m_direction; }
    }

    public float Time
    {
        get { return m_time; }
    }

    public bool Blocked
    {
        get { return m_blocked; }
    }

    public bool BlockBreaker
    {
        get { return m_blockBreaker; }
    }

    /// <summary>
    /// The angle is measured against the transform's back, and its sign depends on whether the
    /// direction leans to the transform's right or left.
    /// </summary>
    public float CalculateAngle(Transform a_transform, bool a_ignoreDirection = false)
    {
        Vector3 l_direction = m_direction;
        // Dropping the vertical part leaves only yaw; a purely vertical direction normalizes to
        // zero.
        l_direction.y = 0.0f;
        l_direction.Normalize();

        Quaternion l_rotation;
        if (!a_ignoreDirection)
        {
            l_rotation = Quaternion.identity;
            // Left hits turn the direction +90 degrees about Y and Right hits -90; any other value
            // leaves it unchanged.
            switch (m_effect.Direction)
            {
                case HitDirection.Left:
                    l_rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
                    break;
                case HitDirection.Right:
                    l_rotation = Quaternion.Euler(0.0f, -90.0f, 0.0f);
                    break;
            }

            l_direction = l_rotation * l_direction;
        }

        float l_angle = MathUtils.QuickAngle(-a_transform.forward, l_direction);
        // Negative dot means the direction points to the transform's left, so the angle becomes
        // negative.
        if (Vector3.Dot(a_transform.right, l_direction) < 0.0f)
        {
            l_angle = -l_angle;
        }

        return l_angle;
    }

    /// <summary>
    /// Values fall from Upward (2) to Downward (-1); any unlisted value falls back to Normal's 1.
    /// </summary>
    public float CalculateVerticalDirection()
    {
        switch (m_effect.VerticalDirection)
        {
            case HitDirectionVertical.Upward:
                return 2.0f;
            case HitDirectionVertical.Normal:
                return 1.0f;
            case HitDirectionVertical.Gut:
                return 0.0f;
            case HitDirectionVertical.Downward:
                return -1.0f;
            default:
                return 1.0f;
        }
    }
}
