/*
 * Passes only when the player has used an ability at least once, as counted by CombatStats, and
 * the deck manager's inventory container holds at least one Blessing card.
 */
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Bespoke")]
[Name("Arcane Affliction")]
public class ConditionTaskArcaneAffliction : ConditionTask
{
    protected override bool OnCheck ()
    {
        if(CombatStats.Instance.PlayerAbilityUse == 0)
        {
            return false;
        }

        if(!Check(DeckManager.Instance.InventoryContainer))
        {
            return false;
        }

        return true;
    }

    //---

    private bool Check (CardContainer a_container)
    {
        return a_container.Cards.Any(c => c.CardType == CardType.Blessing);
    }
}
