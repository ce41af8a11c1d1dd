/*
 * Sets one named trigger on the Animator of the same object, once at Start.
 */
using Fentera;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimatorTrigger : MonoBehaviour
{
    [SerializeField]
    private string m_trigger;

    private void Start()
    {
        Animator animator = GetComponent<Animator>();
        animator.SetTrigger(m_trigger);
    }
}
