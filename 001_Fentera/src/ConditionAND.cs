/*
 * Gathers its fellow conditions once, on first use, and answers both Check and StimulusMode from
 * that fixed array.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passes when every condition beside it on its object and on its direct children passes; passes
/// when it holds none.
/// </summary>
public class ConditionAND : Condition
{
	/// <summary>
	/// Filled lazily and never refreshed, so conditions added or removed afterwards are not seen.
	/// </summary>
	private Condition[] m_conditions;

	public override Stimulus.Mode StimulusMode
	{
		get
		{
			Condition[] conditions = Conditions;
			if (conditions.Length == 0)
			{
				return Stimulus.Mode.None;
			}

			Stimulus.Mode mode = conditions[0].StimulusMode;
			for (int i = 1; i < conditions.Length; ++i)
			{
				// Modes are folded left to right with Stimulus.CombineModes, starting from the
				// first condition's mode.
				mode = Stimulus.CombineModes(mode, conditions[i].StimulusMode);
			}
			return mode;
		}
	}

	private Condition[] Conditions
	{
		get
		{
			if (m_conditions == null)
			{
				m_conditions = CollectConditions();
			}
			return m_conditions;
		}
	}

	public override bool Check()
	{
		Condition[] conditions = Conditions;
		for (int i = 0; i < conditions.Length; ++i)
		{
			Condition condition = conditions[i];
			// Disabled conditions are skipped, so they count as passing; the first failure ends
			// the loop.
			if (condition.enabled && !condition.Check())
			{
				return false;
			}
		}
		return true;
	}

	private Condition[] CollectConditions()
	{
		List<Condition> conditions = new List<Condition>();

		Condition[] siblings = GetComponents<Condition>();
		for (int i = 0; i < siblings.Length; ++i)
		{
			if (!ReferenceEquals(siblings[i], this))
			{
				conditions.Add(siblings[i]);
			}
		}

		for (int childIdx = 0; childIdx < transform.childCount; ++childIdx)
		{
			// Only direct children are searched; a grandchild's conditions count only through a
			// condition on its parent child, such as another ConditionAND.
			conditions.AddRange(transform.GetChild(childIdx).GetComponents<Condition>());
		}

		return conditions.ToArray();
	}
}
