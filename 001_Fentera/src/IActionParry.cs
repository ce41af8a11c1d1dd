/// <summary>
/// Parry action: its effect container, a nullable ParryTime, counter capability flags, and calls to
/// counter or cancel the counter.
/// </summary>
public interface IActionParry
{
	ICombatEffectContainer Container { get; }

	float? ParryTime { get; }

	bool CanCounter { get; }

	bool CanBePaused { get; }

	bool IsPushBack { get; }

	void Counter(bool a_pause);

	void CounterCancel();
}
