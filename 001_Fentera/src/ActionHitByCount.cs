/*
 * Counts the hits that an AI actor takes from its current target and becomes ready once a drawn
 * hit threshold is reached. Readiness is what Check reports as the condition. OnHitBy adds
 * weighted hits, and Process resets or expires the count and calls SetReady. On becoming ready,
 * SetReady rolls m_lastPercent and may claim the attacker slot on the target or start blocking.
 * Becoming ready raises the controller's IgnoreHits and leaving lowers it, so every path that
 * clears m_ready directly also lowers it. IsHit and BlockingStartedThisFrame let callers test
 * readiness against a probability compared with m_lastPercent.
 */
using System;
using UnityEngine;

public class ActionHitByCount : Fentera.Action, IActionCondition
{
	/// <summary>
	/// Per-handedness override; the first entry matching the player's weapon handedness wins.
	/// </summary>
	[Serializable]
	public class WeaponSetValue
	{
		public Handedness handedness;
		public float value = 1.0f;
	}

	[SerializeField]
	private ConditionAND m_resetCondition;
	[SerializeField]
	private Fentera.IntRange m_numHits;
	[SerializeField]
	private float m_instantlyActivateChance;
	[SerializeField]
	private float m_blockTimeOut = 3;
	[SerializeField]
	private float m_becomeAttackerChance = 1;
	[SerializeField]
	private WeaponSetValue[] m_hitValues;
	[SerializeField]
	private string m_hitId;
	[SerializeField]
	private bool m_countBlocked;
	[SerializeField]
	private bool m_startCheckNextFrame;
	[SerializeField]
	private bool m_ignoreHitsOnConditionTrue;

	[SerializeField]
	private bool m_tryToBecomeAttacker;
	[SerializeField]
	private WeaponSetValue[] m_attackChances;
	[SerializeField]
	private bool m_persistentlyAttempt;
	[SerializeField]
	private bool m_blockAsFallback;
	[SerializeField]
	private string m_startEffect;
	[SerializeField]
	private string m_stopEffect;

	bool m_ready;
	float? m_blockingEndTime;
	int m_blockedStartFrame;
	int m_nextNumHits;
	/// <summary>
	/// A float so that weighted hits can add fractions, for example 0.5 per hit with a value of
	/// 0.5; readiness truncates it to an int.
	/// </summary>
	float m_currentHits;
	Hit? m_lastHitBy;
	/// <summary>
	/// Roll made on becoming ready; IsHit(p) passes when p is at least this roll, so p acts as a
	/// probability.
	/// </summary>
	float m_lastPercent;
	bool m_becameAttacker;
	float m_hitValue;
	AIController m_aiController;
	string[] m_validHits;
	string m_lastEffect;
	float m_attackChance;
	float m_nextBecomeAttackerChance;
	float m_attackFromBlockChance;
	Protection m_protection;
	float m_nextBlockAllowed;
	private float m_timeOut;

	Controller Controller
	{
		get
		{
			return Actor.GetComponent<Controller>();
		}
	}

	public bool IsHit(float a_percent, bool? a_checkBecameAttacker)
	{
		return m_ready && m_lastPercent <= a_percent && (a_checkBecameAttacker == null || a_checkBecameAttacker.Value == m_becameAttacker);
	}

	public bool BlockingStartedThisFrame(float a_percent)
	{
		return m_blockAsFallback && m_ready && !m_becameAttacker && Time.frameCount == m_blockedStartFrame && m_lastPercent <= a_percent;
	}
		
	/// <summary>
	/// m_timeOut starts at the maximum so no timeout applies before the first readiness.
	/// </summary>
	protected override void Start ()
	{
		base.Start();
		m_validHits = m_hitId.Split(',');
		m_protection = Actor.GetComponent<Protection>();
		m_timeOut = float.MaxValue;
	}

	/// <summary>
	/// Forced SetReady(false) draws the first threshold without touching IgnoreHits.
	/// </summary>
	public override bool Begin()
	{
		if (!base.Begin ())
		{
			return false;
		}

		m_aiController = Controller as AIController;
		m_aiController.OnHitBy += OnHitBy;

		SetReady(false, true);

		m_attackChance = m_becomeAttackerChance;
		for(int i=0; i<m_attackChances.Length; i++)
		{
			if(m_attackChances[i].handedness == Player.Instance.PlayerController.WeaponHandedness)
			{
				m_attackChance = m_attackChances[i].value;
				break;
			}
		}

		m_hitValue = 1.0f;
		for(int i=0; i<m_hitValues.Length; i++)
		{
			if(m_hitValues[i].handedness == Player.Instance.PlayerController.WeaponHandedness)
			{
				m_hitValue = m_hitValues[i].value;
				break;
			}
		}
		m_nextBecomeAttackerChance = m_attackChance;
			
		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}

