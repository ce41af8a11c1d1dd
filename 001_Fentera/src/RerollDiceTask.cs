/*
 * Marks each active die of the currently running DiceRollTask as locked when the value of its
 * upward side is in m_sides, then ends. For example, with m_sides {1, 6}, dice showing 1 or 6 are
 * marked and the others are left unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;


[Name("Reroll Dice")]
[Category("Dice")]
public class RerollDiceTask : ActionTask 
{
	// VARIABLES: -------------------------------------------------------------------

	[SerializeField][HideInInspector]public List<int> m_sides = new List<int>();

	// METHODS: --------------------------------------------------------------------

	protected override void OnExecute()
	{
		DiceRollTask self = DiceRollTask.RunningTask;
		IEnumerable<Die> dice = self.Roller.ActiveDice;

		foreach (Die die in dice)
		{ 
			if (this.m_sides.Contains(die.GetSideValue(Vector3.up)))
			{
				die.MarkLocked = true;  
			}    
		}

		this.EndAction();
	}
}
