/*
 * Runs up to three nested action tasks in sequence on a thief's data: equipment card, then gold,
 * then food. Each step copies the current field into an agent fetched from the event manager and
 * runs the nested task on it. That task's completion callback copies the agent's value back and
 * starts the next step. A step whose task is unset is skipped. The chain ends the action after the
 * food step, or at once when no thief agent is bound.
 */
using System.Collections.Generic;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using UnityEngine;

[Name("Modify Thief Data Agent")]
[Category("Modifiers")]
public class ModifyThiefDataAgentTask : ActionTask<ThiefDataAgent>, ITaskHolder
{
	[SerializeField, HideInInspector]
	public ActionTask<CardAgent> m_modifyEquipmentAction;
	[SerializeField, HideInInspector]
	public ActionTask<IntAgent> m_modifyGoldTask;
	[SerializeField, HideInInspector]
	public ActionTask<IntAgent> m_modifyFoodTask;

	/// <summary>
	/// Editor summary with one extra line for each nested task that is set.
	/// </summary>
	protected override string info
	{
		get
		{
			string info = "Modify Thief Data";
			if (m_modifyEquipmentAction != null)
			{
				info += "\nEquipment: " + m_modifyEquipmentAction.summaryInfo;
			}
			if (m_modifyGoldTask != null)
			{
				info += "\nGold: " + m_modifyGoldTask.summaryInfo;
			}
			if (m_modifyFoodTask != null)
			{
				info += "\nFood: " + m_modifyFoodTask.summaryInfo;
			}
			return info;
		}
	}
	/// <summary>
	/// Yields each set nested task followed by the tasks Task.GetTasks finds inside it, in
	/// equipment, gold, food order.
	/// </summary>
	public IEnumerable<Task> Tasks
	{
		get
		{
			if (m_modifyEquipmentAction != null)
			{
				yield return m_modifyEquipmentAction;
				foreach (Task task in Task.GetTasks(m_modifyEquipmentAction))
				{
					yield return task;
				}
			}
			if (m_modifyGoldTask != null)
			{
				yield return m_modifyGoldTask;
				foreach (Task task in Task.GetTasks(m_modifyGoldTask))
				{
					yield return task;
				}
			}
			if (m_modifyFoodTask != null)
			{
				yield return m_modifyFoodTask;
				foreach (Task task in Task.GetTasks(m_modifyFoodTask))
				{
					yield return task;
				}
			}
		}
	}
	
	protected override void OnExecute()
	{
		ThiefDataAgent a_agent = agentObject;
		if (a_agent != null)
		{
			ModifyEquipment(a_agent.Get());
		}
		else
		{
			// With no agent nothing is modified, but EndAction still runs so the action finishes.
			OnModificationsComplete();
		}
	}

	private void ModifyEquipment(CombatObjectiveThief.ThiefData a_thiefData)
	{
		if (m_modifyEquipmentAction != null)
		{
			CardAgent cardAgent = Fentera.EventManager.GetAgent<CardAgent>();
			cardAgent.Set(a_thiefData.EquipmentCard);
			// The callback's success flag is ignored; the card is copied back either way.
			m_modifyEquipmentAction.ExecuteAction(Agent.Make(cardAgent), 
				(bool s) =>
				{
					OnModifyEquipment(a_thiefData, cardAgent);
				}
			);
		}
		else
		{
			OnModifyEquipment(a_thiefData, null);
		}
	}

	private void OnModifyEquipment(CombatObjectiveThief.ThiefData a_thiefData, CardAgent a_cardAgent)
	{
		if (a_cardAgent != null)
		{
			// If the agent no longer holds an EquipmentCard, the 'as' cast stores null in the
			// thief data.
			a_thiefData.EquipmentCard = a_cardAgent.Get() as EquipmentCard;
		}
		ModifyGold(a_thiefData);
	}

	private void ModifyGold(CombatObjectiveThief.ThiefData a_thiefData)
	{
		if (m_modifyGoldTask != null)
		{
			IntAgent intAgent = Fentera.EventManager.GetAgent<IntAgent>();
			intAgent.Set(a_thiefData.Gold);
			m_modifyGoldTask.ExecuteAction(Agent.Make(intAgent), 
				(bool s) =>
				{
					OnModifyGold(a_thiefData, intAgent);
				}
			);
		}
		else
		{
			OnModifyGold(a_thiefData, null);
		}
	}

	private void OnModifyGold(CombatObjectiveThief.ThiefData a_thiefData, IntAgent a_intAgent)
	{
		if (a_intAgent != null)
		{
			a_thiefData.Gold = a_intAgent.Get();
		}
		ModifyFood(a_thiefData);
	}

	private void ModifyFood(CombatObjectiveThief.ThiefData a_thiefData)
	{
		if (m_modifyFoodTask != null)
		{
			IntAgent intAgent = Fentera.EventManager.GetAgent<IntAgent>();
			intAgent.Set(a_thiefData.Food);
			m_modifyFoodTask.ExecuteAction(Agent.Make(intAgent), 
				(bool s) =>
				{
					OnModifyFood(a_thiefData, intAgent);
				}
			);
		}
		else
		{
			OnModifyFood(a_thiefData, null);
		}
	}

	private void OnModifyFood(CombatObjectiveThief.ThiefData a_thiefData, IntAgent a_intAgent)
	{
		if (a_intAgent != null)
		{
			a_thiefData.Food = a_intAgent.Get();
		}
		OnModificationsComplete();
	}

	private void OnModificationsComplete()
	{
		EndAction();
	}
}
