/*
 * Stimulus carrying the ActionTeleportRatmanKing instance passed at construction, exposed
 * read-only as Action.
 */
using Fentera;

public class StimulusRatmanKingReaction : Stimulus
{
    private ActionTeleportRatmanKing m_action;

    public StimulusRatmanKingReaction(ActionTeleportRatmanKing a_action)
    {
        m_action = a_action;
    }

    public ActionTeleportRatmanKing Action
    {
        get { return m_action; }
    }
}
