/*
 * The constructor builds one RepositionCardsProcess per container and starts moving every card in
 * it. All cards of one container share a single delay, random only when MaxDelay is positive.
 * Update is polled each time. It advances every child, completes and drops the ones that report
 * finished, and returns true once none remain. Complete only runs the callback and does not check
 * the children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BatchRepositionCardsProcess
{
	public class Data
	{
		public List<CardContainer> Containers;

		public float Duration;

		public float MinDelay;

		public float MaxDelay;

		public Func<CardContainer, string> GetFlightPath;

		public Action<CardContainer> OnReposition;

		public Func<CardContainer, string> GetContainerEffect;

		public ITransition Transition;

		public Action Callback;
	}

	private List<RepositionCardsProcess> m_childProcesses;

	private Action m_callback;

	public BatchRepositionCardsProcess(Data a_data)
	{
		m_callback = a_data.Callback;
		m_childProcesses = new List<RepositionCardsProcess>();
		for (int i = 0; i < a_data.Containers.Count; i++)
		{
			float num = 0f;
			// The delay is drawn once per container. For example, MinDelay 0.1 and MaxDelay 0.3
			// give every card in that container the same delay between 0.1 and 0.3.
			if (a_data.MaxDelay > 0f)
			{
				num = UnityEngine.Random.Range(a_data.MinDelay, a_data.MaxDelay);
			}
			CardContainer cardContainer = a_data.Containers[i];
			RepositionCardsProcess.Data a_data2 = new RepositionCardsProcess.Data
			{
				Container = cardContainer,
				Delay = num,
				OnReposition = a_data.OnReposition,
				GetContainerEffect = a_data.GetContainerEffect
			};
			RepositionCardsProcess repositionCardsProcess = new RepositionCardsProcess(a_data2);
			for (int j = 0; j < a_data2.Container.Cards.Count; j++)
			{
				Card card = a_data2.Container.Cards[j];
				// The flight path name depends only on the container, yet it is looked up again
				// for each card. An empty name is passed when GetFlightPath is null.
				string text = string.Empty;
				if (a_data.GetFlightPath != null)
				{
					text = a_data.GetFlightPath(cardContainer);
				}
				CardContainer.RepositionData a_data3 = new CardContainer.RepositionData
				{
					Card = card,
					Index = j,
					Duration = a_data.Duration,
					Delay = num,
					FlightPath = CardManager.Instance.GetCardFlightPath(text),
					Transition = a_data.Transition
				};
				MotionTarget motionTarget = a_data2.Container.RepositionCard(a_data3);
				// Cards for which RepositionCard returns no target are not tracked, so they never
				// hold up completion.
				if (motionTarget != null)
				{
					repositionCardsProcess.Targets.Add(motionTarget);
				}
			}
			m_childProcesses.Add(repositionCardsProcess);
		}
	}

	public bool Update()
	{
		// Walks backward so that RemoveAt does not shift any child that has not been visited yet.
		for (int num = m_childProcesses.Count - 1; num >= 0; num--)
		{
			RepositionCardsProcess repositionCardsProcess = m_childProcesses[num];
			if (repositionCardsProcess.Update())
			{
				repositionCardsProcess.Complete();
				m_childProcesses.RemoveAt(num);
			}
		}
		// With no containers, the first Update already returns true.
		return m_childProcesses.Count == 0;
	}

	public void Complete()
	{
		if (m_callback != null)
		{
			m_callback();
		}
	}
}
