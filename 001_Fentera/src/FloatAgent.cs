/// <summary>
/// Carries a float through an event, so its listeners can read and change it; e.g. the amount of
/// food a step of travel eats, or the health a meal gives.
/// </summary>
public class FloatAgent : ValueTypeAgent<float>
{
}
