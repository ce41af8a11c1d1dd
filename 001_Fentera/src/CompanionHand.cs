using UnityEngine;

/// <summary>
/// The player's companion hand: it holds the companion card the player takes into the dungeon.
/// </summary>
public class CompanionHand : HideableHand
{
    /// <summary>
    /// Sets the hand up and equips a_companionCard into it; with no card the hand starts empty.
    /// </summary>
    public void Init(CompanionCard a_companionCard)
    {
        Init();

        if (a_companionCard != null)
        {
            PlayerCompanion.Equip(a_companionCard, null);
        }
    }
}
