/// <summary>
/// Owner of a single ModifierRef.
/// </summary>
public interface IModifierOwner
{
	ModifierRef Modifier { get; }
}
