/*
 * Action task that gathers cards from a blackboard list of links plus freshly created chance cards
 * per descriptor, and hands them to the currently running chance card task, ending when that task
 * calls back.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentera;
using ParadoxNotion.Design;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using System;

[System.Serializable]
[Name("Add Chance Cards")]
[Category("Chance Cards")]
public class AddChanceCardTask : ActionTask, ICardHolder, IKeywordOwner
{
    [SerializeField][HideInInspector] public BBParameter<List<CardLink>> m_bbCards = new BBParameter<List<CardLink>>();
    [SerializeField][HideInInspector][IncludeParseVariables] public List<ChanceCardTask.ChanceTypeDescriptor> m_chanceTypeDescriptors = new List<ChanceCardTask.ChanceTypeDescriptor>();

    protected override string info
    {
        get { return "Add cards to the running chance card task"; }
    }

    protected override void OnExecute()
    {
        List<Card> cards = new List<Card>();

        if (m_bbCards.value != null)
        {
            cards.AddRange(m_bbCards.value.Resolve());
        }

        // Each descriptor adds Count new cards of its chance type; e.g. counts 2 and 1 give three
        // created cards after the linked ones.
        foreach (ChanceCardTask.ChanceTypeDescriptor descriptor in m_chanceTypeDescriptors)
        {
            for (int i = 0; i < descriptor.Count; i++)
            {
                cards.Add(ChanceCardTask.CreateChanceCard(descriptor.ChanceType));
            }
        }

        ChanceCardTask task = ChanceCardTask.RunningTask;
        // EndAction is passed as the completion callback, so this task stays running until the
        // chance card task has taken the cards.
        task.AddCards(cards, EndAction, false);
    }

    /// <summary>
    /// Reports only cards from a list set directly on the task, skipping unresolved links;
    /// blackboard-bound lists yield nothing.
    /// </summary>
    public IEnumerable<Card> GetCards()
    {
        if ((m_bbCards.useBlackboard == false) && m_bbCards.value != null)
        {
            for (int i = 0; i < m_bbCards.value.Count; i++)
            {
                Card c = m_bbCards.value[i].Resolve();
                if (c != null)
                {
                    yield return c;
                }
            }
        }
    }

    public IEnumerable<Keyword> Keywords
    {
        get
        {
            yield return Keyword.Chance;
        }
    }
}
