/// <summary>
/// Gives an equipment card's defence value as an int, and 0 for any other card.
/// </summary>
public class CardInfoDefence : CardInfoStat
{
	public override int GetStat(Card a_card)
	{
		EquipmentCard equipmentCard = a_card as EquipmentCard;
		if (equipmentCard != null)
		{
			return (int)equipmentCard.DefenceValue;
		}
		return 0;
	}
}
