using System;
using Fentera;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityEngine.Profiling;

namespace Fentera
{
	[RequireComponent(typeof(ActionRef))]
	public abstract class Action : MonoBehaviour, IConditionOwner
	{
		#region Types

		public delegate void ActionDelegate( Action a_action );

		public enum Category
		{
			UpperBody	= 1,
			LowerBody	= 2,
			Melee		= UpperBody | LowerBody,
			ActionMask	= UpperBody | LowerBody
		}

		public struct TriggeredEffect
		{
			public string			Event;
			public EffectSetSource	EffectSetSource;
		}

		#endregion Types

		#region Fields

		[SerializeField]
#if UNITY_EDITOR
		[TextArea]
#endif
		[HideInInspector]
		private ConditionAND m_entryCondition;

		[SerializeField]
#if UNITY_EDITOR
		[TextArea]
#endif
		[HideInInspector]
		private ConditionAND m_exitCondition;

		[SerializeField]
		[HideInInspector]
		private Category m_categories;
		[SerializeField]
		private bool m_postStimulii;
		[SerializeField]
		private bool m_interruptSelf;
		[SerializeField]
		private bool m_ignoreAnimationEffects;
		[SerializeField]
		private string m_postSoftStimulus;

		private CustomSampler	m_sampler;

		private Actor		m_actor;
		private Transform	m_actorTransform;
		private GameObject	m_actorObject;

		private Controller	m_actorController;
		private Targetable	m_actorTargetable;
		private Destroyable	m_actorDestroyable;
		private Protection	m_actorProtection;

		private ActionDelegate	m_onBegin;
		private ActionDelegate	m_onComplete;

		private Category	m_currentCategories;
		private Stimulus.Mode m_entryConditionStimulusMode;
		private Stimulus.Mode m_exitConditionStimulusMode;

		private int		m_priority;
		private float	m_lastBeginTime;
		private float	m_lastProcessTime;
		private float	m_lastCompleteTime;

		private bool	m_isRunning;
		private bool	m_interrupted;

		private BetterList<TriggeredEffect>	m_startedEffects = new BetterList<TriggeredEffect>();

		#endregion Fields

		#region Properties

		public CustomSampler Sampler { get { return m_sampler; } }

		public ConditionAND EntryCondition
		{
			get { return m_entryCondition; }
			set { m_entryCondition = value; }
		}

		public ConditionAND ExitCondition
		{
			get { return m_exitCondition; }
			set { m_exitCondition = value; }
		}

		public Category Categories
		{
			get { return m_categories; }
			set { m_categories = value; }
		}

		public Category CurrentCategories
		{
			get { return m_currentCategories; }
			set {
				if (m_currentCategories != value)
				{
					// Update the running state
					if (m_isRunning)
					{
						// Remove the action from its old categories
						m_actor.RemoveRunningAction(this);
					}

					// Change the categories
					m_currentCategories = value;

					if (m_isRunning)
					{
						// Add the action to its new categories
						m_actor.AddRunningAction(this);
					}
				}
			}
		}

		public Stimulus.Mode EntryConditionStimulusMode
		{
			get { return m_entryConditionStimulusMode; }
		}

		public Stimulus.Mode ExitConditionStimulusMode
		{
			get { return m_exitConditionStimulusMode; }
		}

		public bool Interrupted
		{
			get { return m_interrupted; }
		}

		public Actor Actor
		{
			get { return m_actor; }
		}

		public Transform ActorTransform
		{
			get { return m_actorTransform; }
		}

		public GameObject ActorObject
		{
			get { return m_actorObject; }
		}

		public Controller ActorController
		{
			get { return m_actorController; }
		}

		public Targetable ActorTargetable
		{
			get { return m_actorTargetable; }
		}

		public Destroyable ActorDestroyable
		{
			get { return m_actorDestroyable; }
		}

		public Protection ActorProtection
		{
			get { return m_actorProtection; }
		}

		public ActionDelegate OnBegin
		{
			get { return m_onBegin; }
			set { m_onBegin = value; }
		}

		public ActionDelegate OnComplete
		{
			get { return m_onComplete; }
			set { m_onComplete = value; }
		}

		public float LastBeginTime
		{
			get { return m_lastBeginTime; }
			set { m_lastBeginTime = value; }
		}

