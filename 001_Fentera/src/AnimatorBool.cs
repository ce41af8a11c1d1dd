/*
 * On Start, copies each serialized name/value pair into the bool parameters of the Animator on the
 * same object, once. That Animator must exist.
 */
using Fentera;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimatorBool : MonoBehaviour
{
    [SerializeField]
    private StringBool[] m_variables;

    private void Start()
    {
        Animator animator = GetComponent<Animator>();
        foreach (StringBool stringBool in m_variables)
        {
            animator.SetBool(stringBool.variable, stringBool.value);
        }
    }

    [Serializable]
    public class StringBool
    {
        public string variable;
        public bool value;
    }
}
