/*
 * Shows a token marker for a card. The component is visible without a tick when the card can still
 * give tokens, and shows a tick when it cannot give tokens but its token owner won this challenge.
 * In every other case it is hidden.
 */
using UnityEngine;

public class CardInfoToken : CardInfoComponent
{
    #region SerializeFields
    [SerializeField]
    private UISprite m_tickSprite;
    #endregion

    #region CardSelector
    /// <summary>
    /// Sets the card component on refresh.
    /// </summary>
    public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
    {
        gameObject.SetActive(true);
        m_tickSprite.gameObject.SetActive(false);
        // Visibility and the tick are reset above, so each call decides from scratch.
        if (!a_card.CanGiveTokens)
        {
            if (a_card.TokenOwner != null && a_card.TokenOwner.WonThisChallenge)
            {
                m_tickSprite.gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
    #endregion
}