		public float LastProcessTime
		{
			get { return m_lastProcessTime; }
			set { m_lastProcessTime = value; }
		}

		public float LastCompleteTime
		{
			get { return m_lastCompleteTime; }
			set { m_lastCompleteTime = value; }
		}

		public bool IsRunning { get { return m_isRunning; } }

		protected bool PostStimulii { get { return m_postStimulii; } }

		private ActionTree ActionTree { get { return ObjectUtils.GetParent<ActionTree>(transform.parent); } }

		private int Priority { get { return m_priority; } }

		#endregion Properties

		#region Methods

		protected virtual void Awake()
		{
			m_sampler = CustomSampler.Create(GetType().Name);

			m_currentCategories = m_categories;

			if (m_exitCondition != null)
			{
				// We don't want to consume events if multiple actions share the same events in their exit condition
				var buttons = m_exitCondition.GetComponentsInChildren<ConditionInputButton>();
				for (int buttonIdx = 0; buttonIdx < buttons.Length; ++buttonIdx)
				{
					var button = buttons[buttonIdx];
					if (button.ConsumeEvents)
					{
						button.ConsumeEvents = false;
					}
				}
			}
		}

		protected virtual void Start()
		{
			m_actor				= ObjectUtils.GetParent<Actor>(transform.parent);
			m_actorTransform	= m_actor.transform;
			m_actorObject		= m_actor.gameObject;

			m_actorController	= m_actor.GetComponent<Controller>();
			m_actorTargetable	= m_actor.GetComponent<Targetable>();
			m_actorDestroyable	= m_actor.GetComponent<Destroyable>();
			m_actorProtection	= m_actor.GetComponent<Protection>();

			m_priority = ActionTree.GetPriority(this);
		}

		protected virtual void OnDestroy()
		{
		}

		public void CacheConditionStimulusModes()
		{
			m_entryConditionStimulusMode = m_entryCondition != null ? m_entryCondition.StimulusMode : Stimulus.Mode.None;
			m_exitConditionStimulusMode = m_exitCondition != null ? m_exitCondition.StimulusMode : Stimulus.Mode.None;
		}

		public void Evaluate()
		{
			// Early out if running and not interruptible
			if (m_isRunning && !m_interruptSelf)
			{
				return;
			}

			// Check if we are locked by a higher priority action in any of the categories
			Action runningActionUpperBody = null;
			if ((m_categories & Category.UpperBody) != 0)
			{
				runningActionUpperBody = m_actor.RunningActionUpperBody;
				if (!ReferenceEquals(runningActionUpperBody, null) && !EvaluateAgainstOtherAction(runningActionUpperBody))
				{
					return;
				}
			}

			Action runningActionLowerBody = null;
			if ((m_categories & Category.LowerBody) != 0)
			{
				runningActionLowerBody = m_actor.RunningActionLowerBody;
				if (!ReferenceEquals(runningActionLowerBody, null) && !EvaluateAgainstOtherAction(runningActionLowerBody))
				{
					return;
				}
			}

			// Check the entry conditions
			bool enter = CheckEntryConditions();
			if (!enter)
			{
				return;
			}

			// Consume the input
			if (m_actor.CanConsumeInput)
			{
				InputManager.Instance.ButtonConsumer.Process(this);
			}

			// Interrupt other higher priority actions
			if (!ReferenceEquals(runningActionUpperBody, null))
			{
				runningActionUpperBody.Interrupt();
			}

			if (!ReferenceEquals(runningActionLowerBody, null))
			{
				runningActionLowerBody.Interrupt();
			}

			// Interrupt self from reoccurring if available
			if (m_isRunning)
			{
				Interrupt();
			}

			// Clear any interrupted actions in the actor
			m_actor.ClearInterruptedActions();

			// This action can begin
			Begin();
		}

		public bool CheckExitConditions()
		{
			// Continue running until exit conditions are met
			bool run = (ReferenceEquals(m_exitCondition, null) || !m_exitCondition.Check());

			return run;
		}

