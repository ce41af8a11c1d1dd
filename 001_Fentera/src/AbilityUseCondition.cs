/// <summary>
/// Stages of ability use ordered 0 to 2; an unset value reads as Begin.
/// </summary>
public enum AbilityUseCondition
{
	Begin,
	Hit,
	Complete
}
