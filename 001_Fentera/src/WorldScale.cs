/*
 * Each frame, divides out the parent's world scale so this object's world scale stays at m_scale.
 */
using UnityEngine;

public class WorldScale : MonoBehaviour {
    [SerializeField]
    private Vector3 m_scale = new Vector3(1, 1, 1);

    private void Update() {
        Transform tr = transform;
        Vector3 prentScale = tr.parent.lossyScale;
        // Needs a parent; with a parent lossy scale of 2 and m_scale 1 the local scale becomes
        // 0.5, and a zero parent axis gives an infinite value.
        Vector3 localScale = new Vector3(1.0f / prentScale.x * m_scale.x, 1.0f / prentScale.y * m_scale.y, 1.0f / prentScale.z * m_scale.z);
        tr.localScale = localScale;
    }
}
