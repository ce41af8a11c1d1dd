/*
 * Shows the card's score value, but only while the current challenge instance exists and is
 * scored.
 */
using UnityEngine;

public class CardInfoScore : CardInfoComponent
{
    #region SerializeFields
    [SerializeField]
    private UILabel m_value;
    #endregion

    #region Functions
    /// <summary>
    /// Sets the card component on refresh.
    /// </summary>
    public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
    {
        // Hiding first means every case that fails the check below ends with the component hidden,
        // even if an earlier card had shown it.
        gameObject.SetActive(false);
        if (Challenge.Instance != null && Challenge.Instance.IsScored)
        {
            gameObject.SetActive(true);
            m_value.text = a_card.CardData.ScoreValue.ToString();
        }
    }
    #endregion
}
