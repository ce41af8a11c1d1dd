// Stand-in for the DynamicBone component: the colliders it collides with are kept as plain state; no bones are simulated.
using System.Collections.Generic;
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
    public List<DynamicBoneCollider> m_Colliders = null;
}
