using Fentera.Data;
using UnityEngine;

/// <summary>
/// One of the cards dealt face down in the chance card minigame; picking it gives its chance type
/// as the result.
/// </summary>
public class ChanceCard : Card
{
    [SerializeField]
    private CardData m_cardData;

    [SerializeField]
    private ChanceType m_chanceType;

    public override CardData CardData
    {
        get { return m_cardData; }
        protected set { m_cardData = value; }
    }

    public override CardType CardType
    {
        get { return CardType.Chance; }
    }

    public ChanceType ChanceType
    {
        get { return m_chanceType; }
    }
}
