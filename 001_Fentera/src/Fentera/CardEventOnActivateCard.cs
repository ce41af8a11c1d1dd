/*
 * Card event that hides failed triggers and otherwise behaves like CardEvent.
 */
namespace Fentera
{
    public class CardEventOnActivateCard : CardEvent {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
