/*
 * Represents anything in combat that can be picked as a target. It holds team membership, a
 * collider shape, an aim point and a radius, and it answers relationship, distance, angle and
 * line-of-sight queries. OnEnable caches sibling components and registers with CombatManager, and
 * OnDisable unregisters. The Enumerate methods scan CombatManager.Targets or physics casts.
 * Setting Team also moves the shape onto the physics layer named after the team. All Enumerate
 * methods fill one list per instance, so each call overwrites the previous result.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Targetable is the class for anything that can be targeted with spells, attacks, etc. It has
 * a shape component that must be of type TargetableShape.
 */
public class Targetable : MonoBehaviour {
    /// <summary>
    /// Inspector team, copied to m_currentTeam in Awake and applied through the Team setter in
    /// Start; exposed as InitialTeam.
    /// </summary>
    [SerializeField]
    private TeamType m_team;
    [SerializeField]
    private bool m_hidden;
    /// <summary>
    /// Used in distance queries only when m_useRadiusInCombat is set, and then subtracted as a
    /// squared term.
    /// </summary>
    [SerializeField]
    private float m_radius = 1.0f;
    [SerializeField]
    private TargetableShape m_shape;
    /// <summary>
    /// Optional; when left unassigned, AimTransform falls back to this object's own transform.
    /// </summary>
    [SerializeField]
    private Transform m_aimTransform = null;
    [SerializeField]
    private bool m_useRadiusInCombat; 
    [SerializeField]
    private bool m_ignoreLOS;

    private Destroyable m_destroyable;
    private Controller m_controller;
    private AIController m_aiController;
    private Protection m_protection;
    private AITarget m_aiTarget;
    /// <summary>
    /// Runtime team read by every relationship, attack and enumeration check; it can differ from
    /// m_team once Team is set.
    /// </summary>
    private TeamType m_currentTeam;
    /// <summary>
    /// Layer mask for CheckLOS linecasts; Awake adds the Default layer to it.
    /// </summary>
    private int m_losLayerMask;

    public Destroyable Destroyable { get { return m_destroyable; } }
    public Controller Controller { get { return m_controller; } }
    public AIController AIController { get { return m_aiController; } }
    public Protection Protection { get { return m_protection; } }
    public AITarget AITarget { get { return m_aiTarget; } }
    /// <summary>
    /// ReferenceEquals skips Unity's overloaded null test; Awake stores a real null so this check
    /// behaves correctly.
    /// </summary>
    public Transform AimTransform { get { return object.ReferenceEquals(m_aimTransform, null) ? this.transform : m_aimTransform; } }
    public TargetableShape Shape { get { return m_shape; } }
    public float Radius { get { return m_radius; } set { m_radius = value; } }
    public bool UseRadiusInCombat { get { return m_useRadiusInCombat; } }
    public bool IgnoreLOS { get { return m_ignoreLOS; } }
    public bool Hidden { get { return m_hidden; } set { m_hidden = value; } }
    /// <summary>
    /// The setter also moves the shape onto the layer named after the team, so layer-masked casts
    /// can select shapes by team.
    /// </summary>
    public TeamType Team {
        get { return m_currentTeam; }
        set {
            m_currentTeam = value;
            if (m_shape != null) {
                m_shape.gameObject.layer = LayerMask.NameToLayer(m_currentTeam.ToString());
            }
        }
    }
    public TeamType InitialTeam { get { return m_team; } set { m_team = value; } }
    public int LOSLayerMask { get { return m_losLayerMask; } }
    /// <summary>
    /// Depends on the Destroyable cached in OnEnable.
    /// </summary>
    public bool IsSelectable { get { return !Destroyable.IsDead; } }

    void Awake() {
        m_currentTeam = m_team;

        m_losLayerMask |= 1 << LayerMask.NameToLayer("Default");

        // Unity's == reports an unassigned serialized reference as null even though the field
        // holds an object; storing a real null makes the ReferenceEquals test in AimTransform
        // work.
        if (m_aimTransform == null) {
            m_aimTransform = null;
        }
    }

    void OnEnable() {
        // Components are fetched again on every enable, so changes made while disabled are picked
        // up.
        m_destroyable = GetComponent<Destroyable>();
        m_controller = GetComponent<Controller>();
        m_protection = GetComponent<Protection>();
        m_aiTarget = GetComponent<AITarget>();
        // Null unless the Controller is an AIController.
        m_aiController = m_controller as AIController;
        // Registration is skipped when no CombatManager exists; Unity's bool conversion also
        // treats a destroyed instance as missing.
        if (CombatManager.Instance) {
            CombatManager.Instance.AddTarget(this);
        }
        // The shape's GameObject follows this component's enabled state, so its collider only
        // takes part in casts while the target is enabled.
        if (m_shape) {
            m_shape.gameObject.SetActive(true);
        }
    }

