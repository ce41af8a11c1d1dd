/// <summary>
/// Anything that owns and exposes a Model.
/// </summary>
public interface IModelOwner
{
	Model Model { get; }
}
