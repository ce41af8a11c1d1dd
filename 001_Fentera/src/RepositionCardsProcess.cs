/*
 * Waits m_data.Delay seconds from construction, then runs the OnReposition hook once and triggers
 * the container effect named by GetContainerEffect, if that name is non-empty. Update's return
 * value depends only on Targets: it is true once every non-null target is Completed, whether or
 * not the delay has passed. Complete only invokes Callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RepositionCardsProcess
{
	public class Data
	{
		public CardContainer Container;
		public float Delay;
		public Action<CardContainer> OnReposition;
		public Func<CardContainer, string> GetContainerEffect;
		public Action Callback;
	}

	public List<MotionTarget> Targets = new List<MotionTarget>();

	private Data m_data;
	private float m_startTime = -1f;


	public RepositionCardsProcess(Data a_data)
	{
		m_data = a_data;
		m_startTime = Time.time;
	}


	public bool Update()
	{
		if (m_startTime > -1f && Time.time - m_startTime >= m_data.Delay)
		{
			if (m_data.OnReposition != null)
				m_data.OnReposition(m_data.Container);

			if (m_data.GetContainerEffect != null)
			{
				string effect = m_data.GetContainerEffect(m_data.Container);
				if (!string.IsNullOrEmpty(effect))
				{
					m_data.Container.TriggerEffect(effect);
				}
			}

			// Marks the delayed step as done so it runs a single time.
			m_startTime = -1f;
		}

		for (int i=0; i<Targets.Count; ++i)
		{
			var target = Targets[i];
			if (target != null && !target.Completed)
				return false;
		}
		return true;
	}

	public void Complete()
	{
		if (m_data.Callback != null)
			m_data.Callback();
	}
}
