/*
 * Turns an applied combat effect into one hit. OnApply drops out for a missing, dead or
 * hit-ignoring target, then builds the Hit with GetHit and works out and applies the damage. It
 * then tells the source controller, the target controller and, when m_postStimulus is set, the
 * target's actor.
 */
using UnityEngine;

/// <summary>
/// Strikes the target: the source's attack damage (scaled, blocked, modified and reduced by the
/// target's defences) is taken from the target's health, both controllers hear about the hit and
/// the target's actor gets a hit stimulus to react to.
/// </summary>
public class CombatEffectHit : CombatEffect
{
	#region Inspector Variables

	[SerializeField]
	private string m_hitId = "hit";
	[SerializeField]
	private HitDirection m_direction;
	[SerializeField]
	private HitDirectionVertical m_verticalDirection;
	[SerializeField]
	private HitImpulse m_impulse;
	[SerializeField]
	private float m_damageMultiplier = 1.0f;
	[SerializeField]
	private float m_flurryDamageMultiplier = 1.0f;
	[SerializeField]
	private bool m_ignoreFlurryModifierOuts;
	[SerializeField]
	private bool m_ignoreForComboCounter;
	[SerializeField]
	private bool m_postStimulus = true;

	#endregion

	#region Properties

	public string HitId
	{
		get { return m_hitId; }
	}

	public HitDirection Direction
	{
		get { return m_direction; }
	}

	public HitDirectionVertical VerticalDirection
	{
		get { return m_verticalDirection; }
	}

	public HitImpulse Impulse
	{
		get { return m_impulse; }
	}

	/// <summary>
	/// Protection damage of this hit when it is part of a flurry.
	/// </summary>
	public float FlurryDamageMultiplier
	{
		get { return m_flurryDamageMultiplier; }
	}

	public bool IgnoreFlurryModifierOuts
	{
		get { return m_ignoreFlurryModifierOuts; }
	}

	public bool IgnoreForComboCounter
	{
		get { return m_ignoreForComboCounter; }
	}

	#endregion

	#region Public Functions

	/// <summary>
	/// The hit this effect would deal in a_context, without dealing it.
	/// </summary>
	public Hit GetHit(ApplyContext a_context)
	{
		Targetable source = Source;
		Targetable target = a_context.Target.Targetable;

		Vector3 targetPosition = a_context.Target.Position;
		// The origin prefers the context's Origin transform, then the source's position, then the
		// target's own position, which gives a zero offset.
		Vector3 originPosition = a_context.Origin != null
			? a_context.Origin.position
			: (source != null ? source.transform.position : targetPosition);

		Vector3 direction = targetPosition - originPosition;
		direction.y = 0.0f;
		// A zero flat offset, as when origin and target coincide, falls back to the source's
		// forward or to world forward, so Normalize gets a nonzero vector.
		if (direction.sqrMagnitude < 0.0001f)
		{
			direction = source != null ? source.transform.forward : Vector3.forward;
		}
		direction.Normalize();

		// A block breaker cancels the block: Blocked true with BlockBreaker true gives Blocked
		// false and HitWasBlockBreaker true.
		return new Hit()
		{
			Id = m_hitId,
			Effect = this,
			Source = source,
			Target = target,
			Position = targetPosition,
			Direction = direction,
			Blocked = a_context.Blocked && !a_context.BlockBreaker,
			BlockBreaker = a_context.BlockBreaker,
			HitWasBlockBreaker = a_context.Blocked && a_context.BlockBreaker
		};
	}

	#endregion

	#region CombatEffect

	protected override bool OnApply(ApplyContext a_context)
	{
		Targetable target = a_context.Target.Targetable;
		if (target == null)
		{
			return false;
		}

		Destroyable destroyable = target.Destroyable;
		if (destroyable != null && destroyable.IsDead)
		{
			return false;
		}

		Controller targetController = target.Controller;
		// IgnoreHits above zero drops the whole hit: no damage, no notifications and no stimulus.
		if (targetController != null && targetController.IgnoreHits > 0)
		{
			return false;
		}

		Hit hit = GetHit(a_context);

		Controller sourceController = hit.Source != null ? hit.Source.Controller : null;

		// Damage
		if (destroyable != null && m_damageMultiplier > 0.0f)
		{
			// The order of steps is: base attack damage (1 without a source controller) times
			// m_damageMultiplier, then the block multiplier, then ModifyDamageIn by ref, then
			// defences. For example, 10 × 1.5 = 15, and a block at 0.5 gives 7.5 before the
			// modifier and defences.
			float damage = (sourceController != null ? sourceController.CalculateAttackDamage() : 1.0f) * m_damageMultiplier;

			if (hit.Blocked && targetController != null)
			{
				damage *= targetController.BlockedDamageMultiplier.Value;
			}

			if (targetController != null)
			{
				Controller.ModifyDamageDelegate modifyDamageIn = targetController.ModifyDamageIn;
				if (modifyDamageIn != null)
				{
					modifyDamageIn(Container, target, ref damage, Destroyable.DamageType.Direct, hit.Blocked);
				}

				damage = targetController.ApplyDefences(damage);
			}

			// Damage brought to zero or below is not applied at all.
			if (damage > 0.0f)
			{
				destroyable.ApplyDamage(new Destroyable.Damage()
				{
					Amount = damage,
					Container = Container,
					Type = Destroyable.DamageType.Direct,
					Shielded = hit.Blocked
				});
			}
		}

		// Notifications
		if (sourceController != null)
		{
			// Notifications go out even when no damage was dealt, such as with a zero multiplier
			// or damage reduced to nothing by defences.
			sourceController.Hit(hit);
		}

		if (targetController != null)
		{
			targetController.HitBy(hit, hit.Direction);
		}

		if (m_postStimulus)
		{
			Actor actor = target.GetComponent<Actor>();
			if (actor != null)
			{
				// Posted last, after the damage and both notifications.
				actor.PostStimulus(new StimulusHit(this, hit.Direction, hit.Blocked, hit.BlockBreaker));
			}
		}

		// True marks the hit as applied even when it did no damage.
		return true;
	}

	protected override void OnRevert(ApplyContext a_context)
	{
		// A hit can't be taken back
	}

	#endregion
}
