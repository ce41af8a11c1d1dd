using System.Collections.Generic;
using NodeCanvas.Framework;

/// <summary>
/// Base of conditions that check a card; the agent is a link to the card.
/// </summary>
public abstract class ConditionTaskCard : ConditionTask<CardLink>, ICardHolder
{
    protected ConditionTaskCard() { }

    public Card Card
    {
        get
        {
            CardLink link = agentObject;
            if (link != null)
            {
                return link.Resolve();
            }

            return null;
        }
    }

    #region ICardHolder

    /// <summary>
    /// Reports the card only when the agent is set directly on the task rather than taken from a
    /// blackboard, because a blackboard value is known only at run time.
    /// </summary>
    public IEnumerable<Card> GetCards()
    {
        if (agentIsOverride && overrideAgent.useBlackboard == false)
        {
            if (agent.IsNull == false)
            {
                Card card = Card;
                if (card != null)
                {
                    yield return card;
                }
            }
        }
    }

    #endregion //ICardHolder
}
