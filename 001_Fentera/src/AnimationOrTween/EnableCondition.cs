/*
 * Handling of a disabled object, valued 0 to 2; DoNothing is the default.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState
	}
}
