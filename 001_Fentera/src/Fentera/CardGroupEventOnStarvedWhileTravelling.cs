namespace Fentera
{
    /// <summary>
    /// Fires when a step of travel ran out of food and the player starved; it has no agent.
    /// </summary>
    public class CardGroupEventOnStarvedWhileTravelling : CardEvent
    {
    }
}
