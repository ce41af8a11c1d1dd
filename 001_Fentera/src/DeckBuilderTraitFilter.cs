/*
 * Deck builder filter built from a TraitCategory, whose name and string library it takes. It
 * accepts a card when one of the card's traits belongs to that category, either through the
 * trait's own categories or through their sub-categories.
 */
using System.Collections.Generic;

public class DeckBuilderTraitFilter : DeckBuilderFilter
{
    private TraitCategory m_traitCategory;

    public DeckBuilderTraitFilter(TraitCategory a_traitCategory)
        : base(a_traitCategory.Name, a_traitCategory.StringLibrary)
    {
        m_traitCategory = a_traitCategory;
    }

    public DeckBuilderTraitFilter(TraitCategory a_traitCategory, List<DeckBuilderFilter> a_subFilters)
        : base(a_traitCategory.Name, a_traitCategory.StringLibrary, a_subFilters)
    {
        m_traitCategory = a_traitCategory;
    }

    protected override bool OnCheck(Card a_card)
    {
        if (!base.OnCheck(a_card))
            return false;

        // Unseen cards are matched only when the category sets FilterUnseen.
        if (Card.IsSeen(a_card, ProfileManager.Instance.Profile) || m_traitCategory.FilterUnseen)
        {
            foreach (Card.CardTrait cardProp in a_card.CardTraits)
            {
                Trait trait = cardProp.Trait;
                if (CheckCategory(trait, trait.Categories))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Walks the category tree depth-first. A matching category accepts the trait unless its
    /// HideTraitTypes lists the trait's type. Sub-categories are still searched under a category
    /// that matched but hid the type.
    /// </summary>
    private bool CheckCategory(Trait a_trait, TraitCategory[] a_categories)
    {
        Trait.Type type = a_trait.TraitType;

        foreach (TraitCategory category in a_categories)
        {
            if (TraitCategory.IncludesCategory(m_traitCategory, category))
            {
                bool isHidden = false;

                List<Trait.Type> types = category.HideTraitTypes;
                int count = types.Count;
                for(int i = 0; i < count; i++)
                {
                    if(type == types[i])
                    {
                        isHidden = true;
                        break;
                    }
                }

                if (!isHidden)
                    return true;
            }
            if (CheckCategory(a_trait, category.SubCategories))
                return true;
        }
        return false;
    }
}
