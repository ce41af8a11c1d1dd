/*
 * Fills a hand with stat cards built from prefabs and keeps direct references to the fame and
 * health cards for RefreshStatHand. Init creates a card only for prefabs whose IsStatActive is
 * true, so either reference can stay null, and RefreshStatHand skips whichever is missing.
 */
using UnityEngine;

public class StatHand : HideableHand
{
    [SerializeField] private StatCard[] m_statCardPrefabs;

    [SerializeField] private Fentera.CardEventConfig m_fameNotification;

    private FameStatCard m_fameCard;
    private HealthStatCard m_healthCard;


    public StatCard[] StatCardPrefabs
    {
        get
        {
            return m_statCardPrefabs;
        }
    }

    #region Properties

    public FameStatCard FameCard
    {
        get { return m_fameCard; }
    }

    public HealthStatCard HealthCard
    {
        get { return m_healthCard; }
    }
    public Fentera.CardEventConfig FameNotification
    {
        get
        {
            return m_fameNotification;
        }
    }

    public override void Init()
    {
        base.Init();

        for (int i = 0; i < m_statCardPrefabs.Length; ++i)
        {
            StatCard prefab = m_statCardPrefabs[i];
            if (prefab.IsStatActive)
            {
                // Each card is created under the hidden container and initialised with InitStat
                // before AddCard puts it in the hand.
                StatCard statCard = (Card.Create(prefab, m_hiddenContainer) as StatCard);
                statCard.InitStat();

                // If more than one active prefab gives the same stat type, the later card replaces
                // the stored reference.
                if (statCard is FameStatCard)
                {
                    m_fameCard = statCard as FameStatCard;
                }
                else if (statCard is HealthStatCard)
                {
                    m_healthCard = statCard as HealthStatCard;
                }

                AddCard(statCard);
            }
        }
    }

    public void RefreshStatHand()
    {
        if (HealthCard != null)
        {
            HealthCard.RefreshStatCard();
        }

        if (FameCard != null)
        {
            FameCard.RefreshStatCard();
        }
    }
    #endregion Properties
}
