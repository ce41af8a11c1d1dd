/*
 * Passes when a dice roll task is running and any active die of its roller shows 2 or 5 on its
 * upward face. The first match ends the scan.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Bespoke")]
[Name("Gambler's Hood")]
public class ConditionTaskGamblersHood : ConditionTask
{
    protected override bool OnCheck ()
    {
        var task = DiceRollTask.RunningTask;
        if (task == null)
        {
            return false;
        }

        foreach (var die in task.Roller.ActiveDice)
        {
            int value = die.GetSideValue(Vector3.up);
            if (value == 2 || value == 5)
            {
                return true;
            }
        }

        return false;
    }
}
