using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// A library asset that stamps a card as belonging to a group, e.g. the dealer's cards or an
/// encounter chain. A card keeps the mark's id in its saved data.
/// </summary>
public class CardMark : MonoBehaviour, IAsset
{
    [SerializeField]
    private string m_id;

    [SerializeField]
    [HideInInspector]
    private string m_assetGuid;

    public string AssetId
    {
        get { return m_id; }
    }

    public string AssetGuid
    {
        get { return m_assetGuid; }
    }

    /// <summary>
    /// The mark of the card whose task graph is running, so cards that graph makes can carry the
    /// same mark; null when the graph belongs to no card or the card is unmarked.
    /// </summary>
    public static CardMark GetInheritedMark(ITaskSystem a_ownerSystem)
    {
        if (a_ownerSystem == null)
        {
            return null;
        }

        Card card = null;
        Agent agent = a_ownerSystem.agent;
        if (agent != null && !agent.IsNull)
        {
            card = agent.Object as Card;
            if (card == null && agent.Component != null)
            {
                card = agent.Component.GetComponentInParent<Card>();
            }
        }

        if (card == null)
        {
            Component owner = a_ownerSystem.baseObject as Component;
            if (owner != null)
            {
                card = owner.GetComponentInParent<Card>();
            }
        }

        return card != null ? card.Mark : null;
    }
}
