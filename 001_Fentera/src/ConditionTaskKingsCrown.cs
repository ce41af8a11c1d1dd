/*
 * Condition on a stat modification agent. It passes only when the modification comes from a Pain
 * card, the player has a Platinum card equipped or as a blessing, and the change is a drop of more
 * than one unit. The stat component on the modification's GameObject (health, max health, food or
 * gold) picks which typed Check overload compares Diff.
 */
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Bespoke")]
[Name("King's Crown")]
public class ConditionTaskKingsCrown : ConditionTask
{
    protected override bool OnCheck ()
    {
        var stat = agent.Component as StatModification;
        if(stat == null)
        {
            return false;
        }

        var card = stat.Source as Card;
        if(card == null)
        {
            return false;
        }

        if(card.CardType != CardType.Pain)
        {
            return false;
        }

        var equipped = Player.Instance.InventoryData.EquippedCards;
        var blessings = Player.Instance.ModifiersData.Blessings.Select(d => d.Card);
        if(!equipped.Any(c => c.Rarity == CardRarity.Platinum) &&
            !blessings.Any(c => c.Rarity == CardRarity.Platinum))
        {
            return false;
        }
        
        // Components are tried in order, and the first one found decides the cast and the overload
        // used.
        var playerHealth = stat.GetComponent<PlayerHealthStat>();
        if(playerHealth != null)
        {
            // A health modification is expected to be a StatModification of float; any other type
            // casts to null here.
            return Check(stat as StatModification<float>);
        }
        
        var playerMaxHealth = stat.GetComponent<PlayerMaxHealthStat>();
        if(playerMaxHealth != null)
        {
            return Check(stat as StatModification<ModifiableFloat>);
        }
        
        var playerFood = stat.GetComponent<PlayerFoodStat>();
        if (playerFood != null)
        {
            return Check(stat as StatModification<int>);
        }

        var playerGold = stat.GetComponent<PlayerGoldStat>();
        if (playerGold != null)
        {
            return Check(stat as StatModification<int>);
        }

        // Any stat other than the four handled above throws, so the agent must carry one of those
        // components.
        throw new System.NotSupportedException();
    }

    //---

    private bool Check(StatModification<float> a_statModification)
    {
        // The comparison is strict: a diff of -1 fails and -1.5 passes.
        return a_statModification.Diff < -1.0f;
    }

    private bool Check(StatModification<int> a_statModification)
    {
        // For whole-number stats, -1 fails and -2 passes.
        return a_statModification.Diff < -1;
    }

    private bool Check(StatModification<ModifiableFloat> a_statModification)
    {
        return a_statModification.Diff.Value < -1.0f;
    }
}
