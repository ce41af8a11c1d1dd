/*
 * Condition on a card agent: passes only when the agent is a Curse card and the player has at
 * least one equipped or reserve equipment card whose data is not marked Default.
 */
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Bespoke")]
[Name("Gremlins")]
public class ConditionTaskGremlins : ConditionTask
{
    protected override bool OnCheck ()
    {
        var card = agent.Component as Card;
        if(card == null)
        {
            return false;
        }

        if(card.CardType != CardType.Curse)
        {
            return false;
        }

        var data = Player.Instance.InventoryData;
        
        // Either collection is enough, and an empty collection counts as having no such card.
        if(!Check(data.EquippedCards) && !Check(data.Reserve))
        {
            return false;
        }

        return true;
    }

    //---

    private bool Check (System.Collections.Generic.IEnumerable<EquipmentCard> a_cards)
    {
        return a_cards.Any(c => { return !c.CardData.Default; });
    }
}
