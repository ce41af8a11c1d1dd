/*
 * Indexes the Effect components on this object's immediate children by event name, in three
 * dictionaries split by channel (visual, audio, unassigned), and fires or lists them when an event
 * arrives. Init must run first: it builds the dictionaries and collects child EffectSetReference
 * components, initialising the sets they point at. Trigger and Query try this set's channels in a
 * fixed order and build a channel mask of what has already handled the event. They pass that mask
 * on through the references so nested sets skip channels that were already served. Done undoes
 * Init down the same reference chain.
 */
using System.Collections.Generic;

//================================================================================
/// <summary>
/// Maintains a set of effects attached to an object.
/// Events can be triggered, spawning these effects.
/// </summary>
//--------------------------------------------------------------------------------
public class EffectSet : UnityEngine.MonoBehaviour
{
	//================================================================================
	/// <summary>
	/// Called when the 'TriggerDelegate' event has triggered.
	/// </summary>
	//--------------------------------------------------------------------------------
	public delegate void TriggerDelegate(EffectSet a_effectSet, string a_event, Model a_model, bool a_found);

	/// <summary>
	/// Static, so one listener is shared by every EffectSet; assigning the property replaces any
	/// earlier listener rather than adding to it.
	/// </summary>
	private static TriggerDelegate m_onTriggered = null;

	/// <summary>
	/// Each dictionary stays null until an effect of that channel is indexed, so null means this
	/// set has no effects on that channel; the three also drive HasBeenInitialised.
	/// </summary>
	private Dictionary<string, List<Effect>> m_effectsByEventVisual = null;
	private Dictionary<string, List<Effect>> m_effectsByEventAudio = null;
	private Dictionary<string, List<Effect>> m_effectsByEventUnassigned = null;

	/// <summary>
	/// Null when no child carries an EffectSetReference; otherwise holds each reference once, in
	/// child order.
	/// </summary>
	private List<EffectSetReference> m_referencedEffectSets = null;

	//================================================================================
	/// <summary>
	/// Called when the 'TriggerDelegate' event has triggered.
	/// </summary>
	/// <value>The trigger delegate.</value>
	//--------------------------------------------------------------------------------
	public static TriggerDelegate OnTriggered
	{
		get { return m_onTriggered; }
		set { m_onTriggered = value; }
	}

	//================================================================================
	/// <summary>
	/// Gets a flag indicating whether the effect set has been initialised.
	/// </summary>
	/// <value><c>true</c> if this instance has been initialised; otherwise, <c>false</c>.</value>
	//--------------------------------------------------------------------------------
	public bool HasBeenInitialised
	{
		// Initialisation is read from the dictionaries, so a set whose children carry only
		// references and no effects with event names reports false and rebuilds its reference list
		// on every Init call.
		get { return m_effectsByEventVisual != null || m_effectsByEventAudio != null || m_effectsByEventUnassigned != null; }
	}

	//================================================================================
	/// <summary>
	/// Initialises this instance.
	/// </summary>
	//--------------------------------------------------------------------------------
	public void Init()
	{
		// Once any dictionary exists, further Init calls do nothing until Done clears them.
		if (HasBeenInitialised == true)
		{
			return;
		}

		// Cleared before the scan so the reference list is rebuilt from the current children.
		m_referencedEffectSets = null;

		// Iterating a Transform visits only its direct children, so effects on grandchildren are
		// not indexed here.
		foreach (UnityEngine.Transform child in transform)
		{
			Effect[] effects = child.GetComponents<Effect>();
			foreach (Effect effect in effects)
			{
				// Each effect is filed under both its start and its stop event; the helper skips a
				// null or empty event name.
				AddEffectToEventDictionary(effect, effect.StartEvent);
				AddEffectToEventDictionary(effect, effect.StopEvent);
			}

			EffectSetReference effectSetRef = child.GetComponent<EffectSetReference>();
			// The Contains check keeps a reference from being initialised and listed twice.
			if (effectSetRef != null && (m_referencedEffectSets == null || !m_referencedEffectSets.Contains(effectSetRef)))
			{
				// The referenced sets are initialised before this set forwards any Trigger or
				// Query to them.
				effectSetRef.Init();

				if (m_referencedEffectSets == null)
				{
					m_referencedEffectSets = new List<EffectSetReference>();
				}

				m_referencedEffectSets.Add(effectSetRef);
			}
		}
	}

