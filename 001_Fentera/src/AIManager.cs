/*
 * Coordinates AI combatants that engage a Targetable. It keeps per-team totals of AI power and
 * per-team lists of engaged targets, resolves radius data per faction, and reads named timers
 * scaled by a team's power. AI controllers register through AddCombatant and RemoveCombatant,
 * which also update the target's AITarget. The target's MeleeAttacker and RangedAttacker slots act
 * as attack permissions: the attack callbacks release them, and CanCombatantAttack checks them
 * along with live projectiles. Awake must run before any timer lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AIManager : MonoBehaviour
{
	/// <summary>
	/// These are the ring radii around a target. The defaults grow outward from 2 to 25, but
	/// nothing here enforces that order.
	/// </summary>
	[Serializable]
	public class AIManagerData
	{
		[SerializeField]
		private	float						m_targetRadius					= 2.0f;
		[SerializeField]
		private	float						m_innerRadius					= 4.0f;
		[SerializeField]
		private	float						m_outerRadius					= 10.0f;
		[SerializeField]
		private	float						m_rangedRadius					= 15.0f;
		[SerializeField]
		private	float						m_relaxRadius					= 25.0f;

		public float TargetRadius
		{
			get
			{
				return m_targetRadius;
			}
		}

		public float InnerRadius
		{
			get
			{
				return m_innerRadius;
			}
		}

		public float OuterRadius
		{
			get
			{
				return m_outerRadius;
			}
		}

		public float RangedRadius
		{
			get
			{
				return m_rangedRadius;
			}
		}

		public float RelaxRadius
		{
			get
			{
				return m_relaxRadius;
			}
		}
	}

	/// <summary>
	/// Pairs a CreatureType flag mask with its radius data. GetFactionAIData uses the first entry
	/// whose mask overlaps the faction asked for.
	/// </summary>
	[Serializable]
	public class FactionRadius
	{
		public CreatureType faction;
		public AIManagerData data;
	}

	[SerializeField]
	private	AIManagerData				m_normalAIData									= null;
	
	[SerializeField]
	private	FactionRadius[]				m_factionAIData									= null;

	[SerializeField]
	private	ModifiableFloat				m_timeAfterSnareUntilNormalAttacks				= (ModifiableFloat)1.0f;

	[SerializeField]
	private	ModifiableFloat				m_timeAfterKnockdownUntilNormalAttacks			= (ModifiableFloat)1.0f;
	
	[SerializeField]
	private	ModifiableFloat				m_timeAfterStunUntilNormalAttacks				= (ModifiableFloat)5.0f;

	[SerializeField]
	private	AIBeatData					m_beatData										= null;

	[SerializeField]
	private	ModifiableFloat				m_timeStunBonusWindowCooldown					= (ModifiableFloat)8.0f;

	[SerializeField]
	private	ModifiableFloat				m_timeComboCounterAIDelay						= (ModifiableFloat)1.5f;

	[SerializeField]
	private	AIAttackTiming				m_attackTimingRanged							= null;

	[SerializeField]
	private AITimer[]					m_timers										= null;

	public bool LogPlayerAITarget;

	private	static AIManager			m_instance										= null;
	public static AIManager Instance
	{
		get
		{
			return m_instance;
		}
	}

	/// <summary>
	/// Filled in Awake from m_timers. A duplicate id makes Dictionary.Add throw.
	/// </summary>
	private	Dictionary<string, AITimer>	m_timersById									= new Dictionary<string, AITimer>();
	
	/// <summary>
	/// Both dictionaries are keyed by the int value of the AI's own team, not the target's team. A
	/// target appears in the list once for each AI registered against it.
	/// </summary>
	private	Dictionary<int, float>		m_powerByTeamType								= new Dictionary<int, float>();
	private	Dictionary<int, List<Targetable>> m_targetablesByTeamType					= new Dictionary<int, List<Targetable>>();

	public ModifiableFloat TimeAfterSnareUntilNormalAttacks
	{
		get
		{
			return m_timeAfterSnareUntilNormalAttacks;
		}
	}
	
	public ModifiableFloat TimeAfterKnockdownUntilNormalAttacks
	{
		get
		{
			return m_timeAfterKnockdownUntilNormalAttacks;
		}
	}
	
	public ModifiableFloat TimeAfterStunUntilNormalAttacks
	{
		get
		{
			return m_timeAfterStunUntilNormalAttacks;
		}
	}
	
	public ModifiableFloat TimeFlurryBonusWindowCooldown
	{
		get
		{
			return m_timeStunBonusWindowCooldown;
		}
	}

	public ModifiableFloat TimeComboCounterAIDelay
	{
		get
		{
			return m_timeComboCounterAIDelay;
		}
	}

	public AIManagerData GetFactionAIData(CreatureType a_faction)
	{
		for( int i = 0; i < m_factionAIData.Length; ++i )
		{
			// This is a bitwise overlap test, and the first overlapping entry wins. For example,
			// if entry 0 has flags A|B and entry 1 has B, a query for B returns entry 0. A faction
			// of 0, or no overlap at all, falls through to the normal data.
			if( (m_factionAIData[i].faction & a_faction) != 0 )
			{
				return m_factionAIData[i].data;
			}
		}

		return m_normalAIData;
	}

	public AIManagerData NormalAIData
	{
		get
		{
			return m_normalAIData;
		}
	}
	
	public AIBeatData BeatData
	{
		get
		{
			return m_beatData;
		}
	}

	public AIAttackTiming AttackTimingRanged
	{
		get
		{
			return m_attackTimingRanged;
		}
	}

	private bool m_rapidAttacks = true;
	public bool RapidAttacks
	{
		get
		{
			return m_rapidAttacks;
		}

		set
		{
			m_rapidAttacks = value;
		}
	}

	public bool DrawGizmosNormal = true;

	private void Awake()
	{
		m_instance = this;

		for( int i = 0; i < m_timers.Length; ++i )
		{
			m_timersById.Add( m_timers[i].id, m_timers[i] );
		}
	}

	private void OnDestroy()
	{
		m_instance = null;
	}

	/// <summary>
	/// There is no duplicate check, so every AddCombatant needs exactly one matching
	/// RemoveCombatant. A null target changes nothing, including the power totals. For example, two
	/// team-1 AIs with power 3 and 2 on target T give a power of 5 and the list [T, T].
	/// </summary>
	public void AddCombatant( Targetable a_target, AIController a_ai )
	{
		if (a_target != null)
		{
			AITarget aiTarget = a_target.AITarget;
			aiTarget.AI.Add(a_ai);
			aiTarget.OnAIAdded(a_ai);

			int teamType = (int)a_ai.GetComponent<Targetable>().Team;
			if (!m_powerByTeamType.ContainsKey(teamType))
			{
				m_powerByTeamType.Add(teamType, 0.0f);
			}
			m_powerByTeamType[teamType] += a_ai.AIPower;

			if (!m_targetablesByTeamType.ContainsKey(teamType))
			{
				m_targetablesByTeamType.Add(teamType, new List<Targetable>());
			}
			m_targetablesByTeamType[teamType].Add(a_target);
		}
	}

	/// <summary>
	/// Any attack slot the AI holds is released, and the AI is kept as the last attacker before the
	/// target is notified. Continuing the example above, removing the power-2 AI leaves a power of
	/// 3 and the list [T], because List.Remove drops only one occurrence.
	/// </summary>
	public void RemoveCombatant( Targetable a_target, AIController a_ai )
	{
		if (a_target != null)
		{
			AITarget aiTarget = a_target.AITarget;
			aiTarget.AI.Remove(a_ai);
			if (aiTarget.MeleeAttacker == a_ai)
			{
				aiTarget.LastMeleeAttacker = aiTarget.MeleeAttacker;
				aiTarget.MeleeAttacker = null;
			}
			if (aiTarget.RangedAttacker == a_ai)
			{
				aiTarget.LastRangedAttacker = aiTarget.RangedAttacker;
				aiTarget.RangedAttacker = null;
			}
			aiTarget.OnAIRemoved(a_ai);

			int teamType = (int)a_ai.GetComponent<Targetable>().Team;
			if (m_powerByTeamType.ContainsKey(teamType))
			{
				m_powerByTeamType[teamType] -= a_ai.AIPower;
			}
			if( m_targetablesByTeamType.ContainsKey( teamType ) )
			{
				m_targetablesByTeamType[teamType].Remove( a_target );
			}
		}
	}

	public int GetNumCombatants( TeamType a_team )
	{
		List<Targetable> targetables;
		if( m_targetablesByTeamType.TryGetValue( (int)a_team, out targetables ) )
		{
			return targetables.Count;
		}

		return 0;
	}

	/// <summary>
	/// An unknown id returns 0. Otherwise the timer is evaluated with the summed power of a_team,
	/// which is 0 when that team has nothing registered.
	/// </summary>
	public float GetAITimerValue(TeamType a_team, string a_id)
	{
		AITimer timer;
		if ( m_timersById.TryGetValue(a_id, out timer) )
		{
			float aiPower = GetAIPower(a_team);
			return timer.GetTime(aiPower);
		}

		return 0.0f;
	}

	private float GetAIPower(TeamType a_team)
	{
		float power;
		if ( m_powerByTeamType.TryGetValue((int)a_team, out power) )
		{
			return power;
		}

		return 0.0f;
	}

	/// <summary>
	/// When a_ignoreAttackTiming is true, this call does nothing.
	/// </summary>
	public void OnTargetableCounter(Targetable a_target, float a_addedTime, bool a_ignoreAttackTiming)
	{
		if( a_target != null )
		{
			AITarget aiTarget = a_target.AITarget;
			
			if( !a_ignoreAttackTiming )
			{
				aiTarget.TriggerNextAttackTime( a_addedTime, false );
			}
		}
	}

	public void DelayNextAttack( Targetable a_target, float a_addedTime = 0.0f )
	{
		if( a_target != null )
		{
			AITarget aiTarget = a_target.AITarget;
			aiTarget.DelayNextAttackTime( a_addedTime );
		}
	}

	/// <summary>
	/// Only the AI that currently holds the melee slot can free it. Its faction is recorded as the
	/// last beat before the slot is cleared. a_completed is not read.
	/// </summary>
	public void OnCombatantMeleeAttack(Targetable a_target, AIController a_ai, bool a_completed)
	{
		if (a_target != null)
		{
			AITarget aiTarget = a_target.AITarget;
			if (aiTarget.MeleeAttacker == a_ai)
			{
				aiTarget.LastBeatFaction = aiTarget.MeleeAttacker.CreatureType;
				aiTarget.LastMeleeAttacker = aiTarget.MeleeAttacker;
				aiTarget.MeleeAttacker = null;
			}
		}
	}

	public void TargetEvaded(Targetable a_target, AIController a_ai)
	{
		// a_ai must be non-null, because PoliteCombat is read before anything else. The evade is
		// forwarded only when this AI holds the melee slot.
		if (a_ai.PoliteCombat && a_target != null)
		{
			AITarget aiTarget = a_target.AITarget;
			if (aiTarget.MeleeAttacker == a_ai)
			{
				aiTarget.TargetEvaded();
			}
		}
	}

	public void TriggerNextAttackTime(Targetable a_target, AIController a_ai, bool a_ignoreTrigger)
	{
		// Nothing happens for a null AI, a non-polite AI, or when the caller asks to ignore the
		// trigger. Otherwise the target's next attack time is triggered with no added time.
		if( a_ignoreTrigger || a_ai == null || a_ai.PoliteCombat == false )
		{
			return;
		}

		if( a_target != null )
		{
			AITarget aiTarget = a_target.AITarget;
			aiTarget.TriggerNextAttackTime( 0.0f, false );
		}
	}

	/// <summary>
	/// This mirrors OnCombatantMeleeAttack for the ranged slot. a_resetTime is not read.
	/// </summary>
	public void OnCombatantRangedAttack(Targetable a_target, AIController a_ai, bool a_resetTime)
	{
		if (a_target != null)
		{
			AITarget aiTarget = a_target.AITarget;
			if (aiTarget.RangedAttacker == a_ai)
			{
				aiTarget.LastBeatFaction = aiTarget.RangedAttacker.CreatureType;
				aiTarget.LastRangedAttacker = aiTarget.RangedAttacker;
				aiTarget.RangedAttacker = null;
			}
		}
	}

	public bool IsCombatantInMeleeInner(Targetable a_target, AIController a_ai)
	{
		// ReferenceEquals bypasses Unity's overloaded null check, so a destroyed but still
		// referenced Targetable still reaches its AITarget.
		if (!ReferenceEquals(a_target, null))
		{
			AITarget aiTarget = a_target.AITarget;
			return aiTarget.MeleeInner.Contains(a_ai);
		}

		return false;
	}

	public bool IsCombatantInMeleeInner(AITarget a_target, AIController a_ai)
	{
		return a_target.MeleeInner.Contains(a_ai);
	}

	public bool IsCombatantInMeleeOuter(Targetable a_target, AIController a_ai)
	{
		if (!ReferenceEquals(a_target, null))
		{
			AITarget aiTarget = a_target.AITarget;
			return aiTarget.MeleeOuter.Contains(a_ai);
		}

		return false;
	}

	public bool IsCombatantInMeleeOuter(AITarget a_target, AIController a_ai)
	{
		return a_target.MeleeOuter.Contains(a_ai);
	}

	public bool IsCombatantInRanged(Targetable a_target, AIController a_ai)
	{
		if (!ReferenceEquals(a_target, null))
		{
			AITarget aiTarget = a_target.AITarget;
			return aiTarget.Ranged.Contains(a_ai);
		}

		return false;
	}
	
	public bool IsCombatantInRanged(AITarget a_target, AIController a_ai)
	{
		return a_target.Ranged.Contains(a_ai);
	}

	public bool IsCombatantLookingToAttack(Targetable a_target, AIController a_ai)
	{
		if (!ReferenceEquals(a_target, null))
		{
			AITarget aiTarget = a_target.AITarget;
			return IsCombatantLookingToAttack(aiTarget, a_ai);
		}

		return false;
	}

	/// <summary>
	/// Only the Melee and Ranged modes are handled. Any other mode throws NotSupportedException.
	/// </summary>
	public bool IsCombatantLookingToAttack(AITarget a_target, AIController a_ai)
	{
		switch (a_ai.Mode)
		{
			case AIMode.Melee:
			{
				return ReferenceEquals(a_target.MeleeAttacker, a_ai);
			}
			case AIMode.Ranged:
			{
				return ReferenceEquals(a_target.RangedAttacker, a_ai);
			}
		}

		throw new NotSupportedException();
	}

	/// <summary>
	/// A null target returns true, so this check never blocks an AI that has no target.
	/// </summary>
	public bool CanCombatantAttack(Targetable a_target, AIController a_ai, bool a_ignoreActiveProjectiles = false)
	{
		if (!ReferenceEquals(a_target, null))
		{
			AITarget aiTarget = a_target.AITarget;
			return CanCombatantAttack(aiTarget, a_ai, a_ignoreActiveProjectiles);
		}

		return true;
	}

	public bool CanCombatantAttack(AITarget a_target, AIController a_ai, bool a_ignoreActiveProjectiles = false)
	{
		// A target that repels with no reflection blocks every attack, whatever mode the AI is in.
		if (a_target.IsTargetRepellent( TargetabilityReflection.None ))
		{
			return false;
		}

		switch (a_ai.Mode)
		{
			case AIMode.Melee:
			{
				return CanAttack(a_ai, a_target.MeleeAttacker, a_target.RangedAttacker, false, a_ignoreActiveProjectiles);
			}
			case AIMode.Ranged:
			{
				return CanAttack(a_ai, a_target.RangedAttacker, a_target.MeleeAttacker, true, a_ignoreActiveProjectiles);
			}
		}

		throw new NotSupportedException();
	}

	/// <summary>
	/// The AI must hold the slot that matches its mode. If the other slot is held by an object with
	/// an Actor, a ranged AI is always refused, and a melee AI is refused while the other
	/// attacker's running AI-combat action is polite. Unless projectiles are ignored, any live,
	/// unreflected, AI-blocking projectile fired by one of this AI's allies also refuses the
	/// attack.
	/// </summary>
	private bool CanAttack(AIController a_ai, AIController a_attacker, AIController a_otherAttacker, bool a_isRanged, bool a_ignoreActiveProjectiles)
	{
		if (!ReferenceEquals(a_attacker, a_ai))
		{
			return false;
		}

		if (!ReferenceEquals(a_otherAttacker, null))
		{
			Actor otherActor = a_otherAttacker.GetComponent<Actor>();
			if (!ReferenceEquals(otherActor, null))
			{
				if (a_isRanged)
				{
					return false;
				}

				IActionAICombat action = otherActor.GetRunningAction<IActionAICombat>();
				if (action != null)
				{
					if (action.IsPolite)
					{
						return false;
					}
				}
			}
		}

		if (a_ignoreActiveProjectiles)
		{
			return true;
		}

		Targetable aiTarget = a_ai.GetComponent<Targetable>();
		// This scans every projectile on each call, so the cost grows with the projectile count.
		for( int i = 0; i < CombatManager.Instance.Projectiles.Count; ++i )
		{
			CombatProxyProjectile proxy = CombatManager.Instance.Projectiles[ i ];
			if( proxy.IsExpiring == false && proxy.IsReflected == false && proxy.BlocksAI && aiTarget.IsAlly( proxy.Effect.Source ) )
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Counts Empire soldiers across the target's three rings and uses those counts to pick a mode.
	/// isSouthCatMelee is true when this AI's own health is below half. A null target keeps the
	/// AI's current mode.
	/// </summary>
	public AIMode GetIdealBanditMode(Targetable a_target, AIController a_ai)
	{
		if (a_target != null)
		{
			AITarget aiTarget = a_target.AITarget;

			Destroyable me = a_ai.GetComponent<Destroyable>();
			bool isSouthCatMelee = me != null && me.HealthRatio < 0.5f;

			int numLowHealth = 0;
			int numImmobileAtDistance = 0;
			int numCrippled = 0;
			int numInner = 0;
			int numMobile = 0;

			int numEmpire = aiTarget.MeleeInner.size;
			for (int i = 0; i < numEmpire; ++i)
			{
				AIController empireSoldier = aiTarget.MeleeInner[i];
				if (empireSoldier.CreatureType == CreatureType.Empire)
				{
					Destroyable soldierHealth = empireSoldier.GetComponent<Destroyable>();
					if (soldierHealth != null && soldierHealth.HealthRatio < 0.5f)
					{
						numLowHealth++;
					}

					if (empireSoldier.Mode != AIMode.Melee)
					{
						numInner++;
					}
				}
			}

			numEmpire = aiTarget.MeleeOuter.size;
			for (int i = 0; i < numEmpire; ++i)
			{
				AIController empireSoldier = aiTarget.MeleeOuter[i];
				if (empireSoldier.CreatureType == CreatureType.Empire)
				{
					Destroyable soldierHealth = empireSoldier.GetComponent<Destroyable>();
					// Non-Empire AIs in the outer ring always add to this count. Empire AIs in the
					// outer ring add to it only when they have no Destroyable or are at half
					// health or more.
					if (soldierHealth == null || soldierHealth.HealthRatio >= 0.5f)
					{
						numImmobileAtDistance++;
					}
				}
				else
				{
					numImmobileAtDistance++;
				}
			}

			numEmpire = aiTarget.Ranged.size;
			for (int i = 0; i < numEmpire; ++i)
			{
				AIController empireSoldier = aiTarget.Ranged[i];
				if (empireSoldier.CreatureType == CreatureType.Empire)
				{
					Destroyable soldierHealth = empireSoldier.GetComponent<Destroyable>();
					if (soldierHealth == null || soldierHealth.HealthRatio >= 0.5f)
					{
						numCrippled++;
					}

					if (empireSoldier.Mode != AIMode.Ranged)
					{
						numMobile++;
					}
				}
			}

			// An AI in the inner ring goes Ranged only when it is below half health and the
			// outer-ring count plus numCrippled outweighs numInner. An AI in the outer ring goes
			// Melee when any Empire soldier in the inner ring is below half health.
			if (aiTarget.MeleeInner.Contains(a_ai))
			{
				if (isSouthCatMelee && (numImmobileAtDistance + numCrippled - numInner) > 0)
				{
					return AIMode.Ranged;
				}

				return AIMode.Melee;
			}
			else if (aiTarget.MeleeOuter.Contains(a_ai))
			{
				if (numLowHealth > 0)
				{
					return AIMode.Melee;
				}

				return AIMode.Ranged;
			}
			else // In Ranged
			{
				// AIs found in neither melee ring also land here. For example, a healthy AI with
				// an empty outer ring, one low-health Empire soldier inside and numMobile 0 gets 1
				// - 0 > 0, so it picks Melee.
				if (isSouthCatMelee)
				{
					if (numImmobileAtDistance > 0 || numCrippled > 0)
					{
						return AIMode.Ranged;
					}
				}
				else if(numImmobileAtDistance <= 0 && (numLowHealth - numMobile) > 0)
				{
					return AIMode.Melee;
				}
				
				AITarget targetAI = aiTarget.Targetable.GetComponent<AITarget>();
				if (targetAI != null)
				{
					// This is a last chance at melee. For example, if the target allows 3 AIs in
					// the inner circle, 1 is already there and numMobile is 1, then 2 > 1, so the
					// AI picks Melee.
					if (targetAI.AIAllowedInInnerCircle - aiTarget.MeleeInner.size > numMobile)
					{
						return AIMode.Melee;
					}
				}
				return AIMode.Ranged;
			}
		}

		return a_ai.Mode;
	}
}
