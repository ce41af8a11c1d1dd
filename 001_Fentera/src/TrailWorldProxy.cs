using UnityEngine;

/// <summary>
/// Puts its trail into the world, where the trail follows this object while it emits. When
/// emitting stops the trail is let go and fades out by itself; the proxy stays active until it has
/// gone.
/// </summary>
public class TrailWorldProxy : MonoBehaviour
{
    [SerializeField]
    private TrailWorldSpace m_trailPrefab = null;

    private TrailWorldSpace m_trail;
    private TrailWorldSpace m_fadingTrail;
    private bool m_emit = true;

    /// <summary>
    /// Turning emission back on starts a new trail; the old one keeps fading.
    /// </summary>
    public bool emit
    {
        get { return m_emit; }
        set
        {
            if (m_emit == value)
            {
                return;
            }

            m_emit = value;
            if (m_emit)
            {
                if (isActiveAndEnabled)
                {
                    StartTrail();
                }
            }
            else
            {
                ReleaseTrail();
            }
        }
    }

    /// <summary>
    /// True while a trail follows this object or one it let go is still fading.
    /// </summary>
    public bool IsActive
    {
        get { return m_trail != null || m_fadingTrail != null; }
    }

    private void OnEnable()
    {
        if (m_emit)
        {
            StartTrail();
        }
    }

    private void OnDisable()
    {
        ReleaseTrail();
    }

    private void StartTrail()
    {
        if (m_trail != null || m_trailPrefab == null)
        {
            return;
        }

        // The trail's mesh is built in world space, so it sits at the origin with no parent.
        m_trail = ObjectUtils.Instantiate(m_trailPrefab, null, Vector3.zero, Quaternion.identity);
        m_trail.gameObject.SetActive(true);
        m_trail.ParentTransform = transform;
    }

    private void ReleaseTrail()
    {
        if (m_trail == null)
        {
            return;
        }

        m_trail.ParentTransform = null;
        m_trail.FadeAndDestroy();
        m_fadingTrail = m_trail;
        m_trail = null;
    }
}
