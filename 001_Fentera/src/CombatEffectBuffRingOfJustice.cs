/// <summary>
/// The Ring of Justice: holds its effects on the target for as long as the effect is applied.
/// </summary>
public class CombatEffectBuffRingOfJustice : CombatEffectBuff
{
    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffRingOfJustice(this, a_targetController);
    }

    #endregion
}
