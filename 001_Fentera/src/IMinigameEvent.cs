/// <summary>
/// Marks the events that minigames (chance cards, dice, pendulum, wheel) trigger, so listeners
/// bound to them can be found by kind.
/// </summary>
public interface IMinigameEvent
{
}
