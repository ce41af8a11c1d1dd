/*
 * Shows the player's gold as an integer stat card whose effect names are built from a base name
 * plus optional suffixes, tagged with the gold floating-text category.
 */
using UnityEngine;

public class GoldStatCard : IntStatCard
{
    public override IStat<int> Stat
    {
        get { return Player.Instance.Gold; }
    }


    protected override string GetGainEffect(int a_diff)
    {
        string stringGain = "gold_gain";
        
        if( CombatEncounter.Instance != null )
        {
            stringGain += "_combat";
        }

        // Suffixes stack in order, e.g. a gain of 3 during combat gives "gold_gain_combat_small",
        // while a gain of 10 outside combat gives "gold_gain".
        if(a_diff < 5)
        {
            stringGain += "_small";
        }

        return stringGain;
    }

    protected override string GetLoseEffect(int a_diff)
    {
        string stringLose = "gold_lose";

        if (CombatEncounter.Instance != null)
        {
            stringLose += "_combat";
        }

        if(a_diff < 5)
        {
            stringLose += "_small";
        }
        return stringLose;
    }

    protected override Change GetChange(int a_diff)
    {
        var change = base.GetChange(a_diff);

        if (change != null)
        {
            change.Category = FloatingText.Category.GoldStat;
        }

        return change;
    }
}
