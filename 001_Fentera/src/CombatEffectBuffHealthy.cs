/// <summary>
/// Holds its effects on the target only while the target is at full health.
/// </summary>
public class CombatEffectBuffHealthy : CombatEffectBuff
{
    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffHealthy(this, a_targetController);
    }

    #endregion
}
