/// <summary>
/// Equipment that adds to the player's defence (shields, rings, helms).
/// </summary>
public class DefenceEquipment : Equipment
{
	public DefenceEquipmentRef Ref
	{
		get { return base.Ref as DefenceEquipmentRef; }
	}
}
