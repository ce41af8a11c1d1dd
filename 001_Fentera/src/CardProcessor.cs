using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// Runs the card processes of one owner (an encounter, a spice...) one at a time, in the order
/// they were added, as the owner updates it. A process is handed its card and a callback, and the
/// next process starts only once that callback has been called.
/// </summary>
public class CardProcessor
{
	private class Process
	{
		public Card Card;
		public Action<Card, Action<Card>> Run;
		public Action<Card> Callback;
	}

	private Queue<Process> m_pending = new Queue<Process>();
	private Process m_current;

	/// <summary>
	/// Queues a_process for a_card; a_callback is called with the card the process reports once it
	/// has finished. The process starts on a later Update, once those queued before it are done.
	/// </summary>
	public void AddProcess(Card a_card, Action<Card, Action<Card>> a_process, Action<Card> a_callback)
	{
		m_pending.Enqueue(new Process { Card = a_card, Run = a_process, Callback = a_callback });
	}

	/// <summary>
	/// Called every frame by the owner: starts the next process when none is running.
	/// </summary>
	public void Update()
	{
		if (m_current != null || m_pending.Count == 0)
		{
			return;
		}

		Process process = m_pending.Dequeue();
		m_current = process;

		bool finished = false;
		process.Run(process.Card, (card) =>
		{
			// Only the first report counts.
			if (finished)
			{
				return;
			}
			finished = true;

			if (m_current == process)
			{
				m_current = null;
			}

			if (process.Callback != null)
			{
				process.Callback(card);
			}
		});
	}

	/// <summary>
	/// The processor owner behind a task system: the system itself, or the object its agent is.
	/// </summary>
	public static ICardProcessorOwner GetOwner<T>(T a_taskSystem) where T : class
	{
		return Find<ICardProcessorOwner>(a_taskSystem);
	}

	/// <summary>
	/// The card a task system belongs to, e.g. the card of the encounter running the graph.
	/// </summary>
	public static Card GetOwnerCard(ITaskSystem a_taskSystem)
	{
		ICardTaskSystem cardTaskSystem = Find<ICardTaskSystem>(a_taskSystem);
		if (cardTaskSystem != null)
		{
			return cardTaskSystem.Card;
		}

		return Find<Card>(a_taskSystem);
	}

	private static TResult Find<TResult>(object a_taskSystem) where TResult : class
	{
		if (a_taskSystem == null)
		{
			return null;
		}

		TResult result = a_taskSystem as TResult;
		if (result != null)
		{
			return result;
		}

		ITaskSystem taskSystem = a_taskSystem as ITaskSystem;
		if (taskSystem == null)
		{
			return null;
		}

		result = FindOn<TResult>(taskSystem.baseObject);
		if (result != null)
		{
			return result;
		}

		Agent agent = taskSystem.agent;
		if (agent != null && !agent.IsNull)
		{
			result = agent.Object as TResult;
			if (result != null)
			{
				return result;
			}

			result = FindOn<TResult>(agent.Component);
		}

		return result;
	}

	private static TResult FindOn<TResult>(UnityEngine.Object a_object) where TResult : class
	{
		if (a_object == null)
		{
			return null;
		}

		TResult result = a_object as TResult;
		if (result != null)
		{
			return result;
		}

		Component component = a_object as Component;
		if (component != null)
		{
			return component.GetComponent<TResult>();
		}

		GameObject go = a_object as GameObject;
		return go != null ? go.GetComponent<TResult>() : null;
	}
}
