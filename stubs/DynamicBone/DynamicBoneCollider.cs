// Stand-in for the DynamicBoneCollider component (with the game's m_layer field): plain state, nothing is simulated.
using UnityEngine;

public class DynamicBoneCollider : MonoBehaviour
{
    public int m_layer;
}
