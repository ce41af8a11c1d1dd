/*
 * Passes when the current combat is not a trap level and fewer than four player-team monster cards
 * are among the encounter's combat spawner cards.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Bespoke")]
[Name("Estrella's Allegiance")]
public class ConditionTaskEstrellasAllegiance : ConditionTask
{
    /// <summary>
    /// True when a combat task is running and any of its objectives is a
    /// CombatObjectiveExitTrigger. False when no combat task is running.
    /// </summary>
    bool IsTrapLevel
    {
        get
        {
            var task = CombatTask.RunningTask;
            if (task == null)
            {
                return false;
            }

            var objectives = task.Objectives;
            for (int i = 0; i < objectives.Count; i++)
            {
                var exitObjective = objectives[i] as CombatObjectiveExitTrigger;
                if (exitObjective != null)
                {
                    return true;
                }
            }

            return false;
        }
    }

    protected override bool OnCheck ()
    {
        if(IsTrapLevel)
        {
            return false;
        }

        int playerCount = 0;
        // Non-monster cards and monsters on other teams are skipped, so only player-team monsters
        // are counted.
        foreach (var card in Encounter.CombatSpawnerCards)
        {
            MonsterCard monster = card as MonsterCard;
            if(monster == null)
            {
                continue;
            }

            if(monster.Team != TeamType.Player)
            {
                continue;
            }

            playerCount++;
        }

        // Three player-team monsters still pass; four or more fail.
        if(playerCount >= 4)
        {
            return false;
        }

        return true;
    }
}
