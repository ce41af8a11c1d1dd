/*
 * Base for tasks that set one part of a modifiable float stat. valueB and valueC are merged by
 * SecondOperation, and the result is applied to the current value with Operation.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using UnityEngine;

public abstract class SetModifiableFloatTaskTemplate : ActionTask {

	public abstract string ValueAString { get; }
	public enum ModifiableType {
		Base,
		Offset,
		Multiplier
	}

	/// <summary>
	/// Records which part of the stat, Base, Offset or Multiplier, a subclass targets; this class
	/// never reads it.
	/// </summary>
	public ModifiableType Modifiable;

	public OperationMethod Operation;
	public OperationMethod SecondOperation = OperationMethod.Add;

	public BBParameter<float> valueB;
	public BBParameter<float> valueC;

	protected override string info {
		get {
			string opStr = ValueAString + OperationTools.GetOperationEqualsString(Operation) + valueB;

			if (SecondOperation == OperationMethod.Add || SecondOperation == OperationMethod.Subtract) {
				// A literal zero under Add or Subtract cannot change the result, so the summary
				// omits it.
				if (!valueC.useBlackboard && valueC.value == 0f) {
					return opStr;
				}
			}

			return opStr + OperationTools.GetOperationString(SecondOperation) + valueC;
		}
	}

	protected float Operate(float a_value) {
		float operationResult = OperationTools.Operate(valueB, valueC, SecondOperation);
		// Example: valueB 4, valueC 1 and Subtract give 3; Operation Add on 10 then yields 13.
		return OperationTools.Operate(a_value, operationResult, Operation);
	}

	/// <summary>
	/// Ends the action as a success after the subclass writes the value.
	/// </summary>
	protected void OnSetComplete() {
		EndAction(true);
	}
}
