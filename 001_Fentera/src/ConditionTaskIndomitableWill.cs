/*
 * Condition on a FloatAgent: passes when the player's health plus the agent's value stays below 1.
 * For example, 0.5 plus 0.4 passes, and 0.6 plus 0.4 fails.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Bespoke")]
[Name("Indomitable Will")]
public class ConditionTaskIndomitableWill : ConditionTask
{
    protected override bool OnCheck ()
    {
        FloatAgent floatAgent = agent.Component as FloatAgent;
        if(floatAgent == null)
        {
            return false;
        }

        float health = Player.Instance.Health.Get();
        if ((health + floatAgent.Get()) >= 1.0f)
        {
            return false;
        }

        return true;
    }
}
