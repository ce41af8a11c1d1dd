/*
 * Picks the shield slot sprite. It returns an empty name when there is no player or inventory
 * data, the invalid sprite when a shield can't be equipped, and the valid sprite otherwise.
 */
using UnityEngine;

public class UIInventoryShieldSlotSprite : UIInventorySlotSprite
{
    [SerializeField]
    private string m_validSpriteName = null;
    [SerializeField]
    private string m_invalidSpriteName = null;

    protected override string GetSpriteName()
    {
        if (Player.Instance == null || Player.Instance.InventoryData == null)
        {
            return string.Empty;
        }
        if (!Inventory.CanEquipShield(Player.Instance.InventoryData))
        {
            return m_invalidSpriteName;
        }
        return m_validSpriteName;
    }
}