	//================================================================================
	/// <summary>
	/// Deinitialises this instance.
	/// </summary>
	//--------------------------------------------------------------------------------
	public void Done()
	{
		// Deinitialisation recurses through the references first, mirroring Init.
		if (m_referencedEffectSets != null)
		{
			for (int i=0; i < m_referencedEffectSets.Count; ++i)
			{
				m_referencedEffectSets[i].Done();
			}
		}

		// Nulling all three dictionaries makes HasBeenInitialised false, so the next Init rebuilds
		// everything.
		m_effectsByEventVisual = null;
		m_effectsByEventAudio = null;
		m_effectsByEventUnassigned = null;

		m_referencedEffectSets = null;
	}

	//================================================================================
	/// <summary>
	/// Triggers the specified event on this instance.
	/// </summary>
	/// <param name="a_event">The event to trigger.</param>
	/// <param name="a_model">The model image.</param>
	//--------------------------------------------------------------------------------
	public void Trigger(string a_event, Model a_model, EffectContext? a_context = null, EffectController.EffectChannel a_channelsTriggered = EffectController.EffectChannel.None)
	{
		// Kept unchanged so the end of the method can tell whether this set itself handled any
		// channel.
		EffectController.EffectChannel originalChannelsTriggered = a_channelsTriggered;

		bool triggeredVisual = false;

		// Visual effects run only if the caller has not already marked Visual; a call forwarded
		// with Visual set skips straight to audio.
		if (m_effectsByEventVisual != null
			&& (a_channelsTriggered & EffectController.EffectChannel.Visual) != EffectController.EffectChannel.Visual)
		{
			triggeredVisual = Trigger(a_event, a_model, a_context, m_effectsByEventVisual, a_channelsTriggered);
			if (triggeredVisual)
			{
				a_channelsTriggered |= EffectController.EffectChannel.Visual;
			}
		}

		bool triggeredAudio = false;
		if (m_effectsByEventAudio != null
			&& (a_channelsTriggered & EffectController.EffectChannel.Audio) != EffectController.EffectChannel.Audio)
		{
			triggeredAudio = Trigger(a_event, a_model, a_context, m_effectsByEventAudio, a_channelsTriggered);
			if (triggeredAudio)
			{
				a_channelsTriggered |= EffectController.EffectChannel.Audio;
			}
		}

		// True only when this set added a channel. Incoming None with visual firing gives Visual,
		// so true; incoming Visual with no audio match gives false even though visual fired
		// further up.
		bool found = originalChannelsTriggered != a_channelsTriggered;

		// The callback runs whether or not anything fired, and before the references are visited;
		// each nested set reached through a reference runs it again.
		if (m_onTriggered != null)
		{
			m_onTriggered(this, a_event, a_model, found);
		}

		// Trigger consults only visual and audio, so once both are marked the references have
		// nothing to add; unassigned effects are only ever returned by Query.
		if (a_channelsTriggered == (EffectController.EffectChannel.Audio | EffectController.EffectChannel.Visual))
		{
			return;
		}

		if (m_referencedEffectSets == null)
		{
			return;
		}

		List<EffectSetReference> referencedEffectSets = m_referencedEffectSets;

		int count = referencedEffectSets.Count;
		for (int i = 0; i < count; ++i)
		{
			// Each reference picks one of its sets by the model's seed and receives the mask
			// including what this set fired.
			referencedEffectSets[i].Trigger(a_event, a_model, a_context, a_channelsTriggered);
		}
	}

