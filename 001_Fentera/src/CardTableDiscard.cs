using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clears the card table at the end of a run: every listed container discards its cards, and
/// the callback runs once all of them have landed.
/// </summary>
public class CardTableDiscard : MonoBehaviour
{
    [SerializeField] private List<CardContainer> m_containers = new List<CardContainer>();
    [SerializeField] private float m_delayBetweenContainers = 0.1f;

    public void Execute(Action a_callback)
    {
        StartCoroutine(DiscardAll(a_callback));
    }

    private IEnumerator DiscardAll(Action a_callback)
    {
        List<CardBatchDeal> batches = new List<CardBatchDeal>();
        for (int i = 0; i < m_containers.Count; i++)
        {
            CardContainer container = m_containers[i];
            if (container == null || container.Cards.Count == 0)
            {
                continue;
            }

            CardBatchDeal batch = container.DiscardAll(null);
            if (batch != null)
            {
                batches.Add(batch);
            }

            if (m_delayBetweenContainers > 0f)
            {
                yield return new WaitForSeconds(m_delayBetweenContainers);
            }
        }

        for (int i = 0; i < batches.Count; i++)
        {
            while (!batches[i].Done)
            {
                yield return null;
            }
        }

        if (a_callback != null)
        {
            a_callback();
        }
    }
}
