/// <summary>
/// Input axes valued 0 to 4; Count is 5, one past the last.
/// </summary>
public enum InputAxis
{
	Move,
	Scroll,
	Pan,
	Orbit,
	TimeDilation,
	Count
}
