/*
 * Completes the encounter with success once every enemy spawner reports complete. OnInit
 * subscribes to each spawner and checks at once, and OnFinished unsubscribes. Each completion
 * event re-checks all spawners and passes on the final object from the spawner that finished last.
 */
using ParadoxNotion.Design;
using System;
using UnityEngine;

/// <summary>
/// Succeeds once every enemy spawner of the fight is complete: all the enemies are beaten.
/// </summary>
[Name("Kill All")]
[Serializable]
public class CombatObjectiveKillAll : CombatObjective
{
    public override string Summary
    {
        get { return "Kill all enemies"; }
    }

    protected override void OnInit(Action a_callback)
    {
        foreach (AISpawner spawner in m_combatEncounter.EnemySpawners)
        {
            if (spawner != null)
            {
                spawner.OnAISpawnerCompleted += OnSpawnerCompleted;
            }
        }

        if (a_callback != null)
        {
            // The callback runs before the first check, so a fight that is already won completes
            // only after the callback has run.
            a_callback();
        }

        // Spawners that are done already do not wait for an event
        CheckComplete(null);
    }

    protected override void OnFinished()
    {
        foreach (AISpawner spawner in m_combatEncounter.EnemySpawners)
        {
            if (spawner != null)
            {
                spawner.OnAISpawnerCompleted -= OnSpawnerCompleted;
            }
        }
    }

    private void OnSpawnerCompleted(AISpawner a_aiSpawner, GameObject a_finalObject, ICombatEffectContainer a_finalEffectContainer)
    {
        CheckComplete(a_finalObject);
    }

    private void CheckComplete(GameObject a_finalObject)
    {
        // With no encounter or no spawners this never completes; null entries in the list count as
        // complete.
        if (m_combatEncounter == null || m_combatEncounter.EnemySpawners.Count == 0)
        {
            return;
        }

        foreach (AISpawner spawner in m_combatEncounter.EnemySpawners)
        {
            if (spawner != null && !spawner.IsComplete)
            {
                return;
            }
        }

        // a_finalObject is null when completion is found by the check in OnInit.
        CombatEncounter.CompleteContext context = new CombatEncounter.CompleteContext() { Success = true, FinalObject = a_finalObject };
        Complete(context);
    }
}
