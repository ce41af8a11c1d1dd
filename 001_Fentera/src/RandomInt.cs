/*
 * Blackboard action that stores a random integer from m_min to m_max in m_result and ends at once.
 * Its info text shows a bold "?" for any parameter that is null.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ Blackboard")]
public class RandomInt : ActionTask
{
	// VARIABLES: -------------------------------------------------------------------

	[SerializeField][HideInInspector] public BBParameter<int> m_result = default(BBParameter<int>);
	[SerializeField][HideInInspector] public BBParameter<int> m_min = 0;
	[SerializeField][HideInInspector] public BBParameter<int> m_max = 0;

	// PROPERTIES: ------------------------------------------------------------------

	protected override string info
	{
		get
		{  
			string min = "<b>?</b>";
			if (m_min != null)
			{
				min = m_min.ToString();
			}
			
			string max = "<b>?</b>";
			if (m_max != null)
			{
				max = m_max.ToString();
			}

			string result = "<b>?</b>";
			if (m_result != null)
			{
				result = m_result.ToString();
			}

			string output = string.Format("Store random int between {0} and {1} in {2}", min, max, result);
			return output;
		}
	}

	// METHODS: --------------------------------------------------------------------

	protected override void OnExecute()
	{
		// The integer overload of Random.Range excludes the maximum: min 1 and max 3 gives only 1
		// or 2. When min equals max, as with the defaults of 0 and 0, the result is min.
		int value = UnityEngine.Random.Range(this.m_min.value, this.m_max.value);
		if (this.m_result != null)
		{
			this.m_result.value = value;
		}
		this.EndAction();
	}
}
