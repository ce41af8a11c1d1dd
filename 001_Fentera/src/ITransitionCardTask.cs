/// <summary>
/// Marks the tasks that take the player off the current map (to the next dungeon level or out of
/// the challenge); an encounter card that holds one is a transition card.
/// </summary>
public interface ITransitionCardTask
{
}
