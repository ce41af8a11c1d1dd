/*
 * At Start, sets each float parameter on the Animator of the same object to Random.Range(value,
 * valueRand), so valueRand is the upper bound. For example, 0 and 1 give any value from 0 to 1.
 */
using Fentera;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimatorFloatRandom : MonoBehaviour
{
    [SerializeField]
    private StringFloat[] m_variables;

    private void Start()
    {
        Animator animator = GetComponent<Animator>();
        foreach (StringFloat stringFloat in m_variables)
        {
            animator.SetFloat(stringFloat.variable, UnityEngine.Random.Range(stringFloat.value, stringFloat.valueRand));
        }
    }

    [Serializable]
    public class StringFloat
    {
        public string variable;
        public float value;
        public float valueRand;
    }
}