		// A reset clears the count; otherwise a readiness that is not held by fallback blocking
		// expires at m_timeOut.
		if (CheckResetConditions())
		{
			m_currentHits = 0;
		}
		else if(m_ready)
		{
			// if blocking, need to check if we time out
			if(!m_blockAsFallback || !m_aiController.Blocking)
				if(Time.time >= m_timeOut)
				{
					// 0.1 under the threshold truncates below it, for example 3 gives 2.9, which
					// truncates to 2 and unreadies; SetReady(false) then clears the count.
					m_currentHits = m_nextNumHits-0.1f;
				}
		}

		SetReady((int)m_currentHits >= m_nextNumHits);

		return true;
	}

	public override void Complete()
	{
		m_aiController.OnHitBy -= OnHitBy;
		if(m_aiController.Targetable.Team == TeamType.Enemy)
		{
			DoEffect(m_stopEffect);
		}
		base.Complete();
	}

	/// <summary>
	/// Without a_force, repeated calls with the same state are ignored, which keeps the IgnoreHits
	/// increments and decrements paired.
	/// </summary>
	void SetReady(bool a_ready, bool a_force = false)
	{
		if(!a_force)
		{
			if (m_ready == a_ready)
			{
				return;
			}

			if (m_ignoreHitsOnConditionTrue)
			{
				if (a_ready)
				{
					m_aiController.IgnoreHits++;
				}
				else
				{
					m_aiController.IgnoreHits--;
				}
			}
		}

		m_ready = a_ready;
		if (m_ready)
		{
			m_lastPercent = UnityEngine.Random.Range(0.0f, 1.0f); 
			m_blockingEndTime = Time.time + m_blockTimeOut;
			m_blockedStartFrame = Time.frameCount;
			m_attackFromBlockChance = 0;
			if (m_tryToBecomeAttacker)
			{
				bool protectionActive = m_protection != null && m_protection.Health > 0;
				m_becameAttacker = TryToBecomeAttacker(protectionActive);
				if (!m_becameAttacker)
				{
					// When the attacker claim fails and the attempt persists, or protection is up,
					// readiness is dropped without a SetReady call. The count is kept at 0.1 under
					// the threshold, so the next hit worth at least 0.1 makes it ready again.
					if (m_persistentlyAttempt || protectionActive)
					{
						if (m_ignoreHitsOnConditionTrue && !a_force)
						{
							m_aiController.IgnoreHits--;
						}
						m_ready = false;
						m_blockedStartFrame = -1;
						// setting this to be one less than the number of hits, as opposed to 0 - this means
						// the AI will make a poke at the player
						m_currentHits = m_nextNumHits-0.1f;
					}
				}
			}
		}
		else
		{
			// Leaving readiness draws the next threshold and restores the attacker chance, which
			// OnHitBy may have raised to 1.
			m_blockingEndTime = null;
			m_currentHits = 0;
			m_nextNumHits = m_numHits.Value;
			m_nextBecomeAttackerChance = m_attackChance;
		}

		// The fallback blocks only while it is ready and did not become the attacker; only the
		// Enemy team plays the effects.
		if (m_blockAsFallback)
		{
			if (m_becameAttacker)
			{
				m_aiController.Blocking = false;
				DoEffect(m_stopEffect);
			}
			else
			{
				m_aiController.Blocking = m_ready;
				if(m_aiController.Targetable.Team == TeamType.Enemy)
				{
					DoEffect(m_ready ? m_startEffect : m_stopEffect);
				}
			}
		}

		// Readiness forces an evaluation and, unless blocking, lasts 0.05 seconds.
		if(m_ready)
		{
			Actor.ForceEvaluate = true;
			m_timeOut = Time.time + 0.05f;
		}
		else
		{
			m_becameAttacker = false;
		}
	}

	void DoEffect(string a_effect)
	{
		if (string.IsNullOrEmpty(a_effect))
		{
			return;
		}

		// The same effect twice in a row is skipped, unless the start and stop effects share one
		// name.
		if(m_lastEffect == a_effect && m_startEffect != m_stopEffect )
		{
			return;
		}

		m_lastEffect = a_effect;

		EffectSet effectSet = m_aiController.EffectSet;
		Model model = m_aiController.Model;
		if (effectSet != null && model != null)
		{
			effectSet.Trigger(a_effect, model, null);
		}
	}

	/// <summary>
	/// Gives up early only when the roll exceeds the chance, protection is down and the block
	/// cooldown has ended; for example, a chance of 0.3 and a roll of 0.5 fail. It defers to a
	/// melee attacker running a polite combat action, and otherwise claims the melee or ranged slot
	/// by mode.
	/// </summary>
	bool TryToBecomeAttacker(bool a_protectionActive)
	{
		if (m_lastPercent > m_nextBecomeAttackerChance && !a_protectionActive &&  Time.time >= m_nextBlockAllowed)
		{
			return false;
		}

		if (m_aiController.Target != null)
		{
			AITarget target = m_aiController.Target.GetComponent<AITarget>();
			if (target != null)
			{
				if (target.MeleeAttacker != null)
				{
					if (target.MeleeAttacker == m_aiController)
					{
						return true;
					}
					Actor actor = target.MeleeAttacker.GetComponent<Actor>();
					if (actor == null)
					{
						return false;
					}
					IActionAICombat action = actor.GetRunningAction<IActionAICombat>();
					if (action != null && action.IsPolite)
					{
						return false;
					}
				}
				if (target.RangedAttacker != null && target.RangedAttacker != m_aiController)
				{
					AIController aiController = target.RangedAttacker.GetComponent<AIController>();
					if(aiController == null || aiController.PoliteCombat)
					{
						Actor actor = aiController.GetComponent<Actor>();
						if (actor.GetRunningAction<ActionRangedAI>() != null)
						{
							return false;
						}
					}
				}

				if (m_aiController.Mode == AIMode.Melee)
				{
					target.RangedAttacker = null;
					target.MeleeAttacker = m_aiController;
					target.AntiBully = true;
					m_aiController.CanAttackTarget = true;
				}
				else
				{
					target.MeleeAttacker = null;
					target.RangedAttacker = m_aiController;
					target.AntiBully = true;
					m_aiController.CanAttackTarget = true;
				}
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Counts only hits from the current target while not stunned.
	/// </summary>
	void OnHitBy(Hit a_hit)
	{
		// ignore if we're stunned
		if(m_aiController.IsStunned(0))
			return;
		
		if (m_aiController.Target != a_hit.Source)
		{
			return;
		}
		
		// With hit ids set, a block breaker starts a 5 second cooldown and is not counted, and the
		// hit id must equal one of the listed ids.
		if (!string.IsNullOrEmpty(m_hitId))
		{
			if (a_hit.BlockBreaker)
			{
				m_nextBlockAllowed = Time.time + 5;
				return;
			}
			if (a_hit.HitWasBlockBreaker)
			{
				m_nextBlockAllowed = Time.time + 5;
			}

			bool valid = false;
			for (int i = 0; i < m_validHits.Length && !valid; ++i)
			{
				valid = string.Compare(m_validHits[i], a_hit.Id) == 0;
			}
			if (!valid)
			{
				return;
			}
		}

		// player immunity
		if(m_aiController.Targetable.Team == TeamType.Enemy &&  !(a_hit.Effect.Container is PlayerCombatAttack))
		{
			return;
		}
	

		// A hit refreshes the blocking time-out.
		m_blockingEndTime = Time.time + m_blockTimeOut;
		// While blocking, each hit raises the chance to break off and attack by 0.1: the first
		// roll is against 0, then 0.1, then 0.2.
		if(IsHit(1.0f, false))
		{
			if(UnityEngine.Random.Range(0.0f, 1.0f) < m_attackFromBlockChance)
			{
				// if you're always starting an attack, then the target is rarely getting hit. This means
				// the AI will get a very high chance to attack - practically guaranteed.
				m_nextBecomeAttackerChance = 1.0f;
				if (m_ignoreHitsOnConditionTrue)
				{
					m_aiController.IgnoreHits--;
				}
				
				m_ready = false;
			}
			else
			{
				m_attackFromBlockChance += 0.1f;
			}
		}

		// Blocked hits still refresh the blocking time and the attack chance above, but are
		// counted only with m_countBlocked.
		if (a_hit.Blocked && !m_countBlocked)
		{
			return;
		}

		m_lastHitBy = a_hit;
		m_currentHits += m_hitValue;

		// The instant chance scales with the hit value, for example 0.2 × 0.5 = 0.1.
		if (UnityEngine.Random.Range (0.0f, 1.0f) < m_instantlyActivateChance * m_hitValue)
		{
			m_currentHits = m_nextNumHits;
		}

	}

	/// <summary>
	/// The blocking time-out counts as a reset only while the fallback block is active.
	/// </summary>
	bool CheckResetConditions()
	{
		if (m_ready && m_blockAsFallback)
		{
			if (m_blockingEndTime != null && Time.time > m_blockingEndTime)
			{
				return true;
			}
		}

		// With no reset condition set, the count is never reset.
		return !ReferenceEquals(m_resetCondition, null) && m_resetCondition.Check();
	}

	public Hit? LastHitBy
	{
		get
		{
			return m_lastHitBy;
		}
	}

	public int CheckCost
	{
		get
		{
			return 1;
		}
	}

	/// <summary>
	/// With m_startCheckNextFrame, readiness reports true only from the frame after it began.
	/// </summary>
	public bool Check()
	{
		return m_ready && (!m_startCheckNextFrame || Time.frameCount > m_blockedStartFrame);
	}
}
