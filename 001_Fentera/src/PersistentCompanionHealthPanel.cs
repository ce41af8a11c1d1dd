/*
 * Shows the player's companion health in a label: OnEnable blanks the label and caches the
 * companion card's stats when a player and a card exist, and Update then writes the current health
 * value every frame.
 */
using UnityEngine;

public class PersistentCompanionHealthPanel : MonoBehaviour
{
    [SerializeField]
    #pragma warning disable 0649
    private Transition m_transition;

    [SerializeField]
    private UILabel m_healthLabel;
    #pragma warning restore 0649

    private CompanionStats m_companionStats;

    public Transition Transition { get { return m_transition; } }

    private void OnEnable()
    {
        m_healthLabel.text = string.Empty;

        Player player = Player.Instance;
        if (player == null)
        {
            return;
        }

        CompanionCard companionCard = player.CompanionCard;
        if (companionCard == null)
        {
            return;
        }

        m_companionStats = companionCard.Stats;
    }

    private void Update()
    {
        // While nothing has been cached, the label keeps the empty text from OnEnable.
        if (m_companionStats != null)
        {
            m_healthLabel.text = m_companionStats.Health.Get().ToString();
        }
    }
}
