using System.Collections.Generic;
using UnityEngine;

namespace Fentera
{
	/// <summary>
	/// The root of a character's actions. The order of the actions below it is their priority:
	/// the first one in the hierarchy comes first (0) and can't be interrupted by the ones after it.
	/// </summary>
	public class ActionTree : MonoBehaviour
	{
		private List<Action> m_actions;

		public int GetPriority(Action a_action)
		{
			if (m_actions == null)
			{
				m_actions = new List<Action>(GetComponentsInChildren<Action>(true));
			}

			int index = m_actions.IndexOf(a_action);
			if (index < 0)
			{
				// Actions added later go after the ones the tree started with
				m_actions.Add(a_action);
				index = m_actions.Count - 1;
			}
			return index;
		}
	}
}
