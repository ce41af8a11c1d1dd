/*
 * Wanders an object over the NavMesh. A self-rescheduling Invoke chain picks a new random
 * horizontal heading after a random duration, starting after m_initialDelay. Each Update
 * accelerates toward that heading, caps the speed, shortens the step at NavMesh edges and bounces
 * the heading off them, then moves only to a point found on the NavMesh. Until the first heading
 * is chosen the direction is zero, so the object stays put.
 */
using UnityEngine;
using UnityEngine.AI;

public class RandomNavMover : MonoBehaviour {
    private Vector3 m_direction;
    private Vector3 m_velocity;
    [SerializeField]
    private float m_initialDelay = 2.0f;
    [SerializeField]
    private Vector2 m_moveDuration = new Vector2(1.0f, 3.0f);
    [SerializeField]
    private float m_acceleration = 10;
    [SerializeField]
    private float m_maxVelocity = 5;

    private void Start() {
        Invoke("ChooseDirection", m_initialDelay);
    }

    private void Update() {
        m_velocity += m_direction * m_acceleration * Time.deltaTime;
        float mag = m_velocity.magnitude;
        // Normalising and then rescaling caps the speed at m_maxVelocity while keeping the
        // direction; a zero velocity stays zero.
        m_velocity.Normalize();
        m_velocity *= Mathf.Min(mag, m_maxVelocity);

        Vector3 move = m_velocity * Time.deltaTime;
        Vector3 nextPosition = transform.position + move;

        NavMeshHit hit;
        if (NavMesh.Raycast(transform.position, nextPosition, out hit, 1)) {
            // When the step would cross a NavMesh edge it is scaled by hit.distance, and the
            // heading is reflected off the edge normal only while it points into the edge.
            nextPosition = transform.position + (move * hit.distance);
            if (Vector3.Dot(m_direction, hit.normal) < 0) {
                Vector3 newDirection = Vector3.Reflect(m_direction, hit.normal);
                m_direction = newDirection;
            }
        }

        // Position updates only when a NavMesh point lies within 0.1 units of the target;
        // otherwise the object holds still this frame.
        if (NavMesh.SamplePosition(nextPosition, out hit, 0.1f, 1)) {
            transform.position = hit.position;
        }
    }

    private void ChooseDirection() {
        float angle = Random.Range(0f, 360f);
        m_direction = Quaternion.Euler(0f, angle, 0f) * Vector3.forward;

        // Each call schedules the next one, keeping a new heading coming every m_moveDuration.x to
        // m_moveDuration.y seconds.
        Invoke("ChooseDirection", Random.Range(m_moveDuration.x, m_moveDuration.y));
    }
}
