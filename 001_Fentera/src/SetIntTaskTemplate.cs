/*
 * Base for int-setting tasks. valueB and valueC are first merged by SecondOperation, and the
 * merged value is applied to the current int through Operation.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using UnityEngine;

public abstract class SetIntTaskTemplate : ActionTask {

	public abstract string ValueAString { get; }

	public OperationMethod Operation;
	public OperationMethod SecondOperation = OperationMethod.Add;

	public BBParameter<int> valueB;
	public BBParameter<int> valueC;

	protected override string info {
		get {
			string opStr = ValueAString + OperationTools.GetOperationEqualsString(Operation) + valueB;

			if (SecondOperation == OperationMethod.Add || SecondOperation == OperationMethod.Subtract) {
				// A literal zero with Add or Subtract is a no-op, so only the first operation is
				// shown.
				if (!valueC.useBlackboard && valueC.value == 0) {
					return opStr;
				}
			}

			return opStr + OperationTools.GetOperationString(SecondOperation) + valueC;
		}
	}

	protected int Operate(int a_value) {
		// Example: valueB 2, valueC 3 and Multiply give 6; Operation Subtract on 10 then yields 4.
		int operationResult = OperationTools.Operate(valueB, valueC, SecondOperation);
		return OperationTools.Operate(a_value, operationResult, Operation);
	}

	/// <summary>
	/// Ends the action as a success once the subclass has stored the value.
	/// </summary>
	protected void OnSetComplete() {
		EndAction(true);
	}

}
