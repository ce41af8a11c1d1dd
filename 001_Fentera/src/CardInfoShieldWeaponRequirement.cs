/*
 * Shows a one-handed requirement label only on equipment cards whose category is Shield, and hides
 * the label on all other cards.
 */
using UnityEngine;

public class CardInfoShieldWeaponRequirement : CardInfoComponent
{

    #region SerializeFields

    [SerializeField]
    private UILabel m_label;
    [SerializeField]
    private Color m_failColour;

    [SerializeField]
    private StringLink m_stringLink = new StringLink();
    #endregion

    public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
    {
        EquipmentCard equipmentCard = a_card as EquipmentCard;

        if(equipmentCard != null && equipmentCard.EquipmentCategory == Equipment.EquipmentType.Shield)
        {
            m_label.enabled = true;
            GlobalStrings globalStrings = GlobalStrings.Instance;
            GlobalStringLibrary stringLibrary = GlobalStringLibrary.Instance;

            // The requirement text is built from the serialized string link, with the global
            // one-handed string passed as its parameter.
            UIUtils.SetLabelText(m_label, m_stringLink, UIManager.StringLibrary, null, globalStrings.OneHanded);
        }
        else
        {
            m_label.enabled = false;
        }
    }
}
