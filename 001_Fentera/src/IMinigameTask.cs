/// <summary>
/// Minigame task exposing a title string.
/// </summary>
public interface IMinigameTask
{
	string Title { get; }
}
