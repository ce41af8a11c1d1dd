/// <summary>
/// Fixes StatModification's type argument to float, giving a concrete non-generic class.
/// </summary>
public class FloatStatModification : StatModification<float>
{

}
