/*
 * Swaps an object's intact visual for a broken version and throws the broken pieces with an
 * impulse. The break sequence starts in one of two ways: a direct call to Break, or the destroyed
 * event of the Destroyable, which Start subscribes to. The DoBreak coroutine runs in this order.
 * It disables the nav mesh obstacle and waits a frame. It copies local poses from source to target
 * transforms, then shows or instantiates the broken version. It moves effects and model attach
 * nodes, then hides the unbroken object. Last, it pushes each impulse body using the controller's
 * last hit and moves the body under a new Debris object.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class Breakable : MonoBehaviour
{
    /// <summary>
    /// Only local position and rotation are copied from Source to Target, not scale, just before
    /// the broken version appears.
    /// </summary>
    [Serializable]
    public class TransformPair
    {
        public Transform Source;
        public Transform Target;
    }

    /// <summary>
    /// EffectController children of Source are moved under Target, and the model's attach node is
    /// switched from Source to Target.
    /// </summary>
    [Serializable]
    public class EffectPair
    {
        public Transform Source;
        public Transform Target;
    }

    public delegate void RigidbodyDelegate(Rigidbody a_body);

    [SerializeField] private Transform m_unbroken;
    [SerializeField] private Transform m_broken;
    /// <summary>
    /// Used only when m_broken is unset; the clone is created under this object.
    /// </summary>
    [SerializeField] private Transform m_brokenPrefab;
    [SerializeField] private TransformPair[] m_transformPairs;
    [SerializeField] private EffectPair[] m_effectPairs;
    /// <summary>
    /// Multiplies the hit impulse strength; with strength 50 and the default 0.1, a non-zero
    /// direction yields a force of magnitude 5, since the rotation keeps length.
    /// </summary>
    [SerializeField] private float m_impulseScale = 0.1f;

    /// <summary>
    /// Static, so one handler serves every Breakable; DoBreak invokes it once per impulse body
    /// after that body's force is applied.
    /// </summary>
    private static RigidbodyDelegate m_onBodyPrepare;

    public static RigidbodyDelegate OnBodyPrepare
    {
        get { return m_onBodyPrepare; }
        set { m_onBodyPrepare = value; }
    }

    /// <summary>
    /// Looked up again on every access; nothing is cached.
    /// </summary>
    public Destroyable Destroyable
    {
        get { return ObjectUtils.GetParent<Destroyable>(this.transform); }
    }

    private Controller Controller
    {
        get { return ObjectUtils.GetParent<Controller>(this.transform); }
    }

    private NavMeshObstacle NavMeshObstacle
    {
        get { return ObjectUtils.GetParent<NavMeshObstacle>(this.transform); }
    }

    private void Start()
    {
        Destroyable l_destroyable = this.Destroyable;
        // With no Destroyable, only a direct Break call starts the sequence.
        if (l_destroyable)
        {
            l_destroyable.OnDestroyed += this.OnDestroyed;
        }
    }

    /// <summary>
    /// Each call starts its own DoBreak coroutine.
    /// </summary>
    public void Break()
    {
        this.StartCoroutine(this.DoBreak());
    }

    private void OnDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        this.StartCoroutine(this.DoBreak());
    }

    private IEnumerator DoBreak()
    {
        NavMeshObstacle l_navObstacle = this.NavMeshObstacle;
        if (l_navObstacle != null)
        {
            l_navObstacle.enabled = false;
        }

        // Every step below runs one frame after the obstacle is disabled.
        yield return null;

        for (int i = 0; i < m_transformPairs.Length; i++)
        {
            TransformPair l_pair = m_transformPairs[i];
            // Unity's object truthiness skips unassigned or destroyed entries.
            if (l_pair.Source && l_pair.Target)
            {
                l_pair.Target.localPosition = l_pair.Source.localPosition;
                l_pair.Target.localRotation = l_pair.Source.localRotation;
            }
        }

        BreakableDefinition l_definition = null;

        // If both m_broken and m_brokenPrefab are null, l_definition stays null and the impulse
        // stage below is skipped.
        if (m_broken != null)
        {
            m_broken.gameObject.SetActive(true);
            l_definition = m_broken.GetComponent<BreakableDefinition>();
        }
        else if (m_brokenPrefab != null)
        {
            Transform l_brokenClone = ObjectUtils.Instantiate<Transform>(m_brokenPrefab, this.gameObject.transform, true);
            l_definition = l_brokenClone.GetComponent<BreakableDefinition>();
        }
        
        Controller l_controller = this.Controller;
        if (l_controller != null)
        {
            Model l_model = l_controller.Model;
            if (l_model != null)
            {
                // Effects are moved only when both a Controller and its Model exist.
                for (int i = 0; i < m_effectPairs.Length; i++)
                {
                    EffectPair l_pair = m_effectPairs[i];
                    if (l_pair.Source && l_pair.Target)
                    {
                        // Materialized first so the loop walks a fixed list while children change
                        // parent.
                        EffectController[] l_children = ObjectUtils.GetChildren<EffectController>(l_pair.Source).ToArray();
                        foreach (EffectController l_child in l_children)
                        {
                            l_child.transform.parent = l_pair.Target;
                        }

                        l_model.UpdateAttachNode(l_pair.Source, l_pair.Target);
                    }
                }
            }
        }

        if (m_unbroken != null)
        {
            m_unbroken.gameObject.SetActive(false);
        }

        // The impulse stage needs a controller for the last hit and a BreakableDefinition on the
        // broken object.
        if (l_controller != null && l_definition != null)
        {
            Transform[] l_impulseBodies = l_definition.GetBreakableImpulseBodies();
            if (l_impulseBodies.Length > 0)
            {
                // Stays zero when the last hit has no effect; bodies then get a zero impulse but
                // are still moved under Debris.
                Vector3 l_force = Vector3.zero;

                Hit l_hit = l_controller.LastHitBy;
                if (l_hit.Effect != null)
                {
                    HitImpulse l_impulse = l_hit.Effect.Impulse;
                    Quaternion l_rotation = Quaternion.Euler(l_impulse.Pitch, l_impulse.Yaw, l_impulse.Roll);
                    Vector3 l_direction = (this.transform.position - l_hit.Position).normalized;
                    // Horizontal part comes from the hit direction and vertical part from the
                    // hit-to-object offset: hit direction (1,0,0) with offset (0,0.6,0.8) gives
                    // (1,0.6,0), normalized to about (0.857,0.514,0).
                    l_direction = new Vector3(l_hit.Direction.x, l_direction.y, l_hit.Direction.z).normalized;
                    l_force = l_rotation * l_direction * (l_impulse.Strength * m_impulseScale);
                }

                GameObject l_debrisObject = new GameObject("Debris");
                Transform l_debris = l_debrisObject.transform;
                ObjectUtils.SetParent(l_debris, this.transform);

                for (int i = 0; i < l_impulseBodies.Length; i++)
                {
                    Transform l_impulseBody = l_impulseBodies[i];
                    if (l_impulseBody)
                    {
                        Rigidbody l_body = l_impulseBody.GetComponent<Rigidbody>();
                        if (l_body)
                        {
                            // Pushing at the bounds point nearest the hit, rather than the centre,
                            // lets off-centre hits add spin.
                            Vector3 l_point = l_body.ClosestPointOnBounds(l_hit.Position);

                            l_body.AddForceAtPosition(l_force, l_point, ForceMode.Impulse);
                            l_impulseBody.parent = l_debris;

                            if (m_onBodyPrepare != null)
                            {
                                m_onBodyPrepare(l_body);
                            }
                        }
                    }
                }
            }
        }
    }
}
