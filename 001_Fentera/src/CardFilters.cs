/*
 * Defines editor filters that each test one card subclass against one stored value. Every DoCheck
 * casts its argument with as, so null or a card of another kind yields false before any comparison
 * is made. Each ToString gives the filter's label, and several show an empty or none value as
 * Unassigned. A filter gets its value through the public constructor and only reads it afterwards.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class EquipmentTypeCardFilter : EditorFilter {
  [SerializeField]
  private Equipment.EquipmentType? m_equipmentType;

  protected EquipmentTypeCardFilter() { }
  public EquipmentTypeCardFilter(Equipment.EquipmentType? a_type) {
    m_equipmentType = a_type;
  }

  protected override bool DoCheck<T>(T a_obj) {
    EquipmentCard equipmentCard = a_obj as EquipmentCard;
    if (equipmentCard == null) {
      return false;
    }

    // A card with no equipment matches only a filter whose type is unset, so the unset filter
    // gathers the unequipped cards; for example, a filter built with null accepts such a card, and
    // one built with any type rejects it.
    if (equipmentCard.Equipment == null) {
      return !m_equipmentType.HasValue;
    }

    // Once equipment is present, an unset filter rejects the card, and a set one compares against
    // EquipmentCategory rather than against anything read from the Equipment object.
    return m_equipmentType.HasValue && m_equipmentType.Value == equipmentCard.EquipmentCategory;
  }

  public override string ToString() {
    // Nullable ToString with a value gives the enum member's name.
    return m_equipmentType.HasValue ? m_equipmentType.ToString() : "Unassigned";
  }
}


[System.Serializable]
public class ModifierCardTypeFilter : EditorFilter {
  [SerializeField]
  private ModifierCard.ModifierType m_modifierType;

  protected ModifierCardTypeFilter() { }
  public ModifierCardTypeFilter(ModifierCard.ModifierType a_modifierType) {
    m_modifierType = a_modifierType;
  }

  protected override bool DoCheck<T>(T a_obj) {
    ModifierCard modifierCard = a_obj as ModifierCard;
    if (modifierCard == null) {
      return false;
    }

    return modifierCard.Type == m_modifierType;
  }

  public override string ToString() {
    return m_modifierType.ToString();
  }
}


[System.Serializable]
public class FortuneCardTypeFilter : EditorFilter {
  [SerializeField]
  private FortuneCard.FortuneType m_fortuneType;

  protected FortuneCardTypeFilter() { }
  public FortuneCardTypeFilter(FortuneCard.FortuneType a_fortuneType) {
    m_fortuneType = a_fortuneType;
  }

  protected override bool DoCheck<T>(T a_obj) {
    FortuneCard fortuneCard = a_obj as FortuneCard;
    if (fortuneCard == null) {
      return false;
    }

    return fortuneCard.Type == m_fortuneType;
  }

  public override string ToString() {
    return m_fortuneType.ToString();
  }
}


[System.Serializable]
public class FortuneCardCategoryFilter : EditorFilter {
  [SerializeField]
  private string m_category;

  protected FortuneCardCategoryFilter() { }
  public FortuneCardCategoryFilter(string a_category) {
    m_category = a_category;
  }

  protected override bool DoCheck<T>(T a_obj) {
    FortuneCard fortuneCard = a_obj as FortuneCard;
    if (fortuneCard == null) {
      return false;
    }

    // String == compares ordinally and case-sensitively, so a null filter category matches only a
    // null Category and not an empty one, although ToString labels both Unassigned.
    return fortuneCard.Category == m_category;
  }

  public override string ToString() {
    return !string.IsNullOrEmpty(m_category) ? m_category : "Unassigned";
  }
}


[System.Serializable]
public class MonsterCardTypeFilter : EditorFilter {
  [SerializeField]
  private CreatureType m_creatureType;

  protected MonsterCardTypeFilter() { }
  public MonsterCardTypeFilter(CreatureType a_creatureType) {
    m_creatureType = a_creatureType;
  }

  protected override bool DoCheck<T>(T a_obj) {
    MonsterCard monsterCard = a_obj as MonsterCard;
    if (monsterCard == null) {
      return false;
    }

    return monsterCard.ContainsCreatureType(m_creatureType);
  }

  public override string ToString() {
    return m_creatureType == CreatureType.NONE ? "Unassigned" : m_creatureType.ToString();
  }
}


[System.Serializable]
public class CompanionCardTypeFilter : EditorFilter {
  [SerializeField]
  private CompanionType m_companionType;

  protected CompanionCardTypeFilter() { }
  public CompanionCardTypeFilter(CompanionType a_companionType) {
    m_companionType = a_companionType;
  }

  protected override bool DoCheck<T>(T a_obj) {
    CompanionCard companionCard = a_obj as CompanionCard;
    if (companionCard == null) {
      return false;
    }

    return companionCard.ContainsCompanionType(m_companionType);
  }

  public override string ToString() {
    return m_companionType == CompanionType.None ? "Unassigned" : m_companionType.ToString();
  }
}

[System.Serializable]
public class CardKeywordFilter : EditorFilter
{
    [SerializeField]
    private Keyword? m_keyword;

    public CardKeywordFilter(Keyword? a_keyword)
    {
        m_keyword = a_keyword;
    }

    protected override bool DoCheck<T>(T a_obj) {
        Card card = a_obj as Card;
        if (card == null)
        {
            return false;
        }

        // The keywords are copied into a list so that the empty check and the search below both
        // run over one pass of the enumeration.
        System.Collections.Generic.List<Keyword> keywords = new System.Collections.Generic.List<Keyword>();
        foreach (Keyword keyWord in card.Keywords)
        {
            keywords.Add(keyWord);
        }

        if (!m_keyword.HasValue)
        {
            // An unset keyword matches only cards that carry no keywords at all.
            return keywords.Count == 0;
        }

        return keywords.Any(k => k == m_keyword.Value);
    }

    public override string ToString()
    {
        // With no keyword set this returns an empty string, since Nullable ToString gives empty
        // when there is no value.
        return m_keyword.ToString();
    }
}
