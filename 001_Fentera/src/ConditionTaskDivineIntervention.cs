/*
 * True only for a running dice roll task that has not yet counted a roll (RollCount 0) and whose
 * result falls short of its target. Otherwise it gives false.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Bespoke")]
[Name("Divine Intervention")]
public class ConditionTaskDivineIntervention : ConditionTask
{
    protected override bool OnCheck ()
    {
        var task = DiceRollTask.RunningTask;
        if (task == null)
        {
            return false;
        }

        if (task.RollCount > 0)
        {
            return false;
        }

        int result = task.Result;
        int target = task.Target;

        if (result >= target)
        {
            return false;
        }

        return true;
    }
}
