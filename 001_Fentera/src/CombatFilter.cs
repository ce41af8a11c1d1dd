/// <summary>
/// Which attacks a protection lets through to what it protects.
/// </summary>
public class CombatFilter
{
}
