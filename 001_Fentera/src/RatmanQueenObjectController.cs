/*
 * Runs an enemy through a timed cycle. After its spawn animation ends it idles for m_idleTime,
 * then ramps the animator's Load float from 0 to 1 over m_loadTime. It shows a ranged indicator
 * for m_waitTime, then attacks through the proxy node facing its target most closely. Timed states
 * advance in Update only while alive and in level play. Spawn, Attack and Hit wait for
 * animation-exit callbacks, which all return to Idle.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class RatmanQueenObjectController : ObjectController 
{
	[SerializeField]
	private float m_idleTime = 1f;
	[SerializeField]
	private float m_loadTime = 3f;
	[SerializeField]
	private float m_waitTime = 1f;
	[SerializeField]
	private int m_attackProxyCount = 10;

	/// <summary>
	/// Defaults to Spawn, so the first SetState call stops "spawn" before starting it.
	/// </summary>
	private State m_state;
	private float m_stateTime;

	private bool m_showingIndicator;

	private enum State
	{
		Spawn,
		Idle,
		Load,
		Wait,
		Attack,
		Hit
	}

	protected override void Start() 
	{
		base.Start();

		AnimatorProxy animator = Animator;
		animator.SetStateExitedDelegate("Spawn", OnSpawnAnimationExit);
		animator.SetStateExitedDelegate("SpawnQueen", OnSpawnAnimationExit);
		animator.SetStateExitedDelegate("Attack", OnAttackAnimationExit);
		animator.SetStateExitedDelegate("Hit", OnHitAnimationExit);

		SetSpawn();
	}

	protected override void Update()
	{
		base.Update();

		if (GetComponent<Destroyable>().IsDead)
		{
			return;
		}

		if (!(Game.Instance.ActiveGameState is GameState_Level_Play))
		{
			return;
		}

		switch (m_state)
		{
			case State.Idle:
				ProcessIdle();
				break;

			case State.Load:
				ProcessLoad();
				break;

			case State.Wait:
				ProcessWait();
				break;

			case State.Spawn:
			case State.Attack:
			case State.Hit:
				break;

			default:
				throw new NotSupportedException();
		}
	}

	/// <summary>
	/// A reset forces Hit, and Idle resumes when the Hit animation exits.
	/// </summary>
	protected override void OnObjectReset()
	{
		SetHit();
		HideIndicator();
	}

	/// <summary>
	/// Effect names are the lower-case state names. m_stateTime is the start time that the Process
	/// methods measure elapsed time from.
	/// </summary>
	private void SetState(State a_state)
	{
		TriggerStateStop(m_state.ToString().ToLower());
		TriggerStateStart(a_state.ToString().ToLower());
		m_state = a_state;
		m_stateTime = Time.time;
		OnObjectStateChange();
	}

	private void SetSpawn()
	{
		SetState(State.Spawn);

		var ai = GetComponent<AI>();
		// "SpawnQueen" plays only when the AI has a spawner with a SpecialRef.
		string trigger = ai.Spawner == null || ai.Spawner.SpecialRef == null ? "Spawn" : "SpawnQueen";

		AnimatorProxy animator = Animator;
		animator.Trigger(trigger);
		animator.SetFloat(UnityEngine.Animator.StringToHash("Load"), 0);
	}

	private void SetIdle()
	{
		SetState(State.Idle);
		HideIndicator();
	}

	private void SetLoad()
	{
		SetState(State.Load);
	}

	private void SetWait()
	{
		SetState(State.Wait);
		ShowIndicator();
	}

	private void SetAttack()
	{
		SetState(State.Attack);

		AnimatorProxy animator = Animator;
		animator.Trigger("Attack");
		animator.SetFloat(UnityEngine.Animator.StringToHash("Load"), 0);

		var manual = GetComponent<CombatApplicantManual>();
		if (manual != null)
		{
			CombatTarget target = manual.GetTarget();
			if (target.Targetable != null)
			{
				Transform trans = transform;
				Transform targetTrans = target.Targetable.transform;
				Vector3 inDir = targetTrans.position - trans.position;
				inDir.y = 0;
				inDir.Normalize();

				Transform outProxy = null;
				float bestAngle = float.MaxValue;
				
				// Checks attach nodes proxy0 to proxy(m_attackProxyCount-1), flattened to the
				// ground plane. A node straight above or below the centre normalises to zero
				// length and is skipped. No attack is applied when there is no target or no usable
				// proxy.
				for (int i = 0; i < m_attackProxyCount; ++i)
				{
					Transform proxy = Model.FindAttachNode("proxy" + i);
					Vector3 proxyDir = proxy.position - trans.position;
					proxyDir.y = 0;
					proxyDir.Normalize();
					if (proxyDir.magnitude > 0.1f)
					{
						float angle = MathUtils.QuickAngle(proxyDir, inDir);
						if (angle < bestAngle)
						{
							outProxy = proxy;
							bestAngle = angle;
						}
					}
				}

				if (outProxy != null)
				{
					manual.Apply(target, outProxy);
				}
			}
		}

		HideIndicator();
	}

	private void SetHit()
	{
		SetState(State.Hit);

		AnimatorProxy animator = Animator;
		animator.Trigger("Hit");
		animator.SetFloat(UnityEngine.Animator.StringToHash("Load"), 0);
	}

	private void ProcessIdle()
	{
		float time = Time.time - m_stateTime;
		if (time >= m_idleTime)
		{
			SetLoad();
		}
	}

	private void ProcessLoad()
	{
		float time = Time.time - m_stateTime;
		// With m_loadTime 3, Load is 0.5 at 1.5 s and clamps to 1 from 3 s on, which moves to
		// Wait.
		float load = Mathf.Clamp01(time / m_loadTime);

		AnimatorProxy animator = Animator;
		animator.SetFloat(UnityEngine.Animator.StringToHash("Load"), load);

		if (load == 1)
		{
			SetWait();
		}
	}

	private void ProcessWait()
	{
		float time = Time.time - m_stateTime;
		if (time >= m_waitTime)
		{
			SetAttack();
		}
	}

	private void OnSpawnAnimationExit(AnimatorStateInfo? a_stateInfo)
	{
		SetIdle();
	}

	private void OnAttackAnimationExit(AnimatorStateInfo? a_stateInfo)
	{
		SetIdle();
	}

	private void OnHitAnimationExit(AnimatorStateInfo? a_stateInfo)
	{
		SetIdle();
	}

	/// <summary>
	/// The flag lets repeated show or hide calls start or stop the ranged effect only once.
	/// </summary>
	private void ShowIndicator()
	{
		if (!m_showingIndicator)
		{
			m_showingIndicator = true;

			Model model = ModelUtils.GetModel(this);
			EffectSet effectSet = EffectUtils.GetEffectSet(this);
			CombatUtils.StartRangedEffect(effectSet, model, false);
		}
	}

	private void HideIndicator()
	{
		if (m_showingIndicator)
		{
			m_showingIndicator = false;

			Model model = ModelUtils.GetModel(this);
			EffectSet effectSet = EffectUtils.GetEffectSet(this);
			CombatUtils.StopRangedEffect(effectSet, model, false);
		}
	}
}
