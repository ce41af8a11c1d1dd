using UnityEngine;

/// <summary>
/// Applies its effects to the target once every Interval seconds, the first time after
/// InitalDelay, and stops after Ticks applications (never, when Ticks is zero).
/// </summary>
public class CombatEffectBuffTicking : CombatEffectBuff
{
    #region Inspector Variables

    [SerializeField]
    private float m_initialDelay;
    [SerializeField]
    private float m_interval = 1.0f;
    [SerializeField]
    private int m_ticks;

    #endregion

    #region Properties

    public float InitalDelay
    {
        get { return m_initialDelay; }
    }

    public float Interval
    {
        get { return m_interval; }
    }

    public int Ticks
    {
        get { return m_ticks; }
    }

    #endregion

    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffTicking(this, a_targetController);
    }

    #endregion
}
