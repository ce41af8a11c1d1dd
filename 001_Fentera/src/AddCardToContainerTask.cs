/*
 * Action task that moves its agent card into either a container picked in the editor or the
 * default container for the card's type. It ends when the move's callback fires. Discard
 * containers go through the discard path and all others are dealt to.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion.Design;

[Name("Add Card To Container")]
[Category("Card")]
public class AddCardToContainerTask : SendCardTask
{
    [SerializeField][HideInInspector] public BBParameter<CardContainer> m_container = new BBParameter<CardContainer>();
    [SerializeField][HideInInspector] public BBParameter<bool> m_useDefault = new BBParameter<bool>();

    /// <summary>
    /// Editor label; falls back to "Card" and a bold question mark when nothing is set.
    /// </summary>
    protected override string info
    {
        get
        {
            string cardInfo = "Card";
            if (OverrideAgent != null)
            {
                cardInfo = OverrideAgent.ToString();
            }

            string containerInfo = "<b>?</b>";
            if (m_useDefault != null && m_useDefault.value)
            {
                containerInfo = "Default Container";
            }
            else if (m_container != null)
            {
                containerInfo = m_container.ToString();
            }

            return string.Format("Add {0} to {1}", cardInfo, containerInfo);
        }
    }

    /// <summary>
    /// With m_useDefault set, the container comes from DeckManager by the card's type, so the agent
    /// card must resolve.
    /// </summary>
    protected override CardContainer TargetContainer
    {
        get
        {
            if (m_useDefault.value)
            {
                return DeckManager.Instance.GetDefaultContainer(Card.CardType);
            }

            return m_container;
        }
    }

    /// <summary>
    /// The action ends only from the deal or discard callback, so it stays running until the card
    /// has arrived.
    /// </summary>
    protected override void SendCard(Card a_card)
    {
        if (!DeckManager.Instance.IsDiscardContainer(TargetContainer))
        {
            Card.Deal(Card, TargetContainer, (Card c, CardContainer cc) => { EndAction(); });
        }
        else
        {
            Card.Discard(Card, TargetContainer, (Card c, CardContainer cc) => { EndAction(); });
        }
    }
}
