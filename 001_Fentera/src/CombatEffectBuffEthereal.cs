using UnityEngine;

/// <summary>
/// Makes the target ethereal (untargetable) until Duration runs out or it lands a hit.
/// </summary>
public class CombatEffectBuffEthereal : CombatEffectBuff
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
        return new CombatBuffEthereal(this, a_targetController);
    }

    #endregion
}
