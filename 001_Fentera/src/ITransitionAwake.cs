/// <summary>
/// Transition part with an Awake entry point.
/// </summary>
public interface ITransitionAwake
{
	void Awake();
}
