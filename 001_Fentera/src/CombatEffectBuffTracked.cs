using UnityEngine;

/// <summary>
/// Holds its effects on the target until the tracked effect has been applied more than Value
/// times. Every tracked effect counts its own applications in Amount; the tracked effect is this
/// one unless another is set.
/// </summary>
public class CombatEffectBuffTracked : CombatEffectBuff
{
    #region Inspector Variables

    [SerializeField]
    private CombatEffectBuffTracked m_trackEffect;
    [SerializeField]
    private float m_value;

    #endregion

    #region Member Variables

    private float m_amount;

    #endregion

    #region Properties

    /// <summary>
    /// The effect whose Amount ends the buff.
    /// </summary>
    public CombatEffectBuffTracked TrackEffect
    {
        get { return m_trackEffect != null ? m_trackEffect : this; }
    }

    /// <summary>
    /// How often this effect took hold.
    /// </summary>
    public float Amount
    {
        get { return m_amount; }
    }

    /// <summary>
    /// The buff ends once the tracked effect's Amount goes past this value.
    /// </summary>
    public float Value
    {
        get { return m_value; }
    }

    #endregion

    #region CombatEffect

    protected override bool OnApply(ApplyContext a_context)
    {
        bool applied = base.OnApply(a_context);
        if (applied)
        {
            m_amount += 1.0f;
        }
        return applied;
    }

    #endregion

    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffTracked(this, a_targetController);
    }

    #endregion
}
