using UnityEngine;

/// <summary>
/// Plays the surface effect of the object it belongs to (an ISurfaceEffects above it) when this
/// collider hits something hard enough, at most once per cooldown. It lists itself with the
/// owner while it exists.
/// </summary>
public class CollisionSurfaceEffect : MonoBehaviour
{
    [SerializeField]
    private string m_event = "collision";

    /// <summary>
    /// Slowest hit, in metres per second, that still plays the effect.
    /// </summary>
    [SerializeField]
    private float m_minimumSpeed = 1.0f;

    [SerializeField]
    private float m_cooldown = 0.25f;

    private ISurfaceEffects m_owner;
    private float m_lastTriggerTime = float.MinValue;

    private void Awake()
    {
        m_owner = GetComponentInParent<ISurfaceEffects>();
        if (m_owner != null && !m_owner.CollisionSurfaceEffects.Contains(this))
        {
            m_owner.CollisionSurfaceEffects.Add(this);
        }
    }

    private void OnDestroy()
    {
        if (m_owner != null)
        {
            m_owner.CollisionSurfaceEffects.Remove(this);
        }
    }

    private void OnCollisionEnter(Collision a_collision)
    {
        if (m_owner == null || a_collision == null)
        {
            return;
        }

        if (a_collision.relativeVelocity.magnitude < m_minimumSpeed)
        {
            return;
        }

        if (Time.time - m_lastTriggerTime < m_cooldown)
        {
            return;
        }

        m_lastTriggerTime = Time.time;
        m_owner.Trigger(m_event, transform.position);
    }
}
