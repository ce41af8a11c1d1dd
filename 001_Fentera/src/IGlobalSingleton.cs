/// <summary>
/// Singleton that reports whether its instance currently exists.
/// </summary>
public interface IGlobalSingleton
{
	bool HasInstance { get; }
}
