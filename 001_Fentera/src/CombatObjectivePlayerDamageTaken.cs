/*
 * Completes the objective with success once the player's Destroyable has taken at least m_damage
 * in total since OnInit. OnInit resets the running sum and hooks OnPlayerDamaged, and OnFinished
 * unhooks it.
 */
using ParadoxNotion.Design;
using System;
using UnityEngine;

[Name("Player Damage Taken")]
public class CombatObjectivePlayerDamageTaken : CombatObjective
{
    [SerializeField]
    public float m_damage;

    private float m_damageTaken;

    public override string Summary
    {
        get { return "Player takes " + m_damage + " damage"; }
    }

    public override string SuccessVarName
    {
        get { return "Player Damage Taken Success"; }
    }

    protected override void OnInit(Action a_callback)
    {
        m_damageTaken = 0f;
        Destroyable destroyable = PlayerController.Instance.GetComponent<Destroyable>();
        destroyable.OnDamaged += OnPlayerDamaged;

        if (a_callback != null)
        {
            a_callback();
        }
    }

    protected override void OnFinished()
    {
        Destroyable destroyable = PlayerController.Instance.GetComponent<Destroyable>();
        destroyable.OnDamaged -= OnPlayerDamaged;
    }

    private void OnPlayerDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage)
    {
        // Damage adds up across hits: with m_damage 50, hits of 20 and 35 reach 55 and complete on
        // the second hit.
        m_damageTaken += a_damage.Amount;

        if (m_damageTaken >= m_damage)
        {
            CombatEncounter.CompleteContext context = new CombatEncounter.CompleteContext() { Success = true, };
            Complete(context);
        }
    }
}
