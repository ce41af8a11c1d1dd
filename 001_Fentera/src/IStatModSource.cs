/// <summary>
/// Source of stat modifications that exposes its own source reference.
/// </summary>
public interface IStatModSource
{
	IStatModSource StatModSource { get; }
}
