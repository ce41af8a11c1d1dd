/// <summary>
/// Fixes StatModification's type argument to int, giving a concrete non-generic class.
/// </summary>
public class IntStatModification : StatModification<int>
{

}
