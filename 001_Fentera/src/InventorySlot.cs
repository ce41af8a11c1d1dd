/// <summary>
/// The inventory slot a model is worn in; models that are not worn are initialised without one.
/// </summary>
public class InventorySlot
{
}
