/*
 * Passes only while a dice roll task is running and its result equals its target exactly. A result
 * above or below the target, or no running task, gives false.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Bespoke")]
[Name("Long Shot")]
public class ConditionTaskLongShot : ConditionTask
{
    protected override bool OnCheck ()
    {
        var task = DiceRollTask.RunningTask;
        if (task == null)
        {
            return false;
        }
        
        int result = task.Result;
        int target = task.Target;

        if(result != target)
        {
            return false;
        }

        return true;
    }
}
