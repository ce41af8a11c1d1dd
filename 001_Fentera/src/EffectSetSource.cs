/// <summary>
/// Effect set origins valued 0 to 6; Count is 7, one past the last source.
/// </summary>
public enum EffectSetSource
{
	Actor,
	Weapon,
	Shield,
	Armour,
	Helm,
	Artifact,
	Voice,
	Count
}
