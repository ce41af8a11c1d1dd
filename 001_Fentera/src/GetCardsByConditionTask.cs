/*
 * Condition-based card search whose card type comes from a blackboard parameter, read again each
 * time the base asks for it.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Get Card(s) By Condition")]
[Category("Card")]
public class GetCardsByConditionTask : GetCardsByConditionBaseTask {

	[SerializeField, HideInInspector]
	public BBParameter<CardType> m_cardType = new BBParameter<CardType>();

	public GetCardsByConditionTask() {
	}

	protected override CardType CardType {
		get {
			return m_cardType.value;
		}
	}
}
