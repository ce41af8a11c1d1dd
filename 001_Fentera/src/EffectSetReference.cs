/*
 * Stands in for several interchangeable EffectSets and picks one by the model's Seed modulo the
 * array length, so a given model always lands on the same variant. Init and Done go to every
 * non-null set, warning about null entries. Trigger, Query and Enumerate go only to the chosen
 * set. CalculateSeedMax reports the largest variant count reachable through nested references.
 */
using System.Collections.Generic;
using UnityEngine;

// 	This effect component will deffer requests based on the EffectSetReferences to one of one or more
//	effect set components. The kernel of this is to encapsulate similiar, but varied effects sets behind one
//	EffectSetReference component reference... i.e. firing effects might deffer to one of several effect sets
//	chosen by the model's seed.

public class EffectSetReference : MonoBehaviour, IEffect
{
	/// <summary>
	/// Despite the tooltip, the choice is not random: it is fixed by the model's seed.
	/// </summary>
	[SerializeField]
	[Tooltip("Chooses one of these at random")]
	private EffectSet[] m_effectSets;

	public EffectSet[] EffectSets
	{
		get { return m_effectSets; }
	}

	public void Init()
	{
		if (m_effectSets == null)
		{
			return;
		}

		for (int i=0; i < m_effectSets.Length; ++i)
		{
			EffectSet set = m_effectSets[i];

			if (set == null)
			{
				Debug.LogWarning(DebugUtils.GetGameObjectPathAndName(gameObject, null) + " Empty effect set ref", this);
				continue;
			}

			set.Init();
		}
	}

	public void Done()
	{
		if (m_effectSets == null)
		{
			return;
		}

		for(int i=0; i < m_effectSets.Length; ++i)
		{
			EffectSet set = m_effectSets[i];

			if(set == null)
			{
				Debug.LogWarning(DebugUtils.GetGameObjectPathAndName(gameObject, null) + " Empty effect set ref", this);
				continue;
			}

			set.Done();
		}
	}

	public void Trigger(string a_event, Model a_model, EffectContext? a_context, EffectController.EffectChannel a_channelsTriggered = EffectController.EffectChannel.None)
	{
		EffectSet[] effectSets = m_effectSets;
		int numEffectSets = effectSets == null ? 0 : effectSets.Length;

		if (numEffectSets == 0)
		{
			return;
		}

		int index = 0;

		// With one set the seed is not read at all and index 0 is used.
		if (numEffectSets != 1)
		{
			int seed = a_model.Seed;
			// For example, seed 7 with three sets gives index 1.
			index = seed % numEffectSets;
		}

		m_effectSets[index].Trigger(a_event, a_model, a_context, a_channelsTriggered);
	}

	public void Query(string a_event, Model a_model, List<Effect> a_effects, EffectController.EffectChannel a_channelsTriggered = EffectController.EffectChannel.None)
	{
		if (m_effectSets == null || m_effectSets.Length == 0)
		{
			return;
		}

		int index = 0;
		if (m_effectSets.Length != 1)
		{
			int seed = a_model.Seed;
			index = seed % m_effectSets.Length;
		}

		m_effectSets[index].Query(a_event, a_model, a_effects, a_channelsTriggered);
	}

	public void CalculateSeedMax(ref int a_seedMax)
	{
		if (m_effectSets == null || m_effectSets.Length == 0)
		{
			return;
		}

		// For example, three sets where one references a five-entry reference gives 5, enough
		// range to reach every variant at any depth.
		a_seedMax = Mathf.Max(a_seedMax, m_effectSets.Length);

		for (int i = 0; i < m_effectSets.Length; ++i)
		{
			EffectSet effectSet	= m_effectSets[i];
			// Unity's bool conversion skips null or destroyed sets.
			if (effectSet)
			{
				effectSet.CalculateSeedMax(ref a_seedMax);
			}
		}
	}

	public void Enumerate(Model a_model, List<EffectSet> a_effectSets)
	{
		if (m_effectSets == null || m_effectSets.Length == 0)
		{
			return;
		}

		int index = 0;
		if (m_effectSets.Length != 1)
		{
			int seed = a_model.Seed;
			index = seed % m_effectSets.Length;
		}

		m_effectSets[index].Enumerate(a_model, a_effectSets);
	}
}
