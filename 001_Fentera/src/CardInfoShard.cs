/*
 * Shows a shard marker for a card, with a tick for a shard already pending in the player's
 * profile. The component is visible without a tick when a shard can still be given. It is hidden
 * when shards are disabled globally, or when the card has neither a shard to give nor a pending
 * one.
 */
using UnityEngine;

public class CardInfoShard : CardInfoComponent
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

        // The state is reset above before these checks, so each call fully decides visibility from
        // scratch.
        if (!ShardManager.DISABLE_SHARDS)
        {
            if (!ShardManager.CanGiveShard(a_card, ProfileManager.Instance.Profile))
            {
                // A tick needs both a shard type and a pending shard; either missing hides the
                // whole component.
                if (a_card.ShardType != null && ShardManager.IsShardPending(a_card, ProfileManager.Instance.Profile))
                {
                    m_tickSprite.gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    #endregion
}
