/*
 * Tells the token manager to float or to land challenge tokens, based on the serialized mode, and
 * then ends at once. The info text names the chosen mode.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Float Challenge Tokens")]
[Category("Challenge")]
public class FloatChallengeTokenTask : ActionTask {
	public enum InternalFloatType {
		FloatTokens,
		LandTokens
	}

	[SerializeField, HideInInspector]
	public InternalFloatType m_floatType;

	protected override string info {
		get {
			return (m_floatType == InternalFloatType.FloatTokens ? "Float challenge tokens" : "Land challenge tokens");
		}
	}

	protected override void OnExecute() {
		TokenManager.Instance.FloatChallengeTokens(m_floatType == InternalFloatType.FloatTokens);

		EndAction();
	}
}
