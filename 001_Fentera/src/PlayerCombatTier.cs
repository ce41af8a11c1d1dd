/*
 * Gathers the PlayerCombatAttack children of one combat tier at Start and chooses the next attack
 * from them. Candidates must be valid and allowed by the previous attack's transitions, and
 * sometimes by its tier transitions as well. Among them, the least recently used one, with the
 * lowest LastTime, is returned.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class PlayerCombatTier : MonoBehaviour
{
	[SerializeField] private int m_hitCount;
	[SerializeField] private CombatStage m_combatStage = CombatStage.Start;
	[SerializeField] private float m_range = 5.0f;
	[SerializeField] private float m_angle = 60.0f;
	[SerializeField] private float m_slideTime = 0.5f;
	[SerializeField] private AnimationCurve m_slideCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	private List<PlayerCombatAttack> m_attacks = new List<PlayerCombatAttack>();

	public CombatStage CombatStage => m_combatStage;
	public int HitCount
	{
		get => m_hitCount;
		set => m_hitCount = value;
	}

	public float Range => m_range;
	public float Angle => m_angle;
	public float SlideTime => m_slideTime;
	public AnimationCurve SlideCurve => m_slideCurve;

	private void Start()
	{
		m_attacks = transform.GetChildren<PlayerCombatAttack>().ToList();
	}

	/// <summary>
	/// Returns null when no child qualifies. On equal LastTime the strict comparison keeps the
	/// earlier child.
	/// </summary>
	public PlayerCombatAttack GetNextAttack(PlayerCombatAttack a_attack)
	{
		PlayerCombatAttack validAttack = null;
		float ago = float.MaxValue;
		for (int i = 0; i < m_attacks.Count; ++i)
		{
			PlayerCombatAttack attack = m_attacks[i];
			// The stance check applies only when the previous attack defines transitions;
			// otherwise every attack passes.
			bool requireStance = a_attack != null && a_attack.HasTransitions;
			bool isStance = a_attack == null || (a_attack.Tier != this);

			if (requireStance)
			{
				isStance = a_attack.CanTransitionTo(attack);
			}
			else
			{
				isStance = true;
			}

			if (attack.LastTime < ago && attack.IsValid)
			{
				if (isStance)
				{
					bool isTier = false;
					// The tier check applies when this stage equals the previous tier's stage
					// value shifted right by one, for example 4 >> 1 = 2, and this stage is not
					// End.
					if (a_attack != null && a_attack.Tier != null && CombatStage != CombatStage.End && ((int)a_attack.Tier.CombatStage >> 1) == (int)CombatStage)
					{
						isTier = a_attack.CanTierTransitionTo(attack);
					}
					else
					{
						isTier = true;
					}

					if (isTier)
					{
						validAttack = attack;
						ago = attack.LastTime;
					}
				}
			}
		}
		return validAttack;
	}
}
