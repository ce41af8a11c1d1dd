/// <summary>
/// Keeps its effects on the target while the target fights for another team than its own.
/// </summary>
public class CombatEffectBuffConfused : CombatEffectBuff
{
    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffConfused(this, a_targetController);
    }

    #endregion
}
