using UnityEngine;

/// <summary>
/// Holds its effects on the target until Duration runs out or the target lands a hit.
/// </summary>
public class CombatEffectBuffPacifist : CombatEffectBuff
{
    #region Inspector Variables

    [SerializeField]
    private float m_duration;

    #endregion

    #region Properties

    /// <summary>
    /// Seconds the buff lasts; zero or less lasts until the hit that ends it.
    /// </summary>
    public float Duration
    {
        get { return m_duration; }
    }

    #endregion

    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffPacifist(this, a_targetController);
    }

    #endregion
}
