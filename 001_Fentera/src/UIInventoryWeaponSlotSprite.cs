/*
 * Picks the weapon slot's sprite name from the equipped weapon's handedness, returning an empty
 * string when there is no player, inventory data, weapon, weapon card or weapon reference.
 */
using UnityEngine;

public class UIInventoryWeaponSlotSprite : UIInventorySlotSprite
{
    [SerializeField] private string m_oneHandedSpriteName;
    [SerializeField] private string m_twoHandedSpriteName;
    [SerializeField] private string m_dualWieldSpriteName;

    protected override string GetSpriteName()
    {
        if (Player.Instance == null || Player.Instance.InventoryData == null)
            return string.Empty;

        var weaponData = Player.Instance.InventoryData.Weapon;
        if (weaponData == null || weaponData.Card == null)
            return string.Empty;

        // Equipment that is not a WeaponRef also yields an empty name.
        var weaponRef = weaponData.Card.Equipment as WeaponRef;
        if (weaponRef == null)
            return string.Empty;

        switch (weaponRef.Handedness)
        {
            case Handedness.OneHanded:
                return m_oneHandedSpriteName;
            case Handedness.TwoHanded:
                return m_twoHandedSpriteName;
            case Handedness.DualWielding:
                return m_dualWieldSpriteName;
            default:
                // A handedness other than the three listed throws instead of returning a name.
                throw new System.ArgumentOutOfRangeException();
        }
    }
}
