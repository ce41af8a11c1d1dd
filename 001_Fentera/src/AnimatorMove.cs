/*
 * Passes root motion to a listener instead of applying it. Unity calls OnAnimatorMove each frame,
 * and OnMove receives the delta position, rotated by this object's local rotation, plus the delta
 * rotation.
 */
using Fentera;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimatorMove : MonoBehaviour
{
    public delegate void MoveDelegate(Vector3 a_deltaPosition, Quaternion a_deltaRotation);

    public bool m_debugAnimation;

    private Animator m_animator;
    private MoveDelegate m_onMove;
    public MoveDelegate OnMove { get { return m_onMove; } set { m_onMove = value; } }

    private void Start()
    {
        m_animator = GetComponent<Animator>();
    }

    private void OnAnimatorMove()
    {
        if (m_onMove != null)
        {
            m_onMove(transform.localRotation * m_animator.deltaPosition, m_animator.deltaRotation);
        }
    }
}
