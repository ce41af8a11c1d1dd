using UnityEngine;

/// <summary>
/// Changes a combat value (damage, health, a duration) that a source brings to bear on a target:
/// the value is multiplied by m_multiplier, then m_offset is added. With m_onlyOpponents set the
/// change applies only between opponents.
/// </summary>
public class CombatModifier : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField]
    private float m_multiplier = 1.0f;
    [SerializeField]
    private float m_offset;
    [SerializeField]
    private bool m_onlyOpponents;

    #endregion

    #region Static Functions

    /// <summary>
    /// Applies a_modifier (when there is one) to a_value.
    /// </summary>
    public static void Modify(CombatModifier a_modifier, Targetable a_source, Targetable a_target, ref float a_value)
    {
        if (a_modifier != null && a_modifier.isActiveAndEnabled)
        {
            a_modifier.Modify(a_source, a_target, ref a_value);
        }
    }

    #endregion

    #region Private Functions

    private void Modify(Targetable a_source, Targetable a_target, ref float a_value)
    {
        if (m_onlyOpponents && (a_source == null || a_target == null || !a_source.IsEnemy(a_target)))
        {
            return;
        }

        a_value = a_value * m_multiplier + m_offset;
    }

    #endregion
}
