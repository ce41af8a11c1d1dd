using System.Collections.Generic;
using Fentera;
using UnityEngine;

/// <summary>
/// Runs the actions of a character: offers each posted stimulus to the actions, lets the actions
/// begin when their entry conditions pass, processes the running ones and completes them when they
/// finish, are interrupted or meet their exit conditions.
/// </summary>
public class Actor : MonoBehaviour
{
	#region Types

	public delegate bool StimulusValidDelegate(Stimulus a_stimulus);

	private struct SoftStimulus
	{
		public string Key;
		public float ExpireTime;
	}

	#endregion Types

	#region Member Variables

	/// <summary>
	/// Makes the actor evaluate its actions again at the end of this frame.
	/// </summary>
	[System.NonSerialized]
	public bool ForceEvaluate;

	private List<StimulusValidDelegate> m_isStimulusValid = new List<StimulusValidDelegate>();

	private List<Action> m_actions;
	private List<Action> m_runningActions = new List<Action>();
	private List<Stimulus> m_pendingStimuli = new List<Stimulus>();
	private List<SoftStimulus> m_softStimuli = new List<SoftStimulus>();

	private Action m_runningActionUpperBody;
	private Action m_runningActionLowerBody;
	private Stimulus m_activeStimulus;
	private bool m_canConsumeInput;
	private bool m_actionStarted;

	#endregion

	#region Properties

	/// <summary>
	/// The stimulus being offered to the actions while they are evaluated; null otherwise.
	/// </summary>
	public Stimulus ActiveStimulus
	{
		get { return m_activeStimulus; }
	}

	public Action RunningActionUpperBody
	{
		get { return m_runningActionUpperBody; }
	}

	public Action RunningActionLowerBody
	{
		get { return m_runningActionLowerBody; }
	}

	/// <summary>
	/// Actions of the player consume the input that started them.
	/// </summary>
	public bool CanConsumeInput
	{
		get { return m_canConsumeInput; }
	}

	/// <summary>
	/// Every check must pass for a stimulus to reach the actions.
	/// </summary>
	public List<StimulusValidDelegate> IsStimulusValid
	{
		get { return m_isStimulusValid; }
	}

	#endregion

	#region Unity Functions

	private void Start()
	{
		m_canConsumeInput = GetComponent<PlayerController>() != null;
		CacheActions();
	}

	private void Update()
	{
		ProcessStimuli();
		EvaluateActions(Stimulus.Mode.Exclusive);
		ProcessRunningActions();
	}

	private void LateUpdate()
	{
		if (ForceEvaluate)
		{
			ForceEvaluate = false;
			EvaluateActions(Stimulus.Mode.Exclusive);
		}
	}

	private void OnDestroy()
	{
		for (int i = m_runningActions.Count - 1; i >= 0; --i)
		{
			Action action = m_runningActions[i];
			if (action != null && action.IsRunning)
			{
				action.Complete();
			}
		}
		m_runningActions.Clear();
	}

	#endregion

	#region Public Functions

	public void PostStimulus(Stimulus a_stimulus)
	{
		if (a_stimulus == null)
		{
			return;
		}

		// Keep the queue ordered by priority, first posted first within a priority
		int index = m_pendingStimuli.Count;
		while (index > 0 && m_pendingStimuli[index - 1].Priority < a_stimulus.Priority)
		{
			--index;
		}
		m_pendingStimuli.Insert(index, a_stimulus);
	}

	/// <summary>
	/// Posts an event that is offered again each frame until an action takes it or a_timeBuffer
	/// seconds have passed.
	/// </summary>
	public void PostSoftStimulus(string a_key, float a_timeBuffer = 0.0f)
	{
		if (string.IsNullOrEmpty(a_key))
		{
			return;
		}

		m_softStimuli.RemoveAll(s => s.Key == a_key);
		m_softStimuli.Add(new SoftStimulus() { Key = a_key, ExpireTime = Time.time + a_timeBuffer });
	}

	public T GetRunningAction<T>() where T : class
	{
		for (int i = 0; i < m_runningActions.Count; ++i)
		{
			T action = m_runningActions[i] as T;
			if (action != null)
			{
				return action;
			}
		}
		return null;
	}