	//================================================================================
	/// <summary>
	/// Triggers the specified event on this instance.
	/// </summary>
	/// <param name="a_event">The event to trigger.</param>
	/// <param name="a_model">The model image.</param>
	/// <param name="a_context">Context that the effect was triggered in.</param>
	//--------------------------------------------------------------------------------
	private static bool Trigger(string a_event, Model a_model, EffectContext? a_context, Dictionary<string, List<Effect>> a_dictionary, EffectController.EffectChannel a_channelsTriggered)
	{
		List<Effect> effects;
		// An event this channel has never indexed reports false, leaving the caller's mask
		// unchanged.
		if (a_dictionary.TryGetValue(a_event, out effects) == false)
		{
			return false;
		}

		int count = effects.Count;
		for (int i = 0; i < count; ++i)
		{
			Effect effect = effects[i];
			effect.Trigger(a_event, a_model, a_context, a_channelsTriggered);
		}

		// Lists are only created when an effect is added to them, so a found list is non-empty and
		// this returns true.
		return effects.Count > 0;
	}

	//================================================================================
	/// <summary>
	/// Query can be used to fetch a list of any matching effects.
	/// </summary>
	/// <param name="a_event">The event to search.</param>
	/// <param name="a_model">The model image.</param>
	/// <param name="a_effects">A list to receive any matching effects.</param>
	//--------------------------------------------------------------------------------
	public void Query(string a_event, Model a_model, List<Effect> a_effects, EffectController.EffectChannel a_channelsTriggered = EffectController.EffectChannel.None)
	{
		List<Effect> effects;
		int j;
		Effect effect;

		// The same channel skipping as Trigger, but the channel is marked as soon as the event key
		// exists, and the unassigned channel is also covered.
		if (m_effectsByEventVisual != null
			&& (a_channelsTriggered & EffectController.EffectChannel.Visual) != EffectController.EffectChannel.Visual
			&& m_effectsByEventVisual.TryGetValue(a_event, out effects) == true)
		{
			a_channelsTriggered |= EffectController.EffectChannel.Visual;

			for (j=0; j < effects.Count; ++j)
			{
				effect = effects[j];

				// Contains keeps each effect in the caller's list once, even when several sets or
				// channels share it.
				if (a_effects.Contains(effect) == false)
				{
					a_effects.Add(effect);
				}
			}
		}

		if (m_effectsByEventAudio != null
			&& (a_channelsTriggered & EffectController.EffectChannel.Audio) != EffectController.EffectChannel.Audio
			&& m_effectsByEventAudio.TryGetValue(a_event, out effects) == true)
		{
			a_channelsTriggered |= EffectController.EffectChannel.Audio;

			for (j=0; j < effects.Count; ++j)
			{
				effect = effects[j];

				if (a_effects.Contains(effect) == false)
				{
					a_effects.Add(effect);
				}
			}
		}

		if (m_effectsByEventUnassigned != null
			&& (a_channelsTriggered & EffectController.EffectChannel.Unassigned) != EffectController.EffectChannel.Unassigned
			&& m_effectsByEventUnassigned.TryGetValue(a_event, out effects) == true)
		{
			a_channelsTriggered |= EffectController.EffectChannel.Unassigned;

			int count = effects.Count;

			for (int i = 0; i < count; ++i)
			{
				effect = effects[i];

				if (a_effects.Contains(effect) == false)
				{
					a_effects.Add(effect);
				}
			}
		}

		// Stops only when all three channels are marked; otherwise the seed-chosen nested sets may
		// still contribute.
		if (a_channelsTriggered == (EffectController.EffectChannel.Audio | EffectController.EffectChannel.Visual | EffectController.EffectChannel.Unassigned))
		{
			return;
		}

		if (m_referencedEffectSets == null)
		{
			return;
		}

		for (int i=0; i < m_referencedEffectSets.Count; ++i)
		{
			m_referencedEffectSets[i].Query(a_event, a_model, a_effects, a_channelsTriggered);
		}
	}

