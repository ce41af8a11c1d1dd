/*
 * Chooses the attack a flurry plays for each press, and maps the press count to an input delay and
 * a playback speed through curves. GetAttack calls FindAttack and then clears m_useInAttack, so
 * the opening attack is used once until SetUseInAttack or UseFirstAttack sets it again. Between
 * those, the loop array is walked either by plain wrap-around or by a ramp that plays index 0 only
 * on the first pass. When the target has armor, the hits of the candidate attack are shown to the
 * target's WillHitsBreakArmor subscribers, and if any of them answers true a finisher replaces the
 * normal choice.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerCombatFlurry : MonoBehaviour
{
	[SerializeField] private PlayerCombatAttack m_inAttack;
	[SerializeField] private PlayerCombatAttack[] m_attackLoop;
	[SerializeField] private bool m_attackLoopRamp;
	[SerializeField] private PlayerCombatAttack m_preFinisherAttack;
	[SerializeField] private PlayerCombatAttack m_finisherAttack;
	[SerializeField] private PlayerCombatAttack m_finisherAttackAlt;
	[SerializeField] private AnimationCurve m_moveCurve;
	[SerializeField] private float m_range = 4.0f;
	[SerializeField] private float m_angle = 60.0f;
	[SerializeField] private float m_delayInputValueMin;
	[SerializeField] private float m_idleTimeOut = 1.5f;
	[SerializeField] private float m_delayInputValueMax = 1.0f;
	[SerializeField] private float m_delayInputPresses = 6.0f;
	[SerializeField] private AnimationCurve m_delayInputCurve = AnimationCurve.Linear(1.0f, 1.0f, 0.0f, 0.0f);
	[SerializeField] private AnimationCurve m_flurrySpeedCurve;
	[SerializeField] private float m_flurrySpeedMax = 1.5f;
	[SerializeField] private float m_flurrySpeedMin = 1.0f;

	/// <summary>
	/// Starts true, so the first GetAttack returns the opening attack.
	/// </summary>
	private bool m_useInAttack = true;

	public PlayerCombatAttack FinisherAttack => m_finisherAttack;
	public PlayerCombatAttack FinisherAttackAlt => m_finisherAttackAlt;
	public bool UseFirstAttack { set { m_useInAttack = value; } }
	public float Range => m_range;
	public float Angle => m_angle;
	public AnimationCurve MoveCurve => m_moveCurve;
	public float IdleTimeOut => m_idleTimeOut;

	/// <summary>
	/// Normalizes presses against m_delayInputPresses, clamped to 0..1, then maps the curve result
	/// from min to max. For example, 3 presses of 6 gives 0.5; if the curve returns 0.5 with min 0
	/// and max 1, the delay is 0.5.
	/// </summary>
	public float GetInputDelay(int numPresses)
	{
		var t = m_delayInputCurve.Evaluate(Mathf.Clamp01(numPresses / m_delayInputPresses));
		return t * (m_delayInputValueMax - m_delayInputValueMin) + m_delayInputValueMin;
	}

	/// <summary>
	/// Uses the same press normalization as the input delay. A curve value of 0.5 with the default
	/// 1.0..1.5 range gives a speed of 1.25.
	/// </summary>
	public float GetFlurrySpeed(int numPresses)
	{
		var t = m_flurrySpeedCurve.Evaluate(Mathf.Clamp01(numPresses / m_delayInputPresses));
		return t * (m_flurrySpeedMax - m_flurrySpeedMin) + m_flurrySpeedMin;
	}

	/// <summary>
	/// Yields in a fixed order: opening attack, each loop attack, pre-finisher, finisher, alternate
	/// finisher.
	/// </summary>
	public IEnumerable<PlayerCombatAttack> AllAttacks
	{
		get
		{
			yield return m_inAttack;
			for (int i = 0; i < m_attackLoop.Length; i++)
			{
				yield return m_attackLoop[i];
			}
			yield return m_preFinisherAttack;
			yield return m_finisherAttack;
			yield return m_finisherAttackAlt;
		}
	}

	private PlayerCombatAttack FindAttack(Controller a_controller, int a_attackIndex, Transform a_origin)
	{
		int index = 0;
		// Press 1 and press 0 both map to loop slot 0.
		int loopIndex = Mathf.Max(a_attackIndex - 1, 0);
		if (m_attackLoopRamp)
		{
			if (loopIndex >= m_attackLoop.Length)
			{
				// After one full pass, the cycle skips slot 0. With 4 loop attacks, loopIndex 4
				// gives 1, 5 gives 2, 6 gives 3 and 7 gives 1 again.
				index = (loopIndex - m_attackLoop.Length) % (m_attackLoop.Length - 1) + 1;
			}
			else
			{
				index = loopIndex;
			}
		}
		else
		{
			// Plain wrap-around: with 4 loop attacks, loopIndex 5 gives slot 1.
			index = loopIndex % m_attackLoop.Length;
		}

		Debug.Log($"{index} : {m_attackLoop[index]} : {m_attackLoop[index].Animation}");
		bool usingShield = a_controller.Armor.Count > 0;
		//Break a shield. Do a finisher
		if (usingShield)
		{
			PlayerCombatAttack atk1 = null;
			// The armor test uses the same attack that would otherwise be returned.
			if (m_useInAttack)
				atk1 = m_inAttack;
			else
				atk1 = m_attackLoop[index];
			
			List<Hit> hitsToCheck = new List<Hit>();
			CombatEffect.ApplyContext context = new CombatEffect.ApplyContext()
			{
				Target = new CombatTarget(a_controller.GetComponent<Targetable>()),
				Origin = a_origin,
				Blocked = false,
				BlockBreaker = false
			};

			// Only the hit effects contribute. Container is set before GetHit so each hit is built
			// from this attack.
			foreach (CombatEffect effect in atk1.CombatEffects)
			{
				CombatEffectHit effectHit = effect as CombatEffectHit;
				if (effectHit != null)
				{
					effectHit.Container = atk1;
					hitsToCheck.Add(effectHit.GetHit(context));
				}
			}

			bool checkArmorBreakers = false;
			// Each subscriber is called on its own and the results are ORed, because invoking the
			// multicast delegate directly would keep only the last return value.
			foreach (Controller.WillHitsBreakArmorDelegate subscriber in a_controller.WillHitsBreakArmor.GetInvocationList())
			{
				checkArmorBreakers |= subscriber(hitsToCheck);
			}

			if (checkArmorBreakers)
			{
				// Odd loop indices give the alternate finisher, so consecutive armor breaks
				// alternate between the two.
				if (loopIndex % 2 != 0)
				{
					return m_finisherAttackAlt;
				}
				else
				{
					return m_finisherAttack;
				}
			}
		}

		if (m_useInAttack)
		{
			return m_inAttack;
		}
		else
		{
			return m_attackLoop[index];
		}
	}

	public PlayerCombatAttack GetAttack(Controller a_controller, int a_attackIndex, Transform a_origin)
	{
		PlayerCombatAttack attack = FindAttack(a_controller, a_attackIndex, a_origin);
		// The flag is cleared only after FindAttack has read it, so the opening attack is returned
		// exactly once per reset.
		if (m_useInAttack)
		{
			m_useInAttack = false;
		}
		return attack;
	}

	public void SetUseInAttack()
	{
		m_useInAttack = true;
	}

	public bool IsFinisher(PlayerCombatAttack a_attack)
	{
		// A null attack is never a finisher.
		if(a_attack == null)
		{
			return false;
		}
		return a_attack == m_finisherAttack || a_attack == m_finisherAttackAlt;
	}
}
