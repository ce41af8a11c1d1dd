using UnityEngine;

/// <summary>
/// Holds its effects on the target for a time, then posts ElapseEvent on the target. The player
/// may be given a duration of its own.
/// </summary>
public class CombatEffectBuffTimed : CombatEffectBuff
{
    #region Inspector Variables

    [SerializeField]
    private float m_duration = 1.0f;
    [SerializeField]
    private float m_playerDuration;
    [SerializeField]
    private string m_elapseEvent;

    #endregion

    #region Properties

    /// <summary>
    /// The combat event posted on the target when the time is up; none when empty.
    /// </summary>
    public string ElapseEvent
    {
        get { return m_elapseEvent; }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Seconds the buff lasts on a_target; zero or less lasts for ever.
    /// </summary>
    public float GetDuration(Targetable a_target)
    {
        if (m_playerDuration > 0.0f && a_target != null && a_target.Controller is PlayerController)
        {
            return m_playerDuration;
        }
        return m_duration;
    }

    #endregion

    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffTimed(this, a_targetController);
    }

    #endregion
}