	public void AddRunningAction(Action a_action)
	{
		if (!m_runningActions.Contains(a_action))
		{
			m_runningActions.Add(a_action);
		}

		Action.Category categories = a_action.CurrentCategories;
		if ((categories & Action.Category.UpperBody) != 0)
		{
			m_runningActionUpperBody = a_action;
		}
		if ((categories & Action.Category.LowerBody) != 0)
		{
			m_runningActionLowerBody = a_action;
		}

		m_actionStarted = true;
	}

	public void RemoveRunningAction(Action a_action)
	{
		m_runningActions.Remove(a_action);

		if (ReferenceEquals(m_runningActionUpperBody, a_action))
		{
			m_runningActionUpperBody = null;
		}
		if (ReferenceEquals(m_runningActionLowerBody, a_action))
		{
			m_runningActionLowerBody = null;
		}
	}

	/// <summary>
	/// Completes the running actions that another action interrupted.
	/// </summary>
	public void ClearInterruptedActions()
	{
		for (int i = m_runningActions.Count - 1; i >= 0; --i)
		{
			if (i >= m_runningActions.Count)
			{
				continue;
			}

			Action action = m_runningActions[i];
			if (action.Interrupted)
			{
				action.Complete();
			}
		}
	}

	#endregion

	#region Private Functions

	private void CacheActions()
	{
		m_actions = new List<Action>(GetComponentsInChildren<Action>(true));
		for (int i = 0; i < m_actions.Count; ++i)
		{
			m_actions[i].CacheConditionStimulusModes();
		}
	}

	private void ProcessStimuli()
	{
		// Hard stimuli are offered once, highest priority first
		if (m_pendingStimuli.Count > 0)
		{
			Stimulus[] stimuli = m_pendingStimuli.ToArray();
			m_pendingStimuli.Clear();

			for (int i = 0; i < stimuli.Length; ++i)
			{
				OfferStimulus(stimuli[i]);
			}
		}

		// Soft stimuli are offered until taken or expired
		float time = Time.time;
		for (int i = m_softStimuli.Count - 1; i >= 0; --i)
		{
			if (i >= m_softStimuli.Count)
			{
				continue;
			}

			SoftStimulus soft = m_softStimuli[i];
			bool taken = OfferStimulus(new StimulusEvent(soft.Key));
			if (taken || time >= soft.ExpireTime)
			{
				m_softStimuli.RemoveAll(s => s.Key == soft.Key && s.ExpireTime == soft.ExpireTime);
			}
		}
	}

	private bool OfferStimulus(Stimulus a_stimulus)
	{
		for (int i = 0; i < m_isStimulusValid.Count; ++i)
		{
			if (!m_isStimulusValid[i](a_stimulus))
			{
				return false;
			}
		}

		m_activeStimulus = a_stimulus;
		bool started = EvaluateActions(Stimulus.Mode.None);
		m_activeStimulus = null;

		return started;
	}

	/// <summary>
	/// Evaluates the actions whose entry condition does not use a_skipMode; returns whether an action
	/// began.
	/// </summary>
	private bool EvaluateActions(Stimulus.Mode a_skipMode)
	{
		if (m_actions == null)
		{
			CacheActions();
		}

		m_actionStarted = false;
		for (int i = 0; i < m_actions.Count; ++i)
		{
			Action action = m_actions[i];
			if (action == null || !action.isActiveAndEnabled || action.Actor == null)
			{
				continue;
			}

			if (action.EntryConditionStimulusMode == a_skipMode)
			{
				continue;
			}

			action.Evaluate();
		}
		return m_actionStarted;
	}

	private void ProcessRunningActions()
	{
		if (m_runningActions.Count == 0)
		{
			return;
		}

		Action[] running = m_runningActions.ToArray();
		for (int i = 0; i < running.Length; ++i)
		{
			Action action = running[i];
			if (action == null || !action.IsRunning)
			{
				continue;
			}

			if (action.Interrupted)
			{
				action.Complete();
				continue;
			}

			bool keepRunning = action.Process();
			if (action.IsRunning && (!keepRunning || !action.CheckExitConditions()))
			{
				action.Complete();
			}
		}
	}

	#endregion
}
