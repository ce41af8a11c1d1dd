/// <summary>
/// Effect event kinds: Default is 0, followed by Start and Stop.
/// </summary>
public enum EffectEventType
{
	Default,
	Start,
	Stop
}
