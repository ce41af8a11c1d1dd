/*
 * Stores a local position that UpdatePosition copies onto the transform; Start does nothing.
 */
using UnityEngine;

public class ConsoleTransform : MonoBehaviour {
    [SerializeField]
    private Vector3 m_position;

    private void Start() {
    }

    private void UpdatePosition() {
        transform.localPosition = m_position;
    }
}
