using UnityEngine;

/// <summary>
/// Counts its applications on the target's key KeyCount and, while the count is above zero,
/// applies its effects every Interval seconds. Reverting the effect takes one off the count; the
/// ticking stops when nothing is left. The ResetIntervalEvent key event restarts the interval.
/// </summary>
public class CombatEffectBuffCountAndTick : CombatEffectBuff
{
    #region Inspector Variables

    [SerializeField]
    private string m_keyCount;
    [SerializeField]
    private float m_interval = 1.0f;
    [SerializeField]
    private float m_intervalBuffer;
    [SerializeField]
    private string m_resetIntervalEvent;

    #endregion

    #region Properties

    /// <summary>
    /// The key of the target's controller that counts the applications.
    /// </summary>
    public string KeyCount
    {
        get { return string.IsNullOrEmpty(m_keyCount) ? name : m_keyCount; }
    }

    public float Interval
    {
        get { return m_interval; }
    }

    /// <summary>
    /// Added to the time of a reset, so that the next tick comes earlier (negative) or later.
    /// </summary>
    public float IntervalBuffer
    {
        get { return m_intervalBuffer; }
    }

    public string ResetIntervalEvent
    {
        get { return m_resetIntervalEvent; }
    }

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

        targetController.AddKeyCount(KeyCount, 1);

        // One buff ticks for all the applications on a controller
        if (targetController.GetBuffCount(this) > 0)
        {
            return true;
        }

        if (!base.OnApply(a_context))
        {
            targetController.AddKeyCount(KeyCount, -1);
            return false;
        }
        return true;
    }

    protected override void OnRevert(ApplyContext a_context)
    {
        // The buff ends by itself once the count is back to zero
        Targetable target = a_context.Target.Targetable;
        Controller targetController = target != null ? target.Controller : null;
        if (targetController != null)
        {
            targetController.AddKeyCount(KeyCount, -1);
        }
    }

    #endregion

    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffCountAndTick(this, a_targetController);
    }

    #endregion
}
