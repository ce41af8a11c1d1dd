using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows the places in a combat scene where portals can open (its portal points, or its children
/// when none are set) and finds those within a distance of a position.
/// </summary>
public class PortalManager : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField]
    private Transform[] m_portals = new Transform[0];

    #endregion

    #region Properties

    public static PortalManager Instance { get; private set; }

    #endregion

    #region Unity Functions

    private void Awake()
    {
        Instance = this;

        if (m_portals == null || m_portals.Length == 0)
        {
            List<Transform> children = new List<Transform>();
            foreach (Transform child in transform)
            {
                children.Add(child);
            }
            m_portals = children.ToArray();
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// The portal points whose distance from a_position lies between a_range.x and a_range.y.
    /// </summary>
    public List<Transform> GetPortalTransformsInRange(Vector3 a_position, Vector2 a_range)
    {
        List<Transform> portals = new List<Transform>();
        float minSqr = a_range.x * a_range.x;
        float maxSqr = a_range.y * a_range.y;
        for (int i = 0; i < m_portals.Length; ++i)
        {
            Transform portal = m_portals[i];
            if (portal == null || !portal.gameObject.activeInHierarchy)
            {
                continue;
            }

            float sqrDistance = (portal.position - a_position).sqrMagnitude;
            if (sqrDistance >= minSqr && sqrDistance <= maxSqr)
            {
                portals.Add(portal);
            }
        }
        return portals;
    }

    /// <summary>
    /// The portal points no further than a_maxDistance from a_position.
    /// </summary>
    public List<Transform> GetPortalTransformsInRange(Vector3 a_position, float a_maxDistance)
    {
        return GetPortalTransformsInRange(a_position, new Vector2(0.0f, a_maxDistance));
    }

    #endregion
}
