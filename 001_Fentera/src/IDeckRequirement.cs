/// <summary>
/// Deck requirement failure message and its format parameters.
/// </summary>
public interface IDeckRequirement
{
	IStringLibraryReader FailureText { get; }

	object[] FailureTextParams { get; }
}
