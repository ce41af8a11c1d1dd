using Fentera.Data;
using UnityEngine;

/// <summary>
/// A card that changes how the hero looks: gender, origin, hair style, hair colour, sigil or
/// colour. Style cards belong to one gender, and can be shown in any hair colour.
/// </summary>
public class CustomisationCard : Card
{
    public enum CustomisationType
    {
        Gender,
        Origin,
        Style,
        Sigil,
        Colour,
        HairColour,
        Hair,
        Vibrancy,
        Story,
        Num
    }

    [SerializeField]
    private CardData m_cardData;

    [SerializeField]
    private CustomisationType m_type;

    [SerializeField]
    private PlayerGender m_gender;

    [SerializeField]
    private PlayerEthnicity m_ethnicity;

    /// <summary>
    /// Which style of its gender's style set a Style card picks.
    /// </summary>
    [SerializeField]
    private int m_genderStyleIndex = -1;

    /// <summary>
    /// The value a Sigil, Colour or Hair Colour card sets.
    /// </summary>
    [SerializeField]
    private int m_customisationIndex;

    /// <summary>
    /// Card art per hair colour, for style cards shown in each colour.
    /// </summary>
    [SerializeField, AssetBundleLink(typeof(Texture), "cardart")]
    private string[] m_colourCardArt = new string[0];

    private int m_displayColourIndex = -1;

    public override CardData CardData
    {
        get { return m_cardData; }
        protected set { m_cardData = value; }
    }

    public override CardType CardType
    {
        get { return CardType.Customisation; }
    }

    public CustomisationType Type
    {
        get { return m_type; }
    }

    public PlayerGender Gender
    {
        get { return m_gender; }
    }

    public PlayerEthnicity Ethnicity
    {
        get { return m_ethnicity; }
    }

    public int GenderStyleIndex
    {
        get { return m_genderStyleIndex; }
    }

    public int CustomisationIndex
    {
        get { return m_customisationIndex; }
    }

    /// <summary>
    /// The hair colour the card is shown in; -1 shows its own art. Values wrap round the number of
    /// hair colours, so counting up past the last colour starts again at the first.
    /// </summary>
    public int DisplayColourIndex
    {
        get { return m_displayColourIndex; }
        set
        {
            int wrapped = WrapColourIndex(value);
            if (wrapped == m_displayColourIndex)
            {
                return;
            }
            m_displayColourIndex = wrapped;
            if (CardTemplate != null)
            {
                BuildCardTemplate();
            }
        }
    }

    public override string CardArt
    {
        get
        {
            if (m_displayColourIndex >= 0 && m_displayColourIndex < m_colourCardArt.Length && !string.IsNullOrEmpty(m_colourCardArt[m_displayColourIndex]))
            {
                return m_colourCardArt[m_displayColourIndex];
            }
            return base.CardArt;
        }
    }

    private static int WrapColourIndex(int a_value)
    {
        if (a_value < 0)
        {
            return -1;
        }
        int count = Player.Instance != null && Player.Instance.Customisation != null ? Player.Instance.Customisation.NumHairColours : 0;
        return count > 0 ? a_value % count : a_value;
    }
}
