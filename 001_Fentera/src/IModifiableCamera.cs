/// <summary>
/// Camera that accepts camera modifiers to add and remove.
/// </summary>
public interface IModifiableCamera
{
	void Add(ICameraModifier a_modifier);

	void Remove(ICameraModifier a_modifier);
}
