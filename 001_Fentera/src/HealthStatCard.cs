/*
 * Shows health as current over maximum and checks both for changes each frame. A change in maximum
 * health is queued with its effect name prefixed by "max". Every update refreshes the art fill as
 * the current-to-maximum ratio.
 */
using UnityEngine;

public class HealthStatCard : FloatStatCard
{
    /// <summary>
    /// Maximum health rounded up, kept so Update can detect a change and so the fill and value text
    /// can use it.
    /// </summary>
    private int m_lastMaxHealth;
    private Change m_currentMaxChange;
    private Change m_currentStatChange;

    public override IStat<float> Stat
    {
        get { return Player.Instance.Health; }
    }

    protected override string GetGainEffect(int a_diff)
    {
        return CombatEncounter.Instance != null ? "health_gain_combat" : "health_gain";
    }

    protected override string GetLoseEffect(int a_diff)
    {
        return CombatEncounter.Instance != null ? "health_lose_combat" : "health_lose";
    }

    // Methods

    public override void InitStat()
    {
        // Set before base.InitStat because that refreshes the card through ShowStatUpdate, which
        // divides by this value.
        m_lastMaxHealth = Mathf.CeilToInt((float)Player.Instance.MaxHealth.Get());

        base.InitStat();
    }

    protected override void Update()
    {
        var maxHealth = Mathf.CeilToInt((float)Player.Instance.MaxHealth.Get());

        m_currentMaxChange = null;
        if (m_lastMaxHealth != maxHealth)
        {
            var diff = maxHealth - m_lastMaxHealth;
            m_lastMaxHealth = maxHealth;

            m_currentMaxChange = GetMaxHealthChange(diff);
        }

        var statValue = GetStatValue(Stat);

        m_currentStatChange = null;
        if (LastStatValue != statValue)
        {
            var diff = statValue - LastStatValue;
            LastStatValue = statValue;

            m_currentStatChange = GetChange(diff);
        }

        // When maximum and current health both change in one frame, only the maximum-health change
        // is passed on; both last values have already been updated.
        if (m_currentMaxChange != null)
        {
            ShowStatUpdate(m_currentMaxChange);
        }
        else if (m_currentStatChange != null)
        {
            ShowStatUpdate(m_currentStatChange);
        }

        ProcessChanges();
    }

    protected override void ShowStatUpdate(Change a_change)
    {
        base.ShowStatUpdate(a_change);

        // E.g. 7 of 10 health fills 0.7; this also runs for refreshes with a null change.
        UpdateArtFill(LastStatValue / (float)m_lastMaxHealth);
    }

    public override string GetStatValueString()
    {
        return LastStatValue + "/" + m_lastMaxHealth;
    }

    #region Private Methods

    protected override Change GetChange(int a_diff)
    {
        var change = base.GetChange(a_diff);

        if (change != null)
        {
            change.Category = FloatingText.Category.HealthStat;
        }

        return change;
    }

    private Change GetMaxHealthChange(int a_diff)
    {
        var change = GetChange(a_diff);
        if (change != null)
        {
            // E.g. "health_gain" becomes "maxhealth_gain".
            change.Effect = "max" + change.Effect;
        }

        return change;
    }

    #endregion
}
