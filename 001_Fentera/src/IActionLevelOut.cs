/// <summary>
/// An action that takes the player out of the level; leaving the level waits while one runs.
/// </summary>
public interface IActionLevelOut
{
}
