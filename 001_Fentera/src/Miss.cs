/// <summary>
/// Records a miss through the combat effect hit involved.
/// </summary>
public struct Miss
{
	public CombatEffectHit Effect;
}
