/*
 * Base for one step of a trap's sequence: subclasses supply Process, and ProcessPhase wraps it
 * with start and stop effects from the parent trap's effect set. While the phase runs, it listens
 * to the trap model's animation events and remembers the effects they start by tag. At the end it
 * triggers each remembered tag with a "_stop" suffix, then plays the stop effect. The model and
 * effect set are looked up once per run and reused for the cleanup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fentera;

public abstract class TrapPhase : MonoBehaviour
{
    [SerializeField]
    private string m_startEffect;

    [SerializeField]
    private string m_stopEffect;

    protected abstract IEnumerator Process();

    protected Trap Trap
    {
        get { return ObjectUtils.GetParent<Trap>( this.transform.parent ); }
    }

    private Model Model
    {
        get { return ModelUtils.GetModel<Trap>(this.Trap); }
    }

    private EffectSet EffectSet
    {
        get { return EffectUtils.GetEffectSet<Trap>(this.Trap); }
    }

    private List<string> m_startedEffects = new List<string>();

    protected virtual void Awake()
    {

    }

    public IEnumerator ProcessPhase()
    {
        Model model = this.Model;
        EffectSet effectSet = this.EffectSet;

        // Without both a model and an effect set, no events are hooked and no effects play, but
        // Process still runs.
        if( model != null && effectSet != null )
        {
	        if( model.AnimatorProxy != null )
	        {
	            AnimatorEvents animatorEvents = AnimatorEvents.Get(model.AnimatorProxy);
	            animatorEvents.OnAnimationEvent += OnAnimationEvent;
	        }

	        if( !string.IsNullOrEmpty(m_startEffect) )
	        {
	            effectSet.Trigger(m_startEffect, model, null, EffectController.EffectChannel.None);
	        }
        }

        // Process is stepped by hand and each yielded value is passed up, so waits such as
        // WaitForSeconds reach the coroutine that started this one.
        IEnumerator process = Process();
        while (process.MoveNext())
        {
            yield return process.Current;
        }

		if( model != null && effectSet != null )
        {
	        if( model.AnimatorProxy != null )
	        {
	            AnimatorEvents animatorEvents = AnimatorEvents.Get(model.AnimatorProxy);
	            animatorEvents.OnAnimationEvent -= OnAnimationEvent;
	        }

	        for (int i = 0; i < m_startedEffects.Count; ++i)
	        {
	            string startedEffect = m_startedEffects[i];
	            effectSet.Trigger(startedEffect + "_stop", model, null, EffectController.EffectChannel.None);
	        }

	        m_startedEffects.Clear();

	        if( !string.IsNullOrEmpty(m_stopEffect) )
	        {
	            effectSet.Trigger(m_stopEffect, model, null, EffectController.EffectChannel.None);
	        }
        }
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        string functionName = a_animationEvent.stringParameter;

        // Only events whose string parameter starts with "effect_" are handled; all others are
        // ignored.
        if (functionName.StartsWith("effect_"))
        {
            Model model = ModelUtils.GetModel(Trap);
            EffectSet effectSet = EffectUtils.GetEffectSet(Trap);

            EffectEventInfo effectEvent = EffectEventRegistry.Get(functionName);
            effectSet.Trigger(effectEvent.Name, model, null, EffectController.EffectChannel.None);

            bool start;
            switch (effectEvent.Type)
            {
                case EffectEventType.Default:
                    // For plain events, a nonzero float parameter marks a start: a value of 1 adds
                    // the tag, and 0 does not.
                    start = a_animationEvent.floatParameter != 0.0f;
                    break;

                case EffectEventType.Start:
                    start = true;
                    break;

                case EffectEventType.Stop:
                    start = false;
                    // Removes one matching tag, so a tag that was started twice needs two stops.
                    m_startedEffects.Remove(effectEvent.Tag);
                    break;

                default:
                    throw new System.NotSupportedException();
            }

            if (start)
            {
                m_startedEffects.Add(effectEvent.Tag);
            }
        }
    }
}
