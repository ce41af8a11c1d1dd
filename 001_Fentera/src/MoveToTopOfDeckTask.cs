/*
 * Moves the listed cards to the end of the card list in their own containers, which PeekTask
 * treats as the top. Cards are grouped by container in first-seen order. Each group is re-inserted
 * in reverse, and each container is then repositioned instantly.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;

[Category("Card")]
[Name("Move to Top of Deck")]
public class MoveToTopOfDeckTask : ActionTask
{
    [SerializeField, HideInInspector]
    public BBParameter<List<CardLink>> m_cards = new BBParameter<List<CardLink>>();


    protected override void OnExecute()
    {
        // Container-to-cards pairs in a list rather than a dictionary, so containers are processed
        // in the order their first card appeared.
        List<KeyValuePair<CardContainer, List<Card>>> containerData = new List<KeyValuePair<CardContainer, List<Card>>>();

        if (m_cards.value != null)
        {
            for (int i = 0; i < m_cards.value.Count; ++i)
            {
                // Cards whose link does not resolve are skipped silently.
                Card card = m_cards.value[i].Resolve();

                if (card != null)
                {
                    List<Card> cards = null;

                    for (int j = 0; j < containerData.Count; ++j)
                    {
                        KeyValuePair<CardContainer, List<Card>> data = containerData[j];

                        if (data.Key == card.Container)
                        {
                            cards = data.Value;
                            break;
                        }
                    }

                    if (cards == null)
                    {
                        cards = new List<Card>() { card };
                        containerData.Add(new KeyValuePair<CardContainer, List<Card>>(card.Container, cards));
                    }
                    else
                        cards.Add(card);
                }
            }
        }

        foreach (var data in containerData)
        {
            CardContainer container = data.Key;
            List<Card> cards = data.Value;

            // Walks each group in reverse so the first listed card is appended last and ends up on
            // top. For example, A then B gives B appended, then A, with A at the highest index.
            for (int i = cards.Count - 1; i >= 0; --i)
            {
                Card card = cards[i];
                container.ReleaseCard(card);
                container.AcquireCard(card, container.Cards.Count);
            }

            // A duration of 0 snaps the cards to their new places.
            container.RepositionCards(0f);
        }

        EndAction();
    }
}
