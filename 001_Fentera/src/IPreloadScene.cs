/// <summary>
/// Exposes the target Scene to preload.
/// </summary>
public interface IPreloadScene
{
	Scene TargetScene { get; }
}
