/*
 * Shows a single stat badge for a card, or hides itself. Weapons show their damage, defence
 * equipment shows a positive defence value, and artifacts show their quantity, each with its own
 * sprite name.
 */
using UnityEngine;

public class EquipmentStatDisplay : MonoBehaviour
{
    [SerializeField]
    private UILabel m_equipmentStatLabel = null;
    [SerializeField]
    private UISprite m_equipmentStatSprite = null;

    [SerializeField]
    private string m_damageSpriteName = "gui_icon_stat_damage";
    [SerializeField]
    private string m_defenceSpriteName = "gui_icon_stat_defence";
    [SerializeField]
    private string m_usesSpriteName = "gui_icon_stat_charge";

    public void AttachCard(Card a_card)
    {
        if (a_card is EquipmentCard)
        {
            EquipmentCard equipmentCard = a_card as EquipmentCard;
            if (equipmentCard.Equipment is WeaponRef)
            {
                SetStatValue(equipmentCard.WeaponDamage.ToString(), m_damageSpriteName);
                return;
            }
            else if (equipmentCard.Equipment is DefenceEquipmentRef && equipmentCard.DefenceValue > 0)
            {
                SetStatValue(equipmentCard.DefenceValue.ToString(), m_defenceSpriteName);
                return;
            }
            else if (equipmentCard.Equipment is ArtifactRef)
            {
                SetStatValue(equipmentCard.ArtifactQuantity.ToString(), m_usesSpriteName);
                return;
            }
        }

        // Reached for cards that are not equipment and for equipment matching no branch, including
        // defence equipment whose value is 0.
        gameObject.SetActive(false);
    }

    private void SetStatValue(string label, string spriteName)
    {
        // The object is reactivated here because an earlier AttachCard may have hidden it.
        gameObject.SetActive(true);

        m_equipmentStatLabel.text = label;
        m_equipmentStatSprite.spriteName = spriteName;
    }
}
