using UnityEngine;

/// <summary>
/// Turns the customisation model's head towards a target (the camera by default) through two
/// animator floats, eased over time. It only drives an animator it has been given.
/// </summary>
public class CustomisedModelHeadMover : MonoBehaviour
{
    [SerializeField]
    private Transform m_target;

    [SerializeField]
    private string m_horizontalParameter = "HeadLookHorizontal";

    [SerializeField]
    private string m_verticalParameter = "HeadLookVertical";

    /// <summary>
    /// The angle, in degrees, that maps to a full turn of the head (a parameter of 1).
    /// </summary>
    [SerializeField]
    private float m_maxAngle = 60f;

    /// <summary>
    /// How fast the head follows, as a fraction of the remaining turn per second.
    /// </summary>
    [SerializeField]
    private float m_speed = 4f;

    private Animator m_animator;
    private Vector2 m_look;

    /// <summary>
    /// Null stops the head mover; the head eases no further and the parameters are reset.
    /// </summary>
    public void SetAnimator(Animator a_animator)
    {
        if (m_animator != null && a_animator == null)
        {
            m_animator.SetFloat(m_horizontalParameter, 0f);
            m_animator.SetFloat(m_verticalParameter, 0f);
        }

        m_animator = a_animator;
        m_look = Vector2.zero;
    }

    private void LateUpdate()
    {
        if (m_animator == null)
        {
            return;
        }

        Transform target = m_target;
        if (target == null && Camera.main != null)
        {
            target = Camera.main.transform;
        }
        if (target == null)
        {
            return;
        }

        // The direction to the target in the model's own space gives the yaw and pitch to look at.
        Transform model = m_animator.transform;
        Vector3 local = model.InverseTransformDirection(target.position - model.position);
        float yaw = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
        float pitch = Mathf.Atan2(local.y, new Vector2(local.x, local.z).magnitude) * Mathf.Rad2Deg;

        Vector2 goal = new Vector2(Mathf.Clamp(yaw / m_maxAngle, -1f, 1f), Mathf.Clamp(pitch / m_maxAngle, -1f, 1f));
        m_look = Vector2.Lerp(m_look, goal, Mathf.Clamp01(m_speed * Time.deltaTime));

        m_animator.SetFloat(m_horizontalParameter, m_look.x);
        m_animator.SetFloat(m_verticalParameter, m_look.y);
    }
}