    void OnDisable() {
        if (m_shape) {
            m_shape.gameObject.SetActive(false);
        }
        if (CombatManager.Instance) {
            CombatManager.Instance.RemoveTarget(this);
        }
    }

    void Start() {
        // Goes through the Team setter so the shape's layer is set; Awake only copied the field.
        // The back-reference set next is what EnumerateWithinCast uses to map a hit shape to its
        // Targetable.
        Team = m_team;
        if (m_shape != null) {
            m_shape.targetable = this;
        }
    }

    /// <summary>
    /// Shifts team flags into layer-mask bits; for example, a flag value of 1 becomes 1 &lt;&lt; 11
    /// = 2048, the mask for layer 11.
    /// </summary>
    public static int TeamMaskToLayerMask(TeamType teamMask) {
        return (int)teamMask << 11;
    }

    public static int TeamMaskToLayerMask(int teamMask) {
        return teamMask << 11;
    }

    /// <summary>
    /// The first matching case wins, and Ally is only the fallback, so it does not require the same
    /// team the way IsAlly does.
    /// </summary>
    public RelationshipType GetRelationship(Targetable a_target) {
        if (object.ReferenceEquals(a_target, this)) {
            return RelationshipType.Self;
        } else if (IsEnemy(a_target)) {
            return RelationshipType.Enemy;
        } else if (IsNeutral(a_target)) {
            return RelationshipType.Neutral;
        } else {
            return RelationshipType.Ally;
        }
    }

    /// <summary>
    /// Only Enemy and Player have a single opposite; every other team, including Neutral, gets
    /// None.
    /// </summary>
    public TeamType GetOppositeTeam() {
        switch (m_currentTeam) {
            case TeamType.Enemy: return TeamType.Player;
            case TeamType.Player: return TeamType.Enemy;
            default: return TeamType.None;
        }
    }

    /// <summary>
    /// Unlike GetOppositeTeam, a Neutral team treats both Enemy and Player as enemies.
    /// </summary>
    public TeamType GetEnemyTeams() {
        switch (m_currentTeam) {
            case TeamType.Enemy: return TeamType.Player;
            case TeamType.Player: return TeamType.Enemy;
            case TeamType.Neutral: return TeamType.Enemy | TeamType.Player;
            default: return TeamType.None;
        }
    }

    /// <summary>
    /// Same as GetEnemyTeams, except that Enemy and Player also oppose Environment.
    /// </summary>
    public TeamType GetOpposingTeams() {
        switch (m_currentTeam) {
            case TeamType.Enemy: return TeamType.Environment | TeamType.Player;
            case TeamType.Player: return TeamType.Environment | TeamType.Enemy;
            case TeamType.Neutral: return TeamType.Enemy | TeamType.Player;
            default: return TeamType.None;
        }
    }

    /// <summary>
    /// Subset test: true when every bit of the other's team is among this team's enemy teams; with
    /// this team Neutral, an Enemy, a Player or an Enemy | Player target all qualify.
    /// </summary>
    public bool IsEnemy(Targetable other) {
        return ((other.m_currentTeam & GetEnemyTeams()) == other.m_currentTeam);
    }

    public bool IsNeutral(Targetable other) {
        return other.m_currentTeam == TeamType.Neutral;
    }

    /// <summary>
    /// Exact team equality, which does not exclude this object itself.
    /// </summary>
    public bool IsAlly(Targetable other) {
        return other.m_currentTeam == m_currentTeam;
    }

    /// <summary>
    /// Rejects self, null, disabled, inactive, hidden or dead targets and targets without a
    /// Destroyable; the short-circuit order makes the null check run before any member access. The
    /// team test then admits enemies, neutrals and team None, but no other allies.
    /// </summary>
    public bool CanAttack(Targetable other) {
        return !object.ReferenceEquals(this, other) &&
               !object.ReferenceEquals(other, null) &&
               other.enabled &&
               other.gameObject.activeSelf &&
               !other.Hidden &&
               !object.ReferenceEquals(other.Destroyable, null) &&
               !other.Destroyable.IsDead &&
               (IsEnemy(other) || IsNeutral(other) || other.m_currentTeam == TeamType.None);
    }

