/*
 * Deck slot for one companion card. Create takes an instance from the pool, shows the companion's
 * title and, when a requirement applies, a requirement line naming a challenge card. Awake makes
 * the slot's selection group selectable only while its container holds cards, and makes the top
 * card the default selectable.
 */
using UnityEngine;

public class UICompanionDeckSlot : MonoBehaviour
{
    [SerializeField]
    private CardContainer m_container = null;
    [SerializeField]
    private UILabel m_titleLabel = null;
    [SerializeField]
    private UILabel m_label = null;
    [SerializeField]
    private StringLink m_requirementString = null;

    private CompanionCard m_companionCardPrefab;

    public CardContainer Container
    {
        get { return m_container; }
    }

    /// <summary>
    /// Reads the prefab set by Create, so it can be used only after Create.
    /// </summary>
    public CompanionType CompanionType
    {
        get { return m_companionCardPrefab.CompanionTypeMask; }
    }

    public static UICompanionDeckSlot Create(UICompanionDeckSlot a_prefab, CompanionCard a_companionCardPrefab, Transform a_transform)
    {
        UICompanionDeckSlot ret = PoolManager.Instance[a_prefab].Get(a_transform) as UICompanionDeckSlot;

        ret.m_companionCardPrefab = a_companionCardPrefab;
        // Cleared first so the label stays empty when neither requirement branch below sets it.
        ret.m_label.text = string.Empty;
        UIUtils.SetLabelText(ret.m_titleLabel, a_companionCardPrefab.Title, a_companionCardPrefab.StringLibrary);

        ChallengeCard challengeCard = a_companionCardPrefab.GetNextSource() as ChallengeCard;
        // Shows the requirement string with the challenge card's title when CheckRequirements
        // returns null for that challenge's prefab against the profile's challenge data.
        if (challengeCard != null && Challenge.CheckRequirements(challengeCard.ChallengePrefab, ProfileManager.Instance.Profile.ChallengeData) == null)
        {
            object[] parameters = new object[]
            {
                new StringReaderParam(challengeCard.Title, challengeCard.StringLibrary)
            };
            UIUtils.SetLabelText(ret.m_label, ret.m_requirementString, UIManager.StringLibrary, parameters);
        }
        else if (a_companionCardPrefab.AddonContentComponent != null)
        {
            // Otherwise, for addon content whose addon requirements the profile has not met, the
            // addon's specific challenge card is named instead, if it has one.
            Addon addon = a_companionCardPrefab.AddonContentComponent.Parent;
            if (addon != null && !addon.HasMetRequirements(ProfileManager.Instance.Profile))
            {
                Card card = addon.SpecificChallenge;
                if (card != null)
                {
                    object[] parameters = new object[]
                    {
                        new StringReaderParam(card.Title, card.StringLibrary)
                    };

                    UIUtils.SetLabelText(ret.m_label, ret.m_requirementString, UIManager.StringLibrary, parameters);
                }
            }
        }

        return ret;
    }

    private void Awake()
    {
        var conditions = Container.SelectableGroup.SelectableConditions;
        conditions.Add(IsSlotSelectable);
        Container.SelectableGroup.GetDefaultSelectable = GetDefaultSelectable;
    }

    private static bool IsSlotSelectable(UISelectableGroup a_group)
    {
        // Looks up the CardContainer on the group's own object, so the group must sit on a
        // CardContainer.
        var container = a_group.GetComponent<CardContainer>();
        return container.Cards.Count > 0;
    }

    private UISelectable GetDefaultSelectable()
    {
        if (Container.Cards.Count > 0)
            return Container.TopCard.Selectable;
        return null;
    }
}
