/// <summary>
/// Float inputs: Scroll is 0 and Count is 1.
/// </summary>
public enum InputFloat
{
	Scroll,
	Count
}
