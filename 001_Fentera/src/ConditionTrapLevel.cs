/*
 * Condition that passes when the current level is a trap level; a missing manager or level fails
 * it.
 */
using UnityEngine;

public class ConditionTrapLevel : Condition
{
    public override bool Check()
    {
        if (LevelManager.Instance == null || LevelManager.Instance.CurrentLevel == null)
        {
            return false;
        }

        return LevelManager.Instance.CurrentLevel.IsTrapLevel;
    }
}
