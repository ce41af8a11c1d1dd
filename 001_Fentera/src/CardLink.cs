using System;
using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// Links to a card asset, or to a specific live card when the card has an instance id.
/// </summary>
[System.Serializable]
public class CardLink : AssetLink<Card>, IAgentComponent
{
    public string m_instanceId = null;

    public CardLink()
    {
    }

    public CardLink(Card a_card)
    {
        this.Set(a_card);
    }

    #region AssetLink Implementation

    public override Type Type { get { return typeof(Card); } }
    public override IAssetQuery<Card> AssetLibrary { get { return AssetManager.Instance.Cards; } }

    public string InstanceId { get { return m_instanceId; } set { m_instanceId = value; } }

    /// <summary>
    /// Live cards are stored by instance id and asset id with the guid cleared; prefabs fall back
    /// to a plain asset link.
    /// </summary>
    public override void Set(Card a_card)
    {
        // check if this is a card instance
        if (a_card != null && a_card.CardData != null && string.IsNullOrEmpty(a_card.CardData.InstanceId) == false)
        {
            Card card = Card.GetCardInstanceByInstanceId(a_card.CardData.InstanceId);
            if (card != null)
            {
                this.m_instanceId = card.CardData.InstanceId;
                this.m_id = card.AssetId;
                this.m_assetGuid = null;

                return;
            }
        }

        this.m_instanceId = null;
        base.Set(a_card);
    }

    /// <summary>
    /// An instance link resolves only while that card is alive, and returns null otherwise.
    /// </summary>
    public override Card Resolve()
    {
        if (string.IsNullOrEmpty(m_instanceId) == false)
            return Card.GetCardInstanceByInstanceId(m_instanceId);

        return base.Resolve();
    }

    /// <summary>
    /// Two links are equal when they name the same asset and the same live instance.
    /// </summary>
    public override bool Equals(AssetLink a_other)
    {
        CardLink otherCardLink = a_other as CardLink;
        if ((object)otherCardLink == null)
        {
            return base.Equals(a_other);
        }

        return base.Equals(a_other) &&
            this.m_instanceId == otherCardLink.m_instanceId;
    }

    public override bool Equals(object a_obj)
    {
        if ((object)this == null || a_obj == null)
            return object.Equals(this, a_obj);

        CardLink link = a_obj as CardLink;
        if ((object)link == null)
            return false;

        return Equals((AssetLink)link);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = base.GetHashCode();

            hash = hash * 31 + (m_instanceId ?? string.Empty).GetHashCode();

            return hash;
        }
    }

    #endregion

    /// <summary>
    /// Localises a linked card parameter as the resolved card's title.
    /// </summary>
    public static string LocaliseCard(object a_obj, StringLibrary a_lib)
    {
        CardLink link = a_obj as CardLink;
        if ((object)link == null || link.IsNull)
            return "*NONE*";
        return Card.LocaliseCard(link.Resolve(), a_lib);
    }

    #region IAgentComponent Implementation

    /// <summary>
    /// Resolves on each access, so it follows the current live card or asset.
    /// </summary>
    public Component Component { get { return Resolve(); } }

    #endregion
}
