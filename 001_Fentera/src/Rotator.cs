/*
 * Spins the transform each frame by m_speed Euler degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
    [SerializeField]
    private Vector3 m_speed;

    private void Update() {
        transform.Rotate(m_speed * Time.deltaTime);
    }
}
