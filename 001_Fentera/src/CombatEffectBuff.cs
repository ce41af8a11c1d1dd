using System.Collections.Generic;

/// <summary>
/// An effect that puts a buff on the target's controller instead of acting at once. The buff
/// applies the effects this effect holds on its own schedule; reverting the effect takes off the
/// latest buff it put on that controller.
/// </summary>
public abstract class CombatEffectBuff : CombatEffect
{
    #region Member Variables

    private Dictionary<Controller, List<CombatBuff>> m_buffs = new Dictionary<Controller, List<CombatBuff>>();

    #endregion

    #region Virtual Functions

    /// <summary>
    /// Creates the buff that this effect puts on a_targetController.
    /// </summary>
    protected abstract CombatBuff CreateBuff(Controller a_targetController);

    #endregion

    #region CombatEffect

    protected override bool OnApply(ApplyContext a_context)
    {
        Targetable target = a_context.Target.Targetable;
        Controller targetController = target != null ? target.Controller : null;
        if (targetController == null)
        {
            return false;
        }

        CombatBuff buff = CreateBuff(targetController);
        if (buff == null)
        {
            return false;
        }

        List<CombatBuff> buffs;
        if (!m_buffs.TryGetValue(targetController, out buffs))
        {
            buffs = new List<CombatBuff>();
            m_buffs[targetController] = buffs;
        }
        buffs.RemoveAll(b => !b.IsActive);
        buffs.Add(buff);

        targetController.AddBuff(buff);
        return true;
    }

    protected override void OnRevert(ApplyContext a_context)
    {
        Targetable target = a_context.Target.Targetable;
        Controller targetController = target != null ? target.Controller : null;
        if (ReferenceEquals(targetController, null))
        {
            return;
        }

        List<CombatBuff> buffs;
        if (!m_buffs.TryGetValue(targetController, out buffs))
        {
            return;
        }

        buffs.RemoveAll(b => !b.IsActive);
        if (buffs.Count > 0)
        {
            CombatBuff buff = buffs[buffs.Count - 1];
            buffs.RemoveAt(buffs.Count - 1);
            targetController.RemoveBuff(buff);
        }

        if (buffs.Count == 0)
        {
            m_buffs.Remove(targetController);
        }
    }

    #endregion
}
