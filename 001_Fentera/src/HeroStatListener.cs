/*
 * Turns gameplay events into persistent hero statistics. Each handler filters its event, such as
 * an enemy being destroyed, a chance, pendulum or wheel outcome counting as a success, or a die
 * landing on six, and then bumps one named counter. Counters live in the profile collection's
 * global key data, and each new value is also pushed to the current platform. A loaded profile
 * collection must be available whenever a handler fires.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroStatListener : MonoBehaviour, IGlobalSingleton
{
    /// <summary>
    /// Instance control
    /// </summary>
    public static HeroStatListener Instance { get; private set; }

    /// <summary>
    /// True if the manager has an instance
    /// </summary>
    public bool HasInstance { get { return Instance != null; } }

    private static void IncrementStatistic(string key)
    {
        var keyData = ProfileManager.Instance.ProfileCollection.GlobalKeyData;
        // A counter that was never stored starts from 0, so its first increment writes 1; the
        // platform receives the new value before it is saved locally.
        int value = keyData.GetInt(key, defaultValue: 0) + 1;
        Fentera.Platform.PlatformLocator.GetCurrentPlatform().SetStatisticInt(key, value);
        keyData.SetInt(key, value);
    }

    #region Event Handlers
    private void OnDestroyableDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        Targetable targetable = a_destroyable.GetComponent<Targetable>();
        // Only destroyed objects that are targetable and on the enemy team count as kills.
        if(targetable != null && targetable.Team == TeamType.Enemy)
        {
            OnEnemyKilled();
        }
    }

    /// <summary>
    /// Handles a stat increasing.
    /// </summary>
    private void OnStatIncrease(EquipmentCard.ActionType a_actionType, string a_equipmentId, int a_creatureId)
    {
        switch(a_actionType)
        {
            // Only prone finishers are counted; every other action type is ignored.
            case EquipmentCard.ActionType.ProneFinisher: OnEnemyFinisher(); break;
        }
    }

    /// <summary>
    /// Handles a creature entering.
    /// </summary>
    private void OnTargetEntered(Targetable a_target)
    {
        // Each enemy target entering counts as one enemy knocked off a ledge.
        if(a_target != null && a_target.Team == TeamType.Enemy)
        {
            OnEnemyKnockedOffLedge();
        }
    }

    /// <summary>
    /// Handles a ChanceCardTask completing.
    /// </summary>
    private void OnChanceCompleted(ChanceCardTask a_task)
    {
        // Results that are not chance cards, or cards of any type other than success, are ignored.
        var chanceCard = a_task.Result as ChanceCard;
        if(chanceCard != null)
        {
            if(chanceCard.ChanceType == ChanceType.Success)
            {
                OnHugeSuccess();
            }
        }
    }

    /// <summary>
    /// Handles a PendulumTask completing.
    /// </summary>
    private void OnPendulumCompleted(PendulumTask a_task)
    {
        if(a_task.Result == PendulumResult.Success)
        {
            OnHugeSuccess();
        }
    }

    /// <summary>
    /// Handles a WheelSpinTask completing.
    /// </summary>
    private void OnWheelCompleted(WheelSpinTask a_task)
    {
        // Follows the same rule as the chance card handler.
        var chanceCard = a_task.Result as ChanceCard;
        if(chanceCard != null)
        {
            if(chanceCard.ChanceType == ChanceType.Success)
            {
                OnHugeSuccess();
            }
        }
    }

    /// <summary>
    /// Handles a DiceRollTask completing.
    /// </summary>
    private void OnDiceCompleted(DiceRollTask a_task)
    {
        List<Die> activeDice = a_task.Roller.ActiveDice;

        for(int i = 0; i < activeDice.Count; i++)
        {
            Die die = activeDice[i];

            // A die's value is the side facing world up, and each six counts separately, so three
            // sixes in one roll add 3 to the counter.
            int value = die.GetSideValue(Vector3.up);
            if(value == 6)
            {
                On6Rolled();
            }
        }
    }
    #endregion

    #region Other Handlers
    /// <summary>
    /// Session hooks have empty bodies, so session changes never touch the counters.
    /// </summary>
    private void OnStartSession()
	{
	}

    private void OnResumeSession()
    {
    }

    private void OnPauseSession()
    {
    }

    private void OnEndSession()
	{
	}
    #endregion

	private void On6Rolled()
	{
	    IncrementStatistic("6sRolled");
	}

    private void OnHugeSuccess()
    {
        IncrementStatistic("HugeSuccesses");
    }

    private void OnEnemyKilled()
    {
        IncrementStatistic("EnemiesKilled");
    }

    private void OnEnemyKnockedOffLedge()
    {
        IncrementStatistic("EnemiesKnockedOffLedges");
    }

    private void OnEnemyFinisher()
    {
        IncrementStatistic("FinishersPerformed");
    }
}
