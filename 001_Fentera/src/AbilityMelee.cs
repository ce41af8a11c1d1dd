using UnityEngine;

/// <summary>
/// An ability that is a melee attack of the player's combat set (e.g. a weapon's special strike).
/// </summary>
public class AbilityMelee : Ability
{
	[SerializeField]
	private PlayerCombatAttack m_attack;
	[SerializeField]
	private int m_hitId;

	public PlayerCombatAttack Attack
	{
		get { return m_attack; }
	}

	/// <summary>
	/// The id of the hit the attack deals; the melee action sets it for each hit.
	/// </summary>
	public int HitId
	{
		get { return m_hitId; }
		set { m_hitId = value; }
	}
}
