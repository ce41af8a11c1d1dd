/// <summary>
/// Callback that receives a projectile owner and the projectile involved.
/// </summary>
public delegate void ProjectileOwnerDelegate(ICombatProjectileOwner a_owner, CombatProxyProjectile a_projectile);
