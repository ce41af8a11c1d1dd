/*
 * Blackboard action that stores a random float between m_min and m_max in m_result and ends at
 * once. Its info text shows a bold "?" for any parameter that is null.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ Blackboard")]
public class RandomFloat : ActionTask
{
	// VARIABLES: -------------------------------------------------------------------

	[SerializeField][HideInInspector] public BBParameter<float> m_result = default(BBParameter<float>);
	[SerializeField][HideInInspector] public BBParameter<float> m_min = 0.0f;
	[SerializeField][HideInInspector] public BBParameter<float> m_max = 0.0f;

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

			string output = string.Format("Store random float between {0} and {1} in {2}", min, max, result);
			return output;
		}
	}

	// METHODS: --------------------------------------------------------------------

	protected override void OnExecute()
	{
		// The float overload of Random.Range includes both ends: min 1 and max 3 can give any
		// value from 1.0 to 3.0, and the defaults of 0 and 0 always give 0.
		float value = UnityEngine.Random.Range(this.m_min.value, this.m_max.value);
		// The value is still drawn when m_result is null; it is just not stored anywhere.
		if (this.m_result != null)
		{
			this.m_result.value = value;
		}
		this.EndAction();
	}
}
