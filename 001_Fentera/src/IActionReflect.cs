/// <summary>
/// Projectile contract with paired checks and handlers for reflecting or defending against a
/// projectile, plus a lookup of the reflect target.
/// </summary>
public interface IActionReflect
{
	bool CanReflect(CombatProxyProjectile a_projectile);

	bool CanDefend(CombatProxyProjectile a_projectile);

	void OnReflect(CombatProxyProjectile a_projectile);

	void OnDefend(CombatProxyProjectile a_projectile);

	Targetable GetReflectTarget(CombatProxyProjectile a_projectile);
}
