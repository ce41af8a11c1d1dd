/*
 * Drives a prop's Mecanim animation and connects its clip events to an effect set. The model is
 * found lazily, first as a Model on this object and otherwise spawned from a prefab, by Awake or
 * the Model getter, and Animator reads through it. Start subscribes to the model's AnimatorEvents.
 * Events whose string parameter begins with "effect_" trigger effects and record start tags, and
 * each PlayAnimation call first fires "_stop" for every recorded tag and clears the record. The
 * nested helper follows one triggered state until that state exits.
 */
using Fentera;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimatedProp : MonoBehaviour, IModelOwner
{
    /// <summary>
    /// Tracks a single trigger-driven state. The trigger string also serves as the state name, so
    /// Completed only turns true when a state with exactly that name exits.
    /// </summary>
    public class AnimationMecanimHelper
    {
        public AnimationMecanimHelper(Animator a_animator, string a_anim, AnimatorEvents.AnimationEventDelegate a_onAnimationEvent, AnimatorEvents.AnimatorStateMachineDelegate a_onStateMachineExitEvent)
        {
            m_anim = a_anim;

            // Expects an AnimatorEvents component on the same object as the animator, because
            // every handler below attaches to it.
            m_animatorEvents = a_animator.GetComponent<AnimatorEvents>();
            m_animatorEvents.OnStateExit += OnStateExit;
            m_animatorEvents.OnStateMachineExit += OnStateMachineExit;

            // The clip-event relay is attached only when a callback is given. OnStateExit detaches
            // it under the same test, so attaching and detaching stay paired.
            if (a_onAnimationEvent != null)
            {
                m_onAnimationEvent = a_onAnimationEvent;
                m_animatorEvents.OnAnimationEvent += OnAnimationEvent;
            }
            m_onStateMachineExitEvent = a_onStateMachineExitEvent;
            // The trigger is set after all handlers are attached, so they are already in place
            // when the animator acts on it.
            a_animator.SetTrigger(a_anim);
        }

        /// <summary>
        /// Forwards only events fired from the state named m_anim and drops events from any other
        /// state.
        /// </summary>
        private void OnAnimationEvent(AnimatorEvents a_this, AnimationEvent a_animationEvent)
        {
            if (a_animationEvent.animatorStateInfo.IsName(m_anim))
            {
                m_onAnimationEvent(a_this, a_animationEvent);
            }
        }

        /// <summary>
        /// Exits of differently named states are ignored. The matching exit marks completion and
        /// detaches both per-state handlers, so the helper stops listening after one run. The
        /// state-machine exit handler stays attached until its own call.
        /// </summary>
        private void OnStateExit(AnimatorStateInfo a_stateInfo)
        {
            if (a_stateInfo.IsName(m_anim))
            {
                m_completed = true;
                m_animatorEvents.OnStateExit -= OnStateExit;

                if (m_onAnimationEvent != null)
                {
                    m_animatorEvents.OnAnimationEvent -= OnAnimationEvent;
                }
            }
        }

        /// <summary>
        /// Runs on the first state-machine exit of any path hash and then detaches, so the callback
        /// fires at most once.
        /// </summary>
        private void OnStateMachineExit(int a_stateMachinePathHash)
        {
            if (m_onStateMachineExitEvent != null)
            {
                m_onStateMachineExitEvent(a_stateMachinePathHash);
            }
            m_animatorEvents.OnStateMachineExit -= OnStateMachineExit;
        }

        public bool Completed { get { return m_completed; } }

        private string m_anim;

        private bool m_completed;

        private AnimatorEvents.AnimationEventDelegate m_onAnimationEvent;
        private AnimatorEvents.AnimatorStateMachineDelegate m_onStateMachineExitEvent;
        private AnimatorEvents m_animatorEvents;
    }

    [SerializeField]
    private Model m_modelPrefab;

    [SerializeField]
    private Model m_model;

    [SerializeField]
    protected EffectSet m_effectSet;

    public EffectSet EffectSet { get { return m_effectSet; } }

    /// <summary>
    /// Resolves the model on first use, so callers that read it before Awake still get one. When
    /// there is no Model component and no prefab, it stays null and every later read retries
    /// InitModel.
    /// </summary>
    public Model Model
    {
        get
        {
            if (m_model == null)
            {
                InitModel();
            }

            return m_model;
        }
    }

    public Animator Animator { get { return Model.Animator; } }

    /// <summary>
    /// Resolving the model in Awake means Start's Animator lookup already has it.
    /// </summary>
    protected virtual void Awake()
    {
        if (m_model == null)
        {
            InitModel();
        }
    }

    /// <summary>
    /// Attaches the effect handler to the AnimatorEvents of whichever model is current when Start
    /// runs. That component is required whenever an Animator exists.
    /// </summary>
    protected virtual void Start()
    {
        InitEffectSet();

        if (Animator != null)
        {
            AnimatorEvents animatorEvents = Animator.GetComponent<AnimatorEvents>();
            animatorEvents.OnAnimationEvent += OnAnimationEvent;
        }
    }

    /// <summary>
    /// Builds a new model from the prefab under this transform, then installs the effect set and
    /// calls its Init.
    /// </summary>
    public void Setup(Model a_modelPrefab, EffectSet a_effectSetPrefab)
    {
        m_model = Model.Create(a_modelPrefab, transform, this);
        SetEffectSet(a_effectSetPrefab);
    }

    private void InitEffectSet()
    {
        if (m_effectSet != null)
        {
            m_effectSet.Init();
        }
    }

    /// <summary>
    /// Prefers a Model component on this object. A prefab is instantiated only when no such
    /// component exists and a prefab is assigned.
    /// </summary>
    private void InitModel()
    {
        m_model = GetComponent<Model>();
        if (m_model == null && m_modelPrefab != null)
        {
            m_model = Model.Create(m_modelPrefab, transform, this);
        }
    }

    /// <summary>
    /// Each assignment runs Init on the new set. Passing null just clears it.
    /// </summary>
    public void SetEffectSet(EffectSet a_effectSet)
    {
        m_effectSet = a_effectSet;
        InitEffectSet();
    }

    /// <summary>
    /// A call with only a string binds to this overload and not to the one with an optional
    /// callback, because C# prefers candidates that need no default arguments. It stops lingering
    /// effects and sets the trigger, with no completion tracking.
    /// </summary>
    public void PlayAnimation(string a_anim)
    {
        StopStartedEffects();

        Animator animator = Animator;

        if (animator)
        {
            animator.SetTrigger(a_anim);
        }
    }

    public AnimationMecanimHelper PlayAnimation(string a_anim, AnimatorEvents.AnimationEventDelegate a_onAnimationEvent = null)
    {
        return PlayAnimation(a_anim, a_onAnimationEvent, null);
    }

    /// <summary>
    /// Returns null when there is no animator, so callers must check before reading Completed.
    /// </summary>
    public AnimationMecanimHelper PlayAnimation(string a_anim, AnimatorEvents.AnimationEventDelegate a_onAnimationEvent, AnimatorEvents.AnimatorStateMachineDelegate a_onStateMachineExit)
    {
        StopStartedEffects();

        Animator animator = Animator;

        if (animator)
        {
            return new AnimationMecanimHelper(animator, a_anim, a_onAnimationEvent, a_onStateMachineExit);
        }

        return null;
    }

    /// <summary>
    /// During a transition it checks the destination state, so a state being left no longer counts.
    /// Only layer 0 is inspected.
    /// </summary>
    public bool IsInSubTag(string a_state)
    {
        Animator animator = Animator;
        if (animator == false)
        {
            return false;
        }

        AnimatorStateInfo stateInfo = animator.IsInTransition(0) ? animator.GetNextAnimatorStateInfo(0) : animator.GetCurrentAnimatorStateInfo(0);

        return stateInfo.IsTag(a_state);
    }

    /// <summary>
    /// Uses the same layer-0 current-or-next choice as IsInSubTag and passes the short name hash to
    /// animator.Resolve. It returns null without an animator.
    /// </summary>
    public string InState()
    {
        Animator animator = Animator;
        if (animator == false)
        {
            return null;
        }

        AnimatorStateInfo stateInfo = animator.IsInTransition(0) ? animator.GetNextAnimatorStateInfo(0) : animator.GetCurrentAnimatorStateInfo(0);
        return animator.Resolve(stateInfo.shortNameHash);
    }

    /// <summary>
    /// Same as InState, but passes the full path hash to Resolve.
    /// </summary>
    public string InStatePath()
    {
        Animator animator = Animator;
        if (animator == false)
        {
            return null;
        }

        AnimatorStateInfo stateInfo = animator.IsInTransition(0) ? animator.GetNextAnimatorStateInfo(0) : animator.GetCurrentAnimatorStateInfo(0);
        return animator.Resolve(stateInfo.fullPathHash);
    }

    /// <summary>
    /// Sends tag + "_stop" for each recorded tag, so tag "dust" triggers "dust_stop". The list is
    /// cleared even when there is no effect set.
    /// </summary>
    protected void StopStartedEffects()
    {
        for (int i = 0; i < m_startedEffects.size; ++i)
        {
            string tag = m_startedEffects[i];
            if (m_effectSet != null)
            {
                m_effectSet.Trigger(tag + "_stop", Model);
            }
        }

        m_startedEffects.Clear();
    }

    /// <summary>
    /// Only string parameters beginning with "effect_" are looked up in EffectEventRegistry.
    /// Without an effect set, nothing is triggered or recorded.
    /// </summary>
    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        string function = a_animationEvent.stringParameter;

        if (function.StartsWith("effect_"))
        {
            EffectEventInfo info = EffectEventRegistry.Get(function);

            if (m_effectSet != null)
            {
                m_effectSet.Trigger(info.Name, Model);

                bool registerStart;
                // Default events register a start only when floatParameter is non-zero: 1 starts a
                // tracked effect and 0 is a one-shot. Start always registers, Stop removes the tag
                // from the started list, and any other type throws NotSupportedException.
                switch (info.Type)
                {
                    case EffectEventType.Default:
                        registerStart = a_animationEvent.floatParameter != 0;
                        break;
                    case EffectEventType.Start:
                        registerStart = true;
                        break;
                    case EffectEventType.Stop:
                        registerStart = false;
                        m_startedEffects.Remove(info.Tag);
                        break;
                    default:
                        throw new NotSupportedException();
                }

                if (registerStart)
                {
                    m_startedEffects.Add(info.Tag);
                }
            }
        }
    }

    public void TriggerEffect(string a_event)
    {
        if (m_effectSet != null)
        {
            m_effectSet.Trigger(a_event, Model);
        }
    }

    /// <summary>
    /// Tags of effects started by animation events and not yet stopped. StopStartedEffects drains
    /// this list.
    /// </summary>
    private BetterList<string> m_startedEffects = new BetterList<string>();
}
