using ParadoxNotion.Design;
using System;
using UnityEngine;

/// <summary>
/// Succeeds once the player's combo (hits landed in a row without being hit) reaches
/// m_requiredCombo.
/// </summary>
[Name("Combo")]
[Serializable]
public class CombatObjectiveCombo : CombatObjective
{
    [SerializeField]
    public int m_requiredCombo = 10;

    [NonSerialized]
    private PlayerController m_player;

    public int RequiredCombo
    {
        get { return m_requiredCombo; }
    }

    public override string Summary
    {
        get { return "Reach a combo of " + m_requiredCombo; }
    }

    public override string SuccessVarName
    {
        get { return "Combo Success"; }
    }

    protected override void OnInit(Action a_callback)
    {
        m_player = PlayerController.Instance;
        if (m_player != null)
        {
            m_player.OnHit += OnPlayerHit;
        }

        if (a_callback != null)
        {
            a_callback();
        }
    }

    protected override void OnFinished()
    {
        if (m_player != null)
        {
            m_player.OnHit -= OnPlayerHit;
            m_player = null;
        }
    }

    /// <summary>
    /// The player counts the hit into its combo before telling its listeners.
    /// </summary>
    private void OnPlayerHit(Hit a_hit)
    {
        if (m_player == null || m_player.Combat == null || m_player.Combat.ComboCounter < m_requiredCombo)
        {
            return;
        }

        m_player.OnHit -= OnPlayerHit;

        CombatEncounter.CompleteContext context = new CombatEncounter.CompleteContext() { Success = true };
        Complete(context);
    }
}
