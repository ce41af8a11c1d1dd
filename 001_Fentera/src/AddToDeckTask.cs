/*
 * Action task that shows up to m_num cards one at a time. Each is created off screen from a prefab
 * link and zoomed. When the player confirms the zoom, the card is discarded or dealt to its type's
 * default container, and only then is the next one made. The chain ends the action when no further
 * prefab is available.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion.Design;

[Name("Add to Deck")]
[Category("Card")]
public class AddToDeckTask : NodeCanvas.Framework.ActionTask, ICardHolder
{
    [SerializeField][HideInInspector] public CardLink[] m_cardPrefabs = null;
    [SerializeField][HideInInspector] public bool m_discard;
    [SerializeField][HideInInspector] public bool m_random;
    [SerializeField][HideInInspector] public int m_num = 1;

    /// <summary>
    /// The same list is used to skip repeats in random mode and as the running index in fixed mode;
    /// it is cleared at the start of each run.
    /// </summary>
    private List<Card> m_usedCards = new List<Card>();

    protected override void OnExecute()
    {
        base.OnExecute();

        m_usedCards.Clear();
        CreateNextCard();
    }

    private void CreateNextCard()
    {
        Card nextPrefab = null;

        // Once m_num prefabs have been used, nextPrefab stays null and the action ends.
        if (m_usedCards.Count < m_num)
        {
            if (m_random)
            {
                // Random mode picks among prefabs not yet used, compared by reference, so no
                // prefab repeats in a run; if all are used the chain ends early.
                List<Card> cards = m_cardPrefabs.Resolve().Where(c => !m_usedCards.ContainsRef(c)).ToList();
                if (cards.Any())
                {
                    int randomIndex = Random.Range(0, cards.Count);
                    nextPrefab = cards[randomIndex];
                }
            }
            else
            {
                // Fixed mode takes prefabs in array order, using the used count as the index; e.g.
                // the third card comes from index 2.
                nextPrefab = m_cardPrefabs[m_usedCards.Count].Resolve();
            }
        }

        if (nextPrefab != null)
        {
            m_usedCards.Add(nextPrefab);

            DeckManager deckManager = DeckManager.Instance;
            Card c = Card.Create(nextPrefab, deckManager.OffscreenContainer, true);

            var zoomData = new CardZoom.ZoomData()
            {
                Card = c,
                ConfirmAction = OnUnzoom
            };

            UI3D.Instance.CardZoom.Zoom(zoomData);
        }
        else
        {
            EndAction();
        }
    }

    private void OnUnzoom(Card a_card)
    {
        if (m_discard)
        {
            Card.Discard(a_card);
        }
        else
        {
            CardContainer container = DeckManager.Instance.GetDefaultContainer(a_card.CardType);
            Card.Deal(a_card, container);
        }

        // Continuing from the unzoom callback keeps the cards sequential: the next card is not
        // created until this one is confirmed.
        CreateNextCard();
    }

    #region ICardHolder

    public IEnumerable<Card> GetCards()
    {
        if (m_cardPrefabs != null)
        {
            for (int i = 0; i < m_cardPrefabs.Length; i++)
            {
                Card card = m_cardPrefabs[i].Resolve();
                if(card != null)
                {
                    yield return card;
                }
            }
        }
    }

    #endregion //ICardHolder

}
