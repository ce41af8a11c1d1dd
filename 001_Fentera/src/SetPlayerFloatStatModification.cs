/*
 * Applies the chosen operation, with a blackboard float, to a float stat modification's difference
 * and then rounds by the chosen mode; the base task stores the result back as Diff.
 */
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Player Stats")]
[Name("Set Modifications (Float)")]
public class SetPlayerFloatStatModification : SetPlayerStatModification<float> {

    protected override float DoOperation(float a_value) {
        float existingValue = a_value;
        switch (m_operation) {
            case Operation.Set:
                // Set discards the incoming difference entirely.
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
            // AddRatio scales by one plus the modifier: 40 with 0.25 becomes 40 + 10 = 50.
            case Operation.AddRatio:
                existingValue += existingValue * m_modifier.value;
                break;
            // SubtractRatio scales by one minus the modifier: 40 with 0.25 becomes 40 - 10 = 30.
            case Operation.SubtractRatio:
                existingValue -= existingValue * m_modifier.value;
                break;
            default:
                // Enum values without a case throw instead of passing the value through.
                throw new System.NotSupportedException();
        }

        // Rounding runs after every operation, Set included.
        return Round(existingValue);
    }

    private float Round(float a_value) {
        switch (m_rounding) {
            // None keeps the fraction: 2.6 stays 2.6, while Floor gives 2, Ceiling gives 3 and
            // Round gives 3.
            case Rounding.None:
                return a_value;
            case Rounding.Floor:
                return Mathf.Floor(a_value);
            case Rounding.Ceiling:
                return Mathf.Ceil(a_value);
            case Rounding.Round:
                // Unity's Round sends exact halves to the even number, so 2.5 gives 2 and 3.5
                // gives 4.
                return Mathf.Round(a_value);
            default:
                throw new System.NotSupportedException();
        }
    }
}
