using UnityEngine;

/// <summary>
/// Marks a card that was appended to a map slot on top of the slot's encounter; such slots take no
/// tamper cards. The mark is kept in the card's data, so it comes back when the card is loaded.
/// </summary>
public class MapAppendage : MonoBehaviour
{
    private void Awake()
    {
        Card card = GetComponent<Card>();
        if (card != null && card.CardData != null)
        {
            card.CardData.MapAppendage = true;
        }
    }
}
