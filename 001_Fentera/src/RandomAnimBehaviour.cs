/*
 * Writes a chosen index into an Animator float parameter each time the attached state is entered.
 * Random picks by weight every time. RandomExhaustive picks by weight without repeats until every
 * index has been used once, then refills. RoundRobin cycles through the indices in order. The
 * weight lists are built lazily on the first entry from the serialized m_weights.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomAnimBehaviour : StateMachineBehaviour
{
    public enum Mode
    {
        Random,
        RandomExhaustive,
        RoundRobin
    }

    [SerializeField]
    private Mode m_mode;

    [SerializeField]
    private string m_variableName;

    /// <summary>
    /// One entry per selectable index; the value written to the animator is the array position.
    /// </summary>
    [SerializeField]
    private float[] m_weights;

    private List<Weight> m_allWeights;
    private List<Weight> m_availableWeights;
    private bool m_hasInit;
    private int m_roundRobinIndex;


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        LazyInit();

        switch (m_mode)
        {
            case Mode.Random:
                ChooseRandom(animator);
                break;

            case Mode.RandomExhaustive:
                ChooseRandomExhaustive(animator);
                break;

            case Mode.RoundRobin:
                ChooseRoundRobin(animator);
                break;
        }
    }


    /// <summary>
    /// Runs once, so later edits to m_weights don't reach the two lists, while Random and
    /// RoundRobin keep reading the array directly.
    /// </summary>
    private void LazyInit()
    {
        if (m_hasInit)
        {
            return;
        }
        m_hasInit = true;

        m_allWeights = new List<Weight>();
        m_availableWeights = new List<Weight>();

        for (int i = 0; i < m_weights.Length; ++i)
        {
            m_allWeights.Add(new Weight(i, m_weights[i]));
        }

        m_availableWeights.AddRange(m_allWeights);
    }


    private void ChooseRandom(Animator animator)
    {
        float totalWeight = 0.0f;        
        for (int i = 0; i < m_weights.Length; ++i)
        {
            totalWeight += m_weights[i];
        }

        float randomValue = UnityEngine.Random.Range(0.0f, totalWeight);

        int selection = 0;
        // Walks the cumulative weights. With weights {1, 3} and a roll of 2.5, the first step
        // subtracts 1, leaving 1.5, which is not above 3, so index 1 is chosen. A roll exactly on
        // a boundary picks the earlier index.
        for (; selection < m_weights.Length && randomValue > m_weights[selection]; randomValue -= m_weights[selection], ++selection) ;

        SetSelection(selection, animator);
    }


    /// <summary>
    /// The chosen entry is removed, so weights {1, 3} give both indices across two entries before
    /// the pool refills.
    /// </summary>
    private void ChooseRandomExhaustive(Animator animator)
    {
        if (m_availableWeights.Count == 0)
        {
            m_availableWeights.AddRange(m_allWeights);
        }

        float totalWeight = 0.0f;
        for(int i = 0; i < m_availableWeights.Count; ++i)
        {
            totalWeight += m_availableWeights[i].weight;
        }

        float randomValue = UnityEngine.Random.Range(0.0f, totalWeight);

        int selection = 0;
        for (; selection < m_availableWeights.Count && randomValue > m_availableWeights[selection].weight; randomValue -= m_availableWeights[selection].weight, ++selection) ;

        SetSelection(m_availableWeights[selection].index, animator);

        m_availableWeights.RemoveAt(selection);
    }


    private void ChooseRoundRobin(Animator animator)
    {
        SetSelection(m_roundRobinIndex, animator);
        
        // Wraps back to 0 after the last index; with three weights the sequence is 0, 1, 2, 0.
        m_roundRobinIndex = (m_roundRobinIndex + 1) % m_weights.Length;
    }


    private void SetSelection(int selection, Animator animator)
    {
        animator.SetFloat(m_variableName, selection);
    }


    private class Weight
    {
        public Weight(int index, float weight)
        {
            this.index = index;
            this.weight = weight;
        }

        public int index;
        public float weight;
    }
}
