/// <summary>
/// Pairs a finisher attack with its faction, direction, distance and variant index.
/// </summary>
public struct FinisherAttack
{
	public PlayerCombatAttack attack;

	public FinisherFaction faction;

	public FinisherDirection direction;

	public FinisherDistance distance;

	public int variant;
}
