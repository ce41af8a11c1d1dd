/// <summary>
/// Fixes StatModification's type argument to ModifiableFloat, giving a concrete non-generic class.
/// </summary>
public class ModifiableFloatStatModification : StatModification<ModifiableFloat>
{

}
