/*
 * A CardEvent subtype that adds no members; only its type tells it apart.
 */
namespace Fentera
{
    public class CardGroupEventOnModifyHealthFromStarving : CardEvent
    {
    }
}
