/// <summary>
/// Callback that receives only the projectile owner when it is cancelled.
/// </summary>
public delegate void ProjectileOwnerCancelDelegate(ICombatProjectileOwner a_owner);
