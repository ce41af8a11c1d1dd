/*
 * Projectile owner: predicts a hit on a target as a nullable float, tells whether it can reflect,
 * exposes its team and transform, and holds settable delegates for cancel, engage and disengage.
 */
using UnityEngine;

public interface ICombatProjectileOwner
{
	float? TestForFutureHit(Targetable a_target, bool a_reflectOnly);

	bool CanReflect { get; }

	TeamType Team { get; }

	Transform ProjectileTransform { get; }

	ProjectileOwnerCancelDelegate OnProjectileCancelled { get; set; }

	ProjectileOwnerDelegate OnProjectileEngaged { get; set; }

	ProjectileOwnerDelegate OnProjectileDisengaged { get; set; }
}
