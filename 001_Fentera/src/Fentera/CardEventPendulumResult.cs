/*
 * Card event tagged with IMinigameEvent that adds no members of its own.
 */
namespace Fentera
{
    public class CardEventPendulumResult : CardEvent, IMinigameEvent
    {
    }
}
