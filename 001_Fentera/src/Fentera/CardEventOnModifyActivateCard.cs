/*
 * Card event type with no members beyond those inherited from CardEvent.
 */
namespace Fentera
{
    public class CardEventOnModifyActivateCard : CardEvent
    {
    }
}
