/*
 * Shows the value of purchasable cards. For any other card the label is left untouched, so it
 * keeps its previous text.
 */
using UnityEngine;

public class CardInfoValue : CardInfoComponent
{
    #region SerializeFields
    [SerializeField]
    private UILabel m_value;
    #endregion

    public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
    {
        IPurchasable purchasableCard = a_card as IPurchasable;
        if (purchasableCard != null)
        {
            m_value.text = purchasableCard.Value.ToString();
        }
    }
}
