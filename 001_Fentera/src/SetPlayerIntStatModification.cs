/*
 * Applies the chosen operation, with a blackboard float, to an int stat modification's difference,
 * working in float and converting back to int by the chosen rounding mode.
 */
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Player Stats")]
[Name("Set Modifications (Int)")]
public class SetPlayerIntStatModification : SetPlayerStatModification<int> {

    protected override int DoOperation(int a_value) {
        // Widening to float lets ratios and fractional modifiers keep their fractions until Round.
        float existingValue = a_value;
        switch (m_operation) {
            case Operation.Set:
                // Set ignores the current difference, and a fractional modifier is still rounded
                // below.
                existingValue = m_modifier.value;
                break;
            case Operation.Multiply:
                existingValue *= m_modifier.value;
                break;
            case Operation.Add:
                existingValue += m_modifier.value;
                break;
            case Operation.Subtract:
                existingValue -= m_modifier.value;
                break;
            case Operation.Min:
                existingValue = Mathf.Min(existingValue, m_modifier.value);
                break;
            case Operation.Max:
                existingValue = Mathf.Max(existingValue, m_modifier.value);
                break;
            case Operation.AddRatio:
                // Example: AddRatio on 7 with 0.5 gives 10.5, which Round then turns into an int.
                existingValue += existingValue * m_modifier.value;
                break;
            case Operation.SubtractRatio:
                existingValue -= existingValue * m_modifier.value;
                break;
            default:
                // Enum values without a case throw rather than returning the input.
                throw new System.NotSupportedException();
        }
        return Round(existingValue);
    }

    private int Round(float a_value) {
        switch (m_rounding) {
            case Rounding.None:
                // The cast truncates toward zero: 2.7 gives 2 and -2.7 gives -2, whereas Floor
                // gives -3.
                return (int)a_value;
            case Rounding.Floor:
                return Mathf.FloorToInt(a_value);
            case Rounding.Ceiling:
                return Mathf.CeilToInt(a_value);
            case Rounding.Round:
                // Exact halves go to the even integer: 10.5 gives 10 and 11.5 gives 12.
                return Mathf.RoundToInt(a_value);
            default:
                throw new System.NotSupportedException();
        }
    }
}
