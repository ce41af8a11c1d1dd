/*
 * Base for tasks that set one part of a modifiable int stat. The int result of valueB combined
 * with valueC by SecondOperation is applied to the current value through Operation.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using UnityEngine;

public abstract class SetModifiableIntTaskTemplate : ActionTask {

	public abstract string ValueAString { get; }
	public enum ModifiableType {
		Base,
		Offset,
		Multiplier
	}

	/// <summary>
	/// Selects Base, Offset or Multiplier for subclasses; nothing here uses it.
	/// </summary>
	public ModifiableType Modifiable;

	public OperationMethod Operation;
	public OperationMethod SecondOperation = OperationMethod.Add;

	public BBParameter<int> valueB;
	public BBParameter<int> valueC;

	protected override string info {
		get {
			string opStr = ValueAString + OperationTools.GetOperationEqualsString(Operation) + valueB;

			if (SecondOperation == OperationMethod.Add || SecondOperation == OperationMethod.Subtract) {
				// A zero literal added or subtracted is hidden from the summary because it has no
				// effect.
				if (!valueC.useBlackboard && valueC.value == 0) {
					return opStr;
				}
			}

			return opStr + OperationTools.GetOperationString(SecondOperation) + valueC;
		}
	}

	protected int Operate(int a_value) {
		int operationResult = OperationTools.Operate(valueB, valueC, SecondOperation);
		// Example: valueB 6, valueC 2 and Add give 8; Operation Multiply on 3 then yields 24.
		return OperationTools.Operate(a_value, operationResult, Operation);
	}

	/// <summary>
	/// Called by subclasses after storing; it ends the action as a success.
	/// </summary>
	protected void OnSetComplete() {
		EndAction(true);
	}

}