    /// <summary>
    /// Horizontal (XZ) squared distance between aim points, minus the other's squared radius when
    /// it uses its radius in combat; offsets 3 and 4 with radius 2 give 25 - 4 = 21.
    /// </summary>
    public float DistanceSq(Targetable a_other) {
        Vector3 a = AimTransform.position;
        Vector3 b = a_other.AimTransform.position;

        float x = a.x - b.x;
        float z = a.z - b.z;
        float radius = !a_other.UseRadiusInCombat ? 0.0f : a_other.Radius;
        return x * x + z * z - radius * radius;
    }

    /// <summary>
    /// Square root of DistanceSq, so the same example gives about 4.58 rather than 5 - 2 = 3;
    /// inside the radius DistanceSq is negative and Sqrt returns NaN.
    /// </summary>
    public float Distance(Targetable a_other) {
        return Mathf.Sqrt(DistanceSq(a_other));
    }

    /// <summary>
    /// Same formula as the instance form, but measured from an arbitrary position instead of this
    /// aim point.
    /// </summary>
    public static float DistanceSq(Targetable a_other, Vector3 a_position) {
        Vector3 a = a_position;
        Vector3 b = a_other.AimTransform.position;

        float x = a.x - b.x;
        float z = a.z - b.z;
        float radius = !a_other.UseRadiusInCombat ? 0.0f : a_other.Radius;
        return x * x + z * z - radius * radius;
    }

    public static float Distance(Targetable a_other, Vector3 a_position) {
        return Mathf.Sqrt(DistanceSq(a_other, a_position));
    }

    /// <summary>
    /// Uses the aim transform's forward, which may have a vertical component even though the target
    /// direction is flattened.
    /// </summary>
    public float Angle(Targetable a_other) {
        return Angle(a_other, AimTransform.forward);
    }

    /// <summary>
    /// Both positions are flattened to y = 0 before normalising; for coincident points, normalized
    /// yields a zero direction.
    /// </summary>
    public float Angle(Targetable a_other, Vector3 a_forward) {
        Vector3 a = AimTransform.position;
        Vector3 b = a_other.AimTransform.position;
        Vector3 a2 = new Vector3(a.x, 0, a.z);
        Vector3 b2 = new Vector3(b.x, 0, b.z);
        return MathUtils.QuickAngle(a_forward, (b2 - a2).normalized);
    }

    public static float Angle(Targetable a_other, Vector3 a_position, Vector3 a_forward) {
        Vector3 a = a_position;
        Vector3 b = a_other.AimTransform.position;

        float x = b.x - a.x;
        float z = b.z - a.z;
        float mag2 = x * x + z * z;
        // Normalises by hand and returns 0 when the points coincide on XZ, which avoids dividing
        // by zero.
        if (mag2 > Mathf.Epsilon) {
            float invMag = 1.0f / Mathf.Sqrt(mag2);
            Vector3 direction = new Vector3(x * invMag, 0, z * invMag);
            return MathUtils.QuickAngle(a_forward, direction);
        }

        return 0.0f;
    }

    /// <summary>
    /// Goes through LOSManager.Instance.Check; CheckLOS below is the direct physics test.
    /// </summary>
    public bool LOS(Targetable a_target) {
        return LOSManager.Instance.Check(this, a_target);
    }

