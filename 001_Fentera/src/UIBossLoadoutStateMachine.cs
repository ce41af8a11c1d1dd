/// <summary>
/// Passes the loadout at Init, and each open notification, to every state in States in enumeration
/// order.
/// </summary>
public class UIBossLoadoutStateMachine : SimpleStackStateMachine<UIBossLoadoutState>
{
	public void Init(UIBossLoadout a_loadout)
	{
		foreach (UIBossLoadoutState state in States)
		{
			state.Init(a_loadout);
		}
	}

	public void OnOpen()
	{
		foreach (UIBossLoadoutState state in States)
		{
			state.OnOpen();
		}
	}
}
