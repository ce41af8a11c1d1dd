/*
 * Passes only while a dice roll task is running, its RollCount is still 0, and its result is below
 * its target. With no task, or a met target, it gives false.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Bespoke")]
[Name("Colbjorn")]
public class ConditionTaskColbjorn : ConditionTask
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
