/// <summary>
/// Death causes valued 0 to 4; NONE and NotDead are both aliases of None.
/// </summary>
public enum PlayerDeathType
{
	None,
	Combat,
	Wounds,
	Starvation,
	Forfeit,
	NONE = None,
	NotDead = None
}
