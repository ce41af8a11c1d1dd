/// <summary>
/// Three AI class tiers ordered 0 to 2; an unset value reads as Basic.
/// </summary>
public enum AIClassType
{
	Basic,
	Advanced,
	Elite
}
