using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows what an activated token changes in the player's card sets: for each of the token's
/// rewards, its text and the cards it adds, removes or unpins, one reward after another.
/// </summary>
public class CardSetModifierContainer : MonoBehaviour
{
    [SerializeField] private CardContainer m_container;
    [SerializeField] private Transition m_transition;
    [SerializeField] private UILabel m_label;
    [SerializeField] private float m_displayTime = 2.0f;
    [SerializeField] private float m_dealDuration = 0.3f;

    /// <summary>
    /// Runs until every reward has been shown and its cards have left again.
    /// </summary>
    public IEnumerator DisplayRewards(List<Token.Data> a_data)
    {
        if (a_data == null || a_data.Count == 0)
        {
            yield break;
        }

        if (m_transition != null)
        {
            m_transition.SetAutoShow();
        }

        for (int i = 0; i < a_data.Count; i++)
        {
            Token.Data data = a_data[i];
            if (m_label != null)
            {
                m_label.text = (data.Text != null) ? data.Text.GetValue(data.Library) : string.Empty;
            }

            List<Card> shown = new List<Card>();
            if (m_container != null && data.Rewards != null)
            {
                foreach (Card prefab in data.Rewards.GetCards())
                {
                    if (prefab == null)
                    {
                        continue;
                    }
                    Card card = Card.Create(prefab, m_container, false);
                    Card.Deal(card, m_container, m_dealDuration);
                    shown.Add(card);
                }

                yield return StartCoroutine(m_container.WaitForCardTransitions());
            }

            yield return new WaitForSeconds(m_displayTime);

            for (int j = 0; j < shown.Count; j++)
            {
                Card card = shown[j];
                if (card == null)
                {
                    continue;
                }
                if (card.Container != null)
                {
                    card.Container.RemoveCard(card);
                }
                Destroy(card.gameObject);
            }
        }

        if (m_label != null)
        {
            m_label.text = string.Empty;
        }

        if (m_transition != null)
        {
            m_transition.SetAutoHide();
        }
    }
}
