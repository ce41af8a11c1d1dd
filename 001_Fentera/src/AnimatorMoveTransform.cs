/*
 * Applies this animator's root motion to another Transform. Each OnAnimatorMove adds the delta
 * position, rotated by this object's local rotation, and composes the delta rotation onto the
 * target.
 */
using Fentera;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimatorMoveTransform : MonoBehaviour
{
    [SerializeField]
    private Transform m_transform;

    private Animator m_animator;

    private void Start()
    {
        m_animator = GetComponent<Animator>();
    }

    private void OnAnimatorMove()
    {
        m_transform.position += transform.localRotation * m_animator.deltaPosition;
        m_transform.rotation *= m_animator.deltaRotation;
    }
}
