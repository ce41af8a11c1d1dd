/*
 * Unity component holding inspector-set data for a dungeon: encounter, challenge and companion
 * card links, a map layout, an initial discard set, equipment, modifier and utility loadouts,
 * reserve, companion deck, addon sets, spice, challenge tier and flags. Card link fields carry
 * AssetLinkType attributes naming the card type each should reference. Only DungeonType is exposed
 * to other code.
 */
using static Challenge;
using UnityEngine;
using UnityEngine.Serialization;

public class DevDungeonSettings : MonoBehaviour
{
  [SerializeField, AssetLinkType(typeof(EncounterCard))]
  private CardLink[] m_encounterCardPrefabs;
  [SerializeField, AssetLinkType(typeof(ChallengeCard))]
  private CardLink m_challengeCardPrefab;
  [SerializeField, AssetLinkType(typeof(CompanionCard))]
  private CardLink m_companionCardPrefab;
  /// <summary>
  /// FormerlySerializedAs lets data saved under the old name m_mapLayoutData still load into this
  /// field.
  /// </summary>
  [SerializeField, FormerlySerializedAs("m_mapLayoutData")]
  private MapLayoutDefinitionLink m_mapLayoutDefinition;
  [SerializeField]
  private CardSetLink m_initialDiscardCardSet;
  [SerializeField]
  private bool m_useCompanion;
  [SerializeField, AssetLinkType(typeof(EquipmentCard))]
  private CardLink[] m_equipmentLoadout;
  [SerializeField, AssetLinkType(typeof(ModifierCard))]
  private CardLink[] m_modifierLoadout;
  [SerializeField, AssetLinkType(typeof(UtilityCard))]
  private CardLink[] m_utilityLoadout;
  [SerializeField, AssetLinkType(typeof(EquipmentCard))]
  private CardLink[] m_reserve;
  [SerializeField, AssetLinkType(typeof(CompanionCard))]
  private CardLink[] m_companionDeck;
  [SerializeField]
  private AddonSetLink[] m_addonSets;
  [SerializeField]
  private int m_challengeTier;
  [SerializeField]
  private DungeonType m_dungeonType;
  [SerializeField]
  private bool m_fillReserve;
  [SerializeField]
  private SpiceLink m_spicePrefab;

  public DungeonType DungeonType
  {
    get { return m_dungeonType; }
  }
}
