/*
 * Feeds the shared health objective from the player. OnInit records the player's current health as
 * m_startingHealth and hooks the inherited OnDamaged handler to the player's Destroyable;
 * OnFinished unhooks it.
 */
using ParadoxNotion.Design;
using System;
using UnityEngine;

[Name("Player Health")]
public class CombatObjectivePlayerHealth : CombatObjectiveHealth
{
    public override string SourceName
    {
        get { return "Player"; }
    }

    protected override void OnInit(Action a_callback)
    {
        Destroyable destroyable = PlayerController.Instance.GetComponent<Destroyable>();
        m_startingHealth = destroyable.CurrentHealth;

        destroyable.OnDamaged += OnDamaged;

        if (a_callback != null)
        {
            a_callback();
        }
    }

    protected override void OnFinished()
    {
        Destroyable destroyable = PlayerController.Instance.GetComponent<Destroyable>();
        destroyable.OnDamaged -= OnDamaged;
    }
}