    public bool CheckLOS(Targetable a_target) {
        Vector3 a = AimTransform.position;
        Vector3 b = a_target.AimTransform.position;
        RaycastHit hit;
        // No hit on LOSLayerMask means clear sight. A hit only counts as clear when HasParent
        // links the hit transform with the target, or with this object; any other hit blocks.
        if (Physics.Linecast(a, b, out hit, LOSLayerMask)) {
            Transform runway = hit.collider.transform;
            if (runway.HasParent(a_target.transform) || a_target.transform.HasParent(runway) || runway.HasParent(transform)) {
                return true;
            }
        } else {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shared result buffer for every Enumerate method; a result must be used or copied before the
    /// next Enumerate call on this instance.
    /// </summary>
    private BetterList<Targetable> m_targetsQuery = new BetterList<Targetable>();

    /*
     * Enumerates all Targetables in the scene that are in one of the masked teams.
     */
    public BetterList<Targetable> EnumerateAll(TeamType a_teamMask) {
        // A target qualifies when any of its team bits overlap a_teamMask; passing Enemy | Player
        // matches both teams.
        m_targetsQuery.Clear();
        List<Targetable> allTargets = CombatManager.Instance.Targets;
        for (int i = 0, iend = allTargets.Count; i < iend; ++i) {
            Targetable target = allTargets[i];
            if ((target.m_currentTeam & a_teamMask) != 0 && !object.ReferenceEquals(target, this)) {
                m_targetsQuery.Add(target);
            }
        }
        return m_targetsQuery;
    }

    /// <summary>
    /// Reads target.Destroyable with no null check, so every registered target needs a Destroyable.
    /// </summary>
    public BetterList<Targetable> EnumerateAllAliveUnHidden(TeamType a_teamMask) {
        m_targetsQuery.Clear();
        List<Targetable> allTargets = CombatManager.Instance.Targets;
        for (int i = 0, iend = allTargets.Count; i < iend; ++i) {
            Targetable target = allTargets[i];
            if ((target.m_currentTeam & a_teamMask) != 0 && !object.ReferenceEquals(target, this) && !target.Destroyable.IsDead && !target.Hidden) {
                m_targetsQuery.Add(target);
            }
        }
        return m_targetsQuery;
    }
    
    /*
     * Enumerates all Targetables in the scene within a radius.
     */
    public BetterList<Targetable> EnumerateWithinRadius(float a_radius, TeamType a_teamMask) {
        m_targetsQuery.Clear();
        float radiusSq = a_radius * a_radius;
        Vector3 position = AimTransform.position;

        // First, do linear search to get things in radius.
        List<Targetable> allTargets = CombatManager.Instance.Targets;
        for (int i = 0, iend = allTargets.Count; i < iend; ++i) {
            Targetable target = allTargets[i];
            // The static DistanceSq shrinks distance for targets that use a radius: with a_radius
            // 5, a target 6 away with radius 4 gives 36 - 16 = 20 <= 25, so it is included.
            if ((target.m_currentTeam & a_teamMask) != 0 && !object.ReferenceEquals(target, this) && DistanceSq(target, position) <= radiusSq) {
                m_targetsQuery.Add(target);
            }
        }
        return m_targetsQuery;
    }
    
    /*
     * Enumerates all Targetables in the scene within a radius.
     * Also checks LOS
     */
    public BetterList<Targetable> EnumerateWithinRadiusLOS(float a_radius, TeamType a_teamMask) {
        m_targetsQuery.Clear();
        float radiusSq = a_radius * a_radius;
        Vector3 position = AimTransform.position;

        // First, do linear search to get things in radius and LOS.
        List<Targetable> allTargets = CombatManager.Instance.Targets;
        for (int i = 0, iend = allTargets.Count; i < iend; ++i) {
            Targetable target = allTargets[i];
            // LOS is tested last, so the line-of-sight query only runs for targets that already
            // pass the team and range checks.
            if ((target.m_currentTeam & a_teamMask) != 0 && !object.ReferenceEquals(target, this) && DistanceSq(target, position) <= radiusSq && LOS(target)) {
                m_targetsQuery.Add(target);
            }
        }
        return m_targetsQuery;
    }

    /// <summary>
    /// Casts a capsule from transform.position up a_height when both radius and height are
    /// positive, otherwise a ray from the aim point; the layer mask comes from TeamMaskToLayerMask,
    /// while the Team setter assigns the shapes' layers.
    /// </summary>
    public BetterList<Targetable> EnumerateWithinCast(Vector3 a_direction, float a_length, float a_radius, float a_height, TeamType a_teamMask) {
        m_targetsQuery.Clear();

        RaycastHit[] hits = null;

        if (a_radius > 0.0f && a_height > 0.0f) {
            Vector3 a = transform.position;
            Vector3 b = a + Vector3.up * a_height;
            hits = Physics.CapsuleCastAll(a, b, a_radius, a_direction, a_length, TeamMaskToLayerMask(a_teamMask));
        } else {
            hits = Physics.RaycastAll(AimTransform.position, a_direction, a_length, TeamMaskToLayerMask(a_teamMask));
        }

        if (hits != null) {
            foreach (RaycastHit hit in hits) {
                Collider collider = hit.collider;
                if (collider != null) {
                    TargetableShape shape = collider.GetComponent<TargetableShape>();
                    if (shape != null) {
                        // Hits map back through each shape's targetable reference; the list is not
                        // deduplicated, so a target hit through several shapes can appear more
                        // than once.
                        Targetable target = shape.targetable;
                        if (target != null && target != this) {
                            m_targetsQuery.Add(target);
                        }
                    }
                }
            }
        }

        return m_targetsQuery;
    }
}
