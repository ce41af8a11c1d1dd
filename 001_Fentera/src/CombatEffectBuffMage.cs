using UnityEngine;

/// <summary>
/// Holds its effects on the target while its upper body is idle: they come on after Interval idle
/// seconds and drop while it acts or for DelayAfterHit seconds after it is hit.
/// </summary>
public class CombatEffectBuffMage : CombatEffectBuff
{
    #region Inspector Variables

    [SerializeField]
    private float m_interval = 1.0f;
    [SerializeField]
    private float m_delayAfterHit = 1.0f;

    #endregion

    #region Properties

    public float Interval
    {
        get { return m_interval; }
    }

    public float DelayAfterHit
    {
        get { return m_delayAfterHit; }
    }

    #endregion

    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffMage(this, a_targetController);
    }

    #endregion
}
