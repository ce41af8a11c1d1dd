/// <summary>
/// Something whose behaviour is gated by conditions (e.g. an action's entry and exit conditions).
/// Conditions find their owner up the hierarchy.
/// </summary>
public interface IConditionOwner
{
}
