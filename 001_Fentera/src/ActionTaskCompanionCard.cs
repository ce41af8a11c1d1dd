/*
 * Base for action tasks on a CardLink agent, exposing the resolved card as a CompanionCard; null
 * if unlinked or another card type.
 */
using NodeCanvas.Framework;
using NodeCanvas.BehaviourTrees;

public abstract class ActionTaskCompanionCard : ActionTask<CardLink>
{
    protected ActionTaskCompanionCard() { }

    public CompanionCard Card
    {
        get
        {
            CardLink link = agentObject;
            if (link != null)
            {
                return link.Resolve() as CompanionCard;
            }

            return null;
        }
    }
}
