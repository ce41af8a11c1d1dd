/// <summary>
/// Shows an equipment card's weapon damage, truncated to an integer, as a comparable stat.
/// Non-equipment cards count as zero, and the component hides itself whenever the card's damage is
/// zero.
/// </summary>
public class CardInfoWeaponDamage : CardInfoStat
{
    #region Functions
    /// <summary>
    /// Sets the card component.
    /// </summary>
    /// <param name="a_card">The card.</param>
    public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
    {
        base.SetCard(a_card, a_cardInfoPanel);

        bool showDamage = GetStat(a_card) != 0;

        gameObject.SetActive(showDamage);
    }

    public override int GetStat(Card a_card)
    {
        EquipmentCard equipment = a_card as EquipmentCard;
        if (equipment != null)
        {
            return (int)equipment.WeaponDamage;
        }
        return 0;
    }
    #endregion
}
