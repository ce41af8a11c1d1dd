/*
 * Listener type bound to CardEvent through the generic EventListener base, with no members.
 */
namespace Fentera
{
    public class CardEventListener : EventListener<CardEvent>
    {
    }
}
