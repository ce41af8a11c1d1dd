/// <summary>
/// Keeps its effects on the target until the target dies.
/// </summary>
public class CombatEffectBuffAlive : CombatEffectBuff
{
    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffAlive(this, a_targetController);
    }

    #endregion
}
