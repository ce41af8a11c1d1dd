/*
 * Passes only when neither the player's equipped cards nor the cards behind their blessings
 * include a Platinum card. With both collections empty it passes.
 */
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Bespoke")]
[Name("Humble Spirit")]
public class ConditionTaskHumbleSpirit : ConditionTask
{
    protected override bool OnCheck ()
    {

        var equipped = Player.Instance.InventoryData.EquippedCards;
        var blessings = Player.Instance.ModifiersData.Blessings.Select(d => d.Card);

        if (equipped.Any(c => c.Rarity == CardRarity.Platinum) ||
            blessings.Any(c => c.Rarity == CardRarity.Platinum))
        {
            return false;
        }

        return true;
    }
}
