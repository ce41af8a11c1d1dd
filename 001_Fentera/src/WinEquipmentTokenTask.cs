using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

/// <summary>
/// The token of an equipment card is won, whether or not its unlock goal has been reached: it is
/// built and put in the bowl with the pending tokens. The card must be the player's: equipped, or
/// in the reserve when m_allowReserved is set. Otherwise, or when the card cannot give a token,
/// nothing is won and the task fails.
/// </summary>
[Name("Win Equipment Token")]
[Category("Token")]
public class WinEquipmentTokenTask : ActionTaskCard
{
    [SerializeField][HideInInspector] public bool m_allowReserved;

    protected override string info
    {
        get { return "Win Equipment Token of " + agentInfo + (m_allowReserved ? "\n(reserve allowed)" : string.Empty); }
    }

    protected override void OnExecute()
    {
        EquipmentCard card = Card as EquipmentCard;
        if (card == null || !CanWin(card))
        {
            EndAction(false);
            return;
        }

        StartCoroutine(Win(card));
    }

    private bool CanWin(EquipmentCard a_card)
    {
        if (!a_card.CanGiveTokens || a_card.TokenOwner == null || EquipmentStats.Instance == null)
        {
            return false;
        }

        Player player = Player.Instance;
        if (player == null)
        {
            return false;
        }

        Inventory.Data inventoryData = player.InventoryData;
        foreach (EquipmentCard equipped in inventoryData.EquippedCards)
        {
            if (equipped == a_card)
            {
                return true;
            }
        }

        return m_allowReserved && Inventory.IsReserved(inventoryData, a_card);
    }

    private IEnumerator Win(EquipmentCard a_card)
    {
        yield return StartCoroutine(EquipmentStats.Instance.WinRewards(a_card));
        EndAction(true);
    }
}
