/*
 * Once at Start, looks up the named layer and sets its weight clamped to 0..1, so 1.5 becomes 1.
 * An unknown name yields -1 and is skipped.
 */
using Fentera;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimatorLayerWeight : MonoBehaviour
{
    [SerializeField]
    private string m_layerName;
    [SerializeField]
    private float m_weight;

    private void Start()
    {
        Animator animator = GetComponent<Animator>();
        int index = animator.GetLayerIndex(m_layerName);

        if (index >= 0 && index <= animator.layerCount - 1)
        {
            animator.SetLayerWeight(index, Mathf.Clamp01(m_weight));
        }
    }
}
