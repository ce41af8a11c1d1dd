/// <summary>
/// Counter kind, or None, which is 0 and the default, for no counter.
/// </summary>
public enum CounterMode
{
	None,
	Melee,
	Ranged
}
