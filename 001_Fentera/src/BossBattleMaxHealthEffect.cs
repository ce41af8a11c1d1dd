/*
 * Changes the player's maximum health while this effect's boss wave is active, then removes
 * exactly that change when the wave ends. OnApply runs the current maximum through the
 * CombatModifier on this object and stores the resulting difference in m_diff, and OnRevert
 * subtracts that stored difference.
 */
using UnityEngine;

public class BossBattleMaxHealthEffect : BossBattlePlayerStatEffect
{
	// Members.
	private float m_diff;

	// Properties.
	private CombatModifier Modifier
	{
		get { return GetComponent<CombatModifier>(); }
	}

	// Methods.

	protected override void OnApply()
	{
		base.OnApply();

		Destroyable playerDestroyable = PlayerController.Instance.GetComponent<Destroyable>();

		ModifiableFloat maxHealthMod = playerDestroyable.MaxHealth;

		float maxHealth = ( float ) maxHealthMod;
		ModifyMaxHealth( playerDestroyable, ref maxHealth );

		// Storing the difference rather than the old maximum means revert removes only this
		// effect's change, even if other effects altered max health meanwhile; e.g. 100 modified
		// to 120 gives m_diff 20, and revert takes 20 off whatever the maximum is then.
		m_diff = maxHealth - ( float ) maxHealthMod;
		playerDestroyable.MaxHealth = ( ModifiableFloat ) ( ( float ) playerDestroyable.MaxHealth + m_diff );
	}

	protected override void OnRevert()
	{
		base.OnRevert();

		Destroyable playerDestroyable = PlayerController.Instance.GetComponent<Destroyable>();
		playerDestroyable.MaxHealth = ( ModifiableFloat ) ( ( float ) playerDestroyable.MaxHealth - m_diff );
	}

	private void ModifyMaxHealth( Destroyable a_destroyable, ref float a_maxHealth )
	{
		Targetable targetable = a_destroyable.GetComponent<Targetable>();
		CombatModifier.Modify( Modifier, targetable, targetable, ref a_maxHealth );
	}
}
