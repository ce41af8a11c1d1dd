using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The root of a combat scene: where the player and the spawners of each team stand, the nav points
/// that AI may move or teleport to, the portals, the place of the quest object, the intro camera and
/// the level's settings.
/// </summary>
public class Level : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField]
    private LevelSettings m_levelSettings;
    [SerializeField]
    private bool m_isTrapLevel;
    [SerializeField]
    private AnimatedCamera m_introCamera;
    [SerializeField]
    private Transform m_playerSpawn;
    [SerializeField]
    private Transform[] m_enemySpawners = new Transform[0];
    [SerializeField]
    private Transform[] m_friendlySpawners = new Transform[0];
    [SerializeField]
    private Transform[] m_navPoints = new Transform[0];
    [SerializeField]
    private Transform[] m_portals = new Transform[0];
    [SerializeField]
    private Transform m_uniqueEncounterObjectPoint;

    #endregion

    #region Member Variables

    private GameObject m_uniqueEncounterObject;

    #endregion

    #region Properties

    public static Level Instance { get; private set; }

    public LevelSettings LevelSettings
    {
        get { return m_levelSettings; }
    }

    /// <summary>
    /// Trap levels have no fight: no darkening, no spawn lights.
    /// </summary>
    public bool IsTrapLevel
    {
        get { return m_isTrapLevel; }
    }

    /// <summary>
    /// Played instead of the wormhole camera when the level is entered; may be null.
    /// </summary>
    public AnimatedCamera IntroCamera
    {
        get { return m_introCamera; }
    }

    public Transform PlayerSpawn
    {
        get { return m_playerSpawn != null ? m_playerSpawn : transform; }
    }

    #endregion

    #region Unity Functions

    private void Awake()
    {
        Instance = this;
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
    /// The spawn point a_index of a_team; indices past the last point wrap around. A level without
    /// points for the team spawns it where the player spawns.
    /// </summary>
    public Transform GetSpawner(TeamType a_team, int a_index)
    {
        Transform[] spawners = a_team == TeamType.Player ? m_friendlySpawners : m_enemySpawners;
        if (spawners.Length == 0)
        {
            return PlayerSpawn;
        }

        int index = a_index % spawners.Length;
        if (index < 0)
        {
            index += spawners.Length;
        }

        Transform spawner = spawners[index];
        return spawner != null ? spawner : PlayerSpawn;
    }

    public List<Vector3> GetAllNavPoints()
    {
        List<Vector3> points = new List<Vector3>();
        for (int i = 0; i < m_navPoints.Length; ++i)
        {
            if (m_navPoints[i] != null)
            {
                points.Add(m_navPoints[i].position);
            }
        }
        return points;
    }

    /// <summary>
    /// The nav points whose distance from a_position lies between a_range.x and a_range.y.
    /// </summary>
    public List<Vector3> GetNavPointsInRange(Vector3 a_position, Vector2 a_range)
    {
        List<Vector3> points = GetAllNavPoints();
        points.RemoveAll(p => !IsInRange(a_position, p, a_range.x, a_range.y));
        return points;
    }

    /// <summary>
    /// The nav point nearest to a_position; a_position itself when the level has none.
    /// </summary>
    public Vector3 GetClosestNavPoint(Vector3 a_position)
    {
        Vector3 closest = a_position;
        float closestSqrDistance = float.MaxValue;
        for (int i = 0; i < m_navPoints.Length; ++i)
        {
            if (m_navPoints[i] == null)
            {
                continue;
            }

            Vector3 point = m_navPoints[i].position;
            float sqrDistance = (point - a_position).sqrMagnitude;
            if (sqrDistance < closestSqrDistance)
            {
                closestSqrDistance = sqrDistance;
                closest = point;
            }
        }
        return closest;
    }

    /// <summary>
    /// The portals whose distance from a_position lies between a_range.x and a_range.y.
    /// </summary>
    public List<Transform> GetPortalTransformsInRange(Vector3 a_position, Vector2 a_range)
    {
        List<Transform> portals = new List<Transform>();
        for (int i = 0; i < m_portals.Length; ++i)
        {
            Transform portal = m_portals[i];
            if (portal != null && IsInRange(a_position, portal.position, a_range.x, a_range.y))
            {
                portals.Add(portal);
            }
        }
        return portals;
    }

    /// <summary>
    /// The portals no further than a_maxDistance from a_position.
    /// </summary>
    public List<Transform> GetPortalTransformsInRange(Vector3 a_position, float a_maxDistance)
    {
        return GetPortalTransformsInRange(a_position, new Vector2(0.0f, a_maxDistance));
    }

    /// <summary>
    /// Places the quest object of the fight at the level's point for it, replacing one placed
    /// before.
    /// </summary>
    public void SetupUniqueEncounterObject(LevelProp a_prefab)
    {
        if (m_uniqueEncounterObject != null)
        {
            Destroy(m_uniqueEncounterObject);
            m_uniqueEncounterObject = null;
        }

        if (a_prefab == null)
        {
            return;
        }

        Transform point = m_uniqueEncounterObjectPoint != null ? m_uniqueEncounterObjectPoint : transform;
        LevelProp prop = ObjectUtils.Instantiate(a_prefab, point, false);
        prop.name = a_prefab.name;
        m_uniqueEncounterObject = prop.gameObject;
    }

    #endregion

    #region Private Functions

    private static bool IsInRange(Vector3 a_from, Vector3 a_to, float a_minDistance, float a_maxDistance)
    {
        float sqrDistance = (a_to - a_from).sqrMagnitude;
        return sqrDistance >= a_minDistance * a_minDistance && sqrDistance <= a_maxDistance * a_maxDistance;
    }

    #endregion
}
