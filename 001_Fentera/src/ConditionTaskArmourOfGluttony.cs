/*
 * Works out how much defence the player's current food should grant. Passes only when that amount
 * differs from the amount already recorded as added, so a graph reacts only when the amount
 * changes.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Bespoke")]
[Name("Armour of Gluttony")]
public class ConditionTaskArmourOfGluttony : ConditionTask
{
    [SerializeField]
    [HideInInspector]
    [RequiredField]
    public BBParameter<int> m_foodThreshold;
    [SerializeField]
    [HideInInspector]
    [RequiredField]
    public BBParameter<int> m_foodInterval;

    [SerializeField]
    [HideInInspector]
    [RequiredField]
    public BBParameter<int> m_defenceIncrement;
    [SerializeField]
    [HideInInspector]
    [RequiredField]
    public BBParameter<int> m_defenceMaximum;


    [SerializeField]
    [HideInInspector]
    [RequiredField]
    public BBParameter<int> m_currentDefenceAdded;

    protected override bool OnCheck ()
    {
        int food = Player.Instance.Food.Get();

        // Food above the threshold is split into intervals, rounding up: with threshold 10,
        // interval 5 and food 22, ceil(12 / 5) gives 3 ticks. Food at or below the threshold gives
        // 0.
        int ticks = Mathf.CeilToInt(Mathf.Max(0, food - m_foodThreshold.value) / (float)m_foodInterval.value);
        // The total is capped: 3 ticks at an increment of 2 give 6, limited to 5 if the maximum is
        // 5.
        int finalAmount = Mathf.Min(ticks * m_defenceIncrement.value, m_defenceMaximum.value);

        if(finalAmount == m_currentDefenceAdded.value)
        {
            return false;
        }

        return true;
    }
}
