/// <summary>
/// A parsed effect event: Name is the event to trigger, Tag the name without its "_start" or
/// "_stop" suffix, Type which of the two it was.
/// </summary>
public class EffectEventInfo
{
	public string Name;

	public string Tag;

	public EffectEventType Type;
}
