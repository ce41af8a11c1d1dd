/// <summary>
/// Observer notified when a combat proxy engages or disengages.
/// </summary>
public interface ICombatProxyObserver
{
	void OnProxyEngaged(CombatProxy a_proxy);

	void OnProxyDisengaged(CombatProxy a_proxy);
}
