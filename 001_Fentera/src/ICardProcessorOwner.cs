/// <summary>
/// Anything that owns and exposes a CardProcessor.
/// </summary>
public interface ICardProcessorOwner
{
	CardProcessor CardProcessor { get; }
}
