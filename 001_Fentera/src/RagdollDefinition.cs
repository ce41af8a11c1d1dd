using UnityEngine;

/// <summary>
/// The root of a ragdoll left in the level when a character dies: the bodies that take the push of
/// the killing hit.
/// </summary>
public class RagdollDefinition : MonoBehaviour
{
    [SerializeField]
    private Transform[] m_impulseBodies = new Transform[0];

    public Transform[] ImpulseBodies
    {
        get { return m_impulseBodies; }
    }
}
