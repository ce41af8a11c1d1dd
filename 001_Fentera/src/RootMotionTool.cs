/*
 * Copies the motion of m_worldRoot onto this object each frame. The change in its local position
 * and local rotation since the previous LateUpdate is added to this transform. Position and
 * rotation can each be switched at run time.
 */
using UnityEngine;

public class RootMotionTool : MonoBehaviour
{
    [SerializeField]
    private Transform m_worldRoot;

    [SerializeField]
    private bool m_positionEnabled = true;

    [SerializeField]
    private bool m_rotationEnabled = true;


    private Vector3 m_previousPosition;
    private Quaternion m_previousRotation;


    public bool PositionEnabled
    {
        get
        {
            return m_positionEnabled;
        }
        set
        {
            m_positionEnabled = value;
        }
    }


    public bool RotationEnabled
    {
        get
        {
            return m_rotationEnabled;
        }
        set
        {
            m_rotationEnabled = value;
        }
    }


    /// <summary>
    /// Sets the baseline so that the first LateUpdate applies only motion made after Start.
    /// </summary>
    private void Start()
    {
        m_previousPosition = m_worldRoot.localPosition;
        m_previousRotation = m_worldRoot.localRotation;
    }


    private void LateUpdate()
    {
        if (m_positionEnabled)
        {
            Vector3 currentDelta = (m_worldRoot.localPosition - m_previousPosition);
            transform.position += currentDelta;
        }
        // Updated even while position is disabled, so re-enabling it doesn't apply the motion
        // accumulated in the meantime.
        m_previousPosition = m_worldRoot.localPosition;

        if (m_rotationEnabled)
        {
            Quaternion currentDelta = (m_worldRoot.localRotation * Quaternion.Inverse(m_previousRotation));
            transform.localRotation *= currentDelta;
        }
        m_previousRotation = m_worldRoot.localRotation;
    }
}
