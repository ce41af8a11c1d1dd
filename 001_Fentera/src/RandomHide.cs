/*
 * Hides its GameObject at Start with probability m_chance, e.g. 0.25 about once in four.
 */
using System;
using UnityEngine;

public class RandomHide : MonoBehaviour
{
    [SerializeField]
    private float m_chance;


    private void Start()
    {
        if (UnityEngine.Random.Range(0.0f, 1.0f) <= m_chance)
        {
            gameObject.SetActive(false);
        }
    }
}
