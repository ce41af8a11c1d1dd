/// <summary>
/// What an encounter was started from: the encounter card, trial card or challenge that the
/// encounter's tasks can read back as their source.
/// </summary>
public interface IEncounterSource
{
}
