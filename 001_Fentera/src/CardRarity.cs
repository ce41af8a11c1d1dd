/// <summary>
/// Rarity tiers on distinct bits 1 to 16; no member is 0, so default(CardRarity) matches none.
/// </summary>
public enum CardRarity
{
	Common = 1,
	Bronze = 2,
	Platinum = 4,
	Obsidian = 8,
	Brimstone = 0x10
}
