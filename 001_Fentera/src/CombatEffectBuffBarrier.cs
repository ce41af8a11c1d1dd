using UnityEngine;

/// <summary>
/// Puts a barrier on the target that soaks up Amount damage before it breaks, or until Duration
/// runs out.
/// </summary>
public class CombatEffectBuffBarrier : CombatEffectBuff
{
    #region Inspector Variables

    [SerializeField]
    private float m_duration;
    [SerializeField]
    private float m_amount;

    #endregion

    #region Properties

    /// <summary>
    /// Seconds the barrier holds; zero or less holds until it breaks.
    /// </summary>
    public float Duration
    {
        get { return m_duration; }
    }

    /// <summary>
    /// The damage the barrier absorbs.
    /// </summary>
    public float Amount
    {
        get { return m_amount; }
    }

    #endregion

    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffBarrier(this, a_targetController);
    }

    #endregion
}
