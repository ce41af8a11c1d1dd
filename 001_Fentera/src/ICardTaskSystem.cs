/// <summary>
/// Task system tied to a single Card.
/// </summary>
public interface ICardTaskSystem
{
	Card Card { get; }
}