	//================================================================================
	/// <summary>
	/// Calculates the largest seed modulus across the referenced effect sets.
	/// </summary>
	/// <param name="a_seedMax">The running maximum seed modulus.</param>
	//--------------------------------------------------------------------------------
	public void CalculateSeedMax(ref int a_seedMax)
	{
		// This set contributes nothing itself; only references raise the maximum, recursing
		// through nested sets.
		if (m_referencedEffectSets == null)
		{
			return;
		}

		for (int i=0; i < m_referencedEffectSets.Count; ++i)
		{
			m_referencedEffectSets[i].CalculateSeedMax(ref a_seedMax);
		}
	}

	//================================================================================
	/// <summary>
	/// Enumerates the specified effect set and it's deeply referenced effect sets.
	/// </summary>
	/// <param name="a_model">Model.</param>
	/// <param name="a_effectSets">A list to recieve any effect sets.</param>
	//--------------------------------------------------------------------------------
	public void Enumerate(Model a_model, List<EffectSet> a_effectSets)
	{
		// The Contains check both de-duplicates and stops endless recursion when sets reference
		// each other in a loop.
		if (a_effectSets.Contains(this))
		{
			return;
		}

		a_effectSets.Add(this);

		if (m_referencedEffectSets == null)
		{
			return;
		}

		for (int i = 0; i < m_referencedEffectSets.Count; ++i)
		{
			// Each reference follows only the set chosen by the model's seed, so the result lists
			// the sets that model would actually use.
			m_referencedEffectSets[i].Enumerate(a_model, a_effectSets);
		}
	}

	private void AddEffectToEventDictionary(Effect a_effect, string a_event)
	{
		if (string.IsNullOrEmpty(a_event))
		{
			return;
		}

		// The channel checks are ordered: an effect flagged both Visual and Audio is filed only
		// under visual, and one with none of the three flags is not filed anywhere.
		EffectController.EffectChannel channel = a_effect.GetChannels();

		if ((channel & EffectController.EffectChannel.Visual) == EffectController.EffectChannel.Visual)
		{
			if (m_effectsByEventVisual == null)
			{
				m_effectsByEventVisual = new Dictionary<string, List<Effect>>();
			}
			AddEffectToEventDictionary(a_effect, a_event, m_effectsByEventVisual);
		}
		else if ((channel & EffectController.EffectChannel.Audio) == EffectController.EffectChannel.Audio)
		{
			if (m_effectsByEventAudio == null)
			{
				m_effectsByEventAudio = new Dictionary<string, List<Effect>>();
			}
			AddEffectToEventDictionary(a_effect, a_event, m_effectsByEventAudio);
		}
		else if ((channel & EffectController.EffectChannel.Unassigned) == EffectController.EffectChannel.Unassigned)
		{
			if (m_effectsByEventUnassigned == null)
			{
				m_effectsByEventUnassigned = new Dictionary<string, List<Effect>>();
			}
			AddEffectToEventDictionary(a_effect, a_event, m_effectsByEventUnassigned);

			// The warning text depends on whether the effect has a controller assigned.
			if (a_effect.EffectController != null)
			{
				UnityEngine.Debug.LogWarning(DebugUtils.GetGameObjectPathAndName(gameObject, this) + " - '" + a_effect + "' has no channel!", this);
			}
			else
			{
				UnityEngine.Debug.LogWarning(DebugUtils.GetGameObjectPathAndName(gameObject, this) + " - '" + a_effect + "' has no prefab!", this);
			}
		}
	}

	private static void AddEffectToEventDictionary(Effect a_effect, string a_event, Dictionary<string, List<Effect>> a_dictionary)
	{
		List<Effect> effects;
		// Lists are created on first use; an effect whose start and stop events have the same name
		// is added to the same list twice.
		if (a_dictionary.TryGetValue(a_event, out effects) == false)
		{
			effects = new List<Effect>();
			a_dictionary.Add(a_event, effects);
		}
		effects.Add(a_effect);
	}
}
