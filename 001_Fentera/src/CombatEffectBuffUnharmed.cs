/// <summary>
/// Holds its effects on the target until anything tries to harm or snare it.
/// </summary>
public class CombatEffectBuffUnharmed : CombatEffectBuff
{
    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffUnharmed(this, a_targetController);
    }

    #endregion
}