		public virtual bool Begin()
		{
			// Add the action to its categories
			m_actor.AddRunningAction(this);

			m_isRunning = true;

			if (m_postStimulii)
			{
				m_actor.PostStimulus(new StimulusAction(this, ActionEvent.Begin));
			}

			if (m_onBegin != null)
			{
				m_onBegin(this);
			}

			if (!m_ignoreAnimationEffects)
			{
				var controller = m_actor.GetComponent<Controller>();
				var animatorEvents = AnimatorEvents.Get(controller.Model.AnimatorProxy);
				animatorEvents.OnAnimationEvent += OnAnimationEvent;
			}

			m_lastBeginTime = Time.time;
			m_lastProcessTime = Time.time;

			return true;
		}

		public virtual bool Process()
		{
			m_lastProcessTime = Time.time;

			return true;
		}

		public virtual void Complete()
		{
			if ( !string.IsNullOrEmpty( m_postSoftStimulus ) )
				m_actor.PostSoftStimulus( m_postSoftStimulus );

			if (!m_ignoreAnimationEffects)
			{
				var controller = m_actor.GetComponent<Controller>();
				var animatorEvents = AnimatorEvents.Get(controller.Model.AnimatorProxy);
				animatorEvents.OnAnimationEvent -= OnAnimationEvent;

				for (int effectIdx = 0; effectIdx < m_startedEffects.size; ++effectIdx)
				{
					TriggeredEffect triggeredEffect = m_startedEffects[effectIdx];
					var effectSet = EffectUtils.GetEffectSet(controller, triggeredEffect.EffectSetSource);
					if (effectSet != null)
					{
						effectSet.Trigger(triggeredEffect.Event + "_stop", controller.Model);
					}
				}
				m_startedEffects.Clear();
			}

			m_lastProcessTime = Time.time;
			m_lastCompleteTime = Time.time;

			// Remove the action from its categories
			m_actor.RemoveRunningAction(this);

			m_isRunning = false;

			m_interrupted = false;

			CurrentCategories = Categories;

			if (m_postStimulii)
			{
				m_actor.PostStimulus(new StimulusAction(this, ActionEvent.Complete));
			}

			if (m_onComplete != null)
			{
				m_onComplete(this);
			}
		}

		protected void PostCustomStimulus()
		{
			m_actor.PostStimulus(new StimulusAction(this, ActionEvent.Custom));
		}

		private void Interrupt()
		{
			m_interrupted = true;
		}

		private bool EvaluateAgainstOtherAction(Action a_runningAction)
		{
			int runningActionPriority = a_runningAction.m_priority;
			if (runningActionPriority < m_priority ||
				(runningActionPriority == m_priority && !m_interruptSelf))
			{
				return false;
			}

			return true;
		}

		private bool CheckEntryConditions()
		{
			bool enter = (ReferenceEquals(m_entryCondition, null) || m_entryCondition.Check());

			IActionCondition condition = this as IActionCondition;
			return enter && (condition == null || condition.Check());
		}

		private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
		{
			string stringParameter = a_animationEvent.stringParameter;

			if (stringParameter.StartsWith("effect_"))
			{
				var effectEventInfo = EffectEventRegistry.Get(stringParameter);
				EffectSetSource effectSetSource = (EffectSetSource)a_animationEvent.intParameter;

				var controller = m_actorController;
				var effectSet = EffectUtils.GetEffectSet(controller, effectSetSource);
				if (effectSet != null)
				{
					effectSet.Trigger(effectEventInfo.Name, controller.Model);

					// Remember the triggered effect so we can stop it later
					bool add;
					switch (effectEventInfo.Type)
					{
						case EffectEventType.Default: add = (a_animationEvent.floatParameter != 0); break;
						case EffectEventType.Start: add = true; break;
						case EffectEventType.Stop:
						{
							add = false;
							string tag = effectEventInfo.Tag;
							for (int startedEffectIdx = m_startedEffects.size-1; startedEffectIdx >= 0; startedEffectIdx--)
							{
								if (m_startedEffects[startedEffectIdx].Event == tag)
								{
									m_startedEffects.RemoveAt(startedEffectIdx);
								}
							}
						}
						break;
						default: throw new System.NotSupportedException();
					}

					if (add)
					{
						m_startedEffects.Add(new TriggeredEffect() { Event = effectEventInfo.Tag, EffectSetSource = effectSetSource });
					}
				}
			}
		}

		#endregion Methods
	}
}
