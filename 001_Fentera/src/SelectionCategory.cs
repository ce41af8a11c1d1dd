/// <summary>
/// UI selection groups valued 0 to 4; Main is the default.
/// </summary>
public enum SelectionCategory
{
	Main,
	Menu,
	Dialogue,
	Navigation,
	Inventory
}
