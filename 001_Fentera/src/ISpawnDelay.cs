/// <summary>
/// Two flags that gate the start of normal and showcase spawning.
/// </summary>
public interface ISpawnDelay
{
	bool StartSpawn { get; }

	bool StartShowCaseSpawn { get; }
}
