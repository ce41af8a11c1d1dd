/*
 * Sets the Repeatable state of the agent card, when it is an EncounterCard, to a modified
 * can-repeat or can't-repeat state chosen by m_value. The agent is expected to be an override read
 * from the blackboard. The info text shows an error when the agent is not overridden, when the
 * override does not use the blackboard, or when it is none. Validate reports only the last two
 * cases. Agents that are not encounter cards are left unchanged, but the action still ends
 * successfully.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System;
using UnityEngine;

//  =========================================================================
/// <summary>
/// Swap Encounter card between repeatable and not. 
/// Because this is setting repeatable - it needs to be set as a Card Override task.
/// </summary>
//  =========================================================================
[Name("Repeat Encounter Override")]
[Category("Card")]
public class RepeatEncounterOverrideTask : ActionTaskCard 
{
	// ENUMS: -----------------------------------------------------------------------

	public enum InternalRepeatableType
	{
		/// <summary>
		/// m_value is serialized as this enum's integer value, so the numbers 0 and 1 identify the
		/// stored choice.
		/// </summary>
		CanRepeat = 0,
		CantRepeat = 1
	};

	// PROPERTIES: ------------------------------------------------------------------

	protected override string info
	{
		get
		{
			if (!agentIsOverride) { return "!!!ERROR Repeatable Task - agent MUST be override!!!"; }

			if (!overrideAgent.useBlackboard) { return "!!!ERROR Repeatable Task - override agent must use Blackboard!!!"; }
			if (overrideAgent.isNone) { return "!!!ERROR Repeatable Task - override agent is NONE!!!"; }

			return "Set "+this.agentInfo+" to be " + ((m_value == InternalRepeatableType.CanRepeat) ? "repeatable" : "not repeatable"); 
		}
	}

	// VARIABLES: -------------------------------------------------------------------

	[SerializeField][HideInInspector]public InternalRepeatableType m_value;

	// METHODS: ---------------------------------------------------------------------

	protected override void OnExecute()
	{
		EncounterCard encounterCard = this.Card as EncounterCard;
		if (encounterCard != null)
		{
			switch (this.m_value)
			{
			case InternalRepeatableType.CanRepeat:
				encounterCard.Repeatable = EncounterCard.RepeatableStateType.ModifiedCanRepeat;
				break;
			case InternalRepeatableType.CantRepeat:
				encounterCard.Repeatable = EncounterCard.RepeatableStateType.ModifiedCantRepeat;
				break;
			default:
				// Reachable only when m_value holds an integer other than 0 or 1.
				throw new ArgumentOutOfRangeException();
			}
		}

		this.EndAction(true);
	}

	public override string Validate()
	{
		string baseError = base.Validate();

		// Unlike the info text, Validate passes a task that does not use an override agent,
		// returning just the base result.
		if (!agentIsOverride) {  return baseError; }
		// With no node, the message starts directly with ": '" and the task name.
		if (!overrideAgent.useBlackboard) { return ((node == null) ? string.Empty : "Node " + node.ID ) + ": '" + name + "' -> override agent must use Blackboard!!!" ; }
		if (overrideAgent.isNone) { return ((node == null) ? string.Empty : "Node " + node.ID ) + ": '" + name + "' -> override agent is NONE!!!"; }

		return baseError;
	}
}
