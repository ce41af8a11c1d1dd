/*
 * Writes each configured float parameter into the Animator on the same object once at Start,
 * giving fixed initial values.
 */
using Fentera;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimatorFloat : MonoBehaviour
{
    [SerializeField]
    private StringFloat[] m_variables;

    private void Start()
    {
        Animator animator = GetComponent<Animator>();
        foreach (StringFloat stringFloat in m_variables)
        {
            animator.SetFloat(stringFloat.variable, stringFloat.value);
        }
    }

    [Serializable]
    public class StringFloat
    {
        public string variable;
        public float value;
    }
}
