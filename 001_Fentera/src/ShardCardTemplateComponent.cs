using UnityEngine;

/// <summary>
/// Part of a card template that shows a shard bet on the card: it listens to the shard manager
/// while enabled and, for bets on its own card, shows the bet marker and plays the win and return
/// effects on the template.
/// </summary>
public class ShardCardTemplateComponent : MonoBehaviour
{
    [SerializeField]
    private GameObject m_betMarker;

    [SerializeField]
    private string m_betEffect = "shard_bet";

    [SerializeField]
    private string m_returnEffect = "shard_return";

    [SerializeField]
    private string m_winEffect = "shard_win";

    private CardTemplate m_template;

    private Card Card
    {
        get
        {
            if (m_template == null)
            {
                m_template = GetComponentInParent<CardTemplate>();
            }
            return (m_template != null) ? m_template.Card : null;
        }
    }

    private void OnEnable()
    {
        if (ShardManager.Instance != null)
        {
            ShardManager.Instance.Add(this);
        }
        ShowMarker(Card != null && ShardManager.Instance != null && ShardManager.Instance.CardBet == Card);
    }

    private void OnDisable()
    {
        if (ShardManager.Instance != null)
        {
            ShardManager.Instance.Remove(this);
        }
    }

    public void OnCardBet(Card a_card)
    {
        if (!IsOwnCard(a_card))
        {
            return;
        }
        ShowMarker(true);
        TriggerEffect(m_betEffect);
    }

    public void OnCardReturn(Card a_card)
    {
        if (!IsOwnCard(a_card))
        {
            return;
        }
        ShowMarker(false);
        TriggerEffect(m_returnEffect);
    }

    public void OnCardWin(Card a_card)
    {
        if (!IsOwnCard(a_card))
        {
            return;
        }
        ShowMarker(false);
        TriggerEffect(m_winEffect);
    }

    private bool IsOwnCard(Card a_card)
    {
        return a_card != null && a_card == Card;
    }

    private void ShowMarker(bool a_show)
    {
        if (m_betMarker != null)
        {
            m_betMarker.SetActive(a_show);
        }
    }

    private void TriggerEffect(string a_effect)
    {
        if (!string.IsNullOrEmpty(a_effect) && m_template != null && m_template.AnimatedProp != null)
        {
            m_template.AnimatedProp.TriggerEffect(a_effect);
        }
    }
}
