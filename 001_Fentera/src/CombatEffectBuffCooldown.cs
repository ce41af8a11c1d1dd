using System;
using UnityEngine;

/// <summary>
/// Holds its effects on the player while the chosen abilities (weapon, artifact) are, or are not,
/// cooling down.
/// </summary>
public class CombatEffectBuffCooldown : CombatEffectBuff
{
    #region Types

    [Flags]
    public enum Ability
    {
        Weapon = 1 << 0,
        Artifact = 1 << 1
    }

    public enum Condition
    {
        Available,
        NotAvailable
    }

    #endregion Types

    #region Inspector Variables

    [SerializeField, EnumFlag]
    private Ability m_cooldownAbility = Ability.Weapon;
    [SerializeField]
    private Condition m_cooldownCondition;

    #endregion

    #region Properties

    /// <summary>
    /// The abilities whose cooldown is watched.
    /// </summary>
    public Ability CooldownAbility
    {
        get { return m_cooldownAbility; }
    }

    /// <summary>
    /// Whether the effects hold while the abilities are ready or while they cool down.
    /// </summary>
    public Condition CooldownCondition
    {
        get { return m_cooldownCondition; }
    }

    #endregion

    #region CombatEffectBuff

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffCooldown(this, a_targetController);
    }

    #endregion
}
