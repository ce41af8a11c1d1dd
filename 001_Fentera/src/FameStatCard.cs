/*
 * Shows the player's fame as an integer stat card. It picks combat or non-combat gain and lose
 * effects and tags each change with the fame floating-text category. It can also fill the card art
 * as a fraction of an equipment card's fame requirement.
 */
using UnityEngine;

public class FameStatCard : IntStatCard
{
    public override IStat<int> Stat
    {
        get { return Player.Instance.Fame; }
    }

    protected override string GetGainEffect(int a_diff)
    {
        return CombatEncounter.Instance != null ? "fame_gain_combat" : "fame_gain";
    }

    protected override string GetLoseEffect(int a_diff)
    {
        return CombatEncounter.Instance != null ? "fame_lose_combat" : "fame_lose";
    }
    protected override Change GetChange(int a_diff)
    {
        var change = base.GetChange(a_diff);

        if (change != null)
        {
            change.Category = FloatingText.Category.FameStat;
        }

        return change;
    }

    public void ShowFameRequirement(EquipmentCard a_equipmentCard)
    {
        if (a_equipmentCard != null)
        {
            // Fill is current fame over required fame, e.g. 30 of 60 gives 0.5; passing null
            // instead clears the fill and hides the notification.
            UpdateArtFill((float)LastStatValue / (float)a_equipmentCard.RequiredFame);

            DeckManager.Instance.StatHand.FameNotification.GetComponent<LightIntensityTween>().Show();
        }
        else
        {
            UpdateArtFill(0f);

            DeckManager.Instance.StatHand.FameNotification.GetComponent<LightIntensityTween>().Hide();
        }
    }

}
