/// <summary>
/// Armour worn by a controller (see Controller.Armor); while a controller wears any, its hits are
/// taken by the armour first.
/// </summary>
public interface IArmored
{
}
