/// <summary>
/// Transition part with a Start entry point.
/// </summary>
public interface ITransitionStart
{
	void Start();
}
