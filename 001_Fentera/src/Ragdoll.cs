using UnityEngine;

/// <summary>
/// Sits in a character's model. When the character dies it leaves a ragdoll in the level in its
/// place (SceneParent, the ragdoll's root), hides the living model and pushes the ragdoll's bodies
/// with the impulse of the killing hit.
/// </summary>
public class Ragdoll : MonoBehaviour
{
    [SerializeField]
    private RagdollDefinition m_ragdollPrefab;
    [SerializeField]
    private float m_impulseScale = 0.1f;

    private Transform m_sceneParent;
    private Destroyable m_destroyable;

    /// <summary>
    /// The ragdoll left in the level; null while the character lives.
    /// </summary>
    public Transform SceneParent
    {
        get { return m_sceneParent; }
    }

    private void Start()
    {
        m_destroyable = GetComponentInParent<Destroyable>();
        if (m_destroyable != null)
        {
            m_destroyable.OnDestroyed += OnOwnerDestroyed;
        }
    }

    private void OnDestroy()
    {
        if (m_destroyable != null)
        {
            m_destroyable.OnDestroyed -= OnOwnerDestroyed;
        }
    }

    private void OnOwnerDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        if (m_ragdollPrefab == null || m_sceneParent != null)
        {
            return;
        }

        RagdollDefinition ragdoll = Instantiate(m_ragdollPrefab, transform.position, transform.rotation);
        m_sceneParent = ragdoll.transform;

        // The living model is hidden; the ragdoll stands in for it
        Model model = GetComponentInParent<Model>();
        Renderer[] renderers = (model != null ? model.transform : transform).GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = false;
        }

        Controller controller = a_destroyable.GetComponent<Controller>();
        if (controller == null || controller.LastHitBy.Effect == null)
        {
            return;
        }

        Hit hit = controller.LastHitBy;
        HitImpulse impulse = hit.Effect.Impulse;
        Quaternion rotation = Quaternion.Euler(impulse.Pitch, impulse.Yaw, impulse.Roll);

        Transform[] bodies = ragdoll.ImpulseBodies;
        for (int i = 0; i < bodies.Length; ++i)
        {
            Rigidbody body = bodies[i] != null ? bodies[i].GetComponent<Rigidbody>() : null;
            if (body == null)
            {
                continue;
            }

            Vector3 direction = (bodies[i].position - hit.Position).normalized;
            direction = new Vector3(hit.Direction.x, direction.y, hit.Direction.z).normalized;
            body.AddForce(rotation * direction * (impulse.Strength * m_impulseScale), ForceMode.Impulse);
        }
    }
}
