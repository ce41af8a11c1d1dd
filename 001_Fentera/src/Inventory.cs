/*
 * Keeps the player's equipment state in two layers. The serializable Data class records the card
 * and prefab reference in each slot, plus a list of spare reserve cards. The MonoBehaviour
 * instantiates equipment objects from Player.Instance.Customisation under its own transform and
 * binds them to that data. The static methods edit whichever Data they are given: Equip and
 * Unequip fill or clear a slot and then fire the card hook and the static delegates, Reserve and
 * Unreserve manage the spare cards, and GetBestReplacement picks a reserve card for a slot. Init
 * must run before any Create method, because each one reads m_data.
 */
using System.Collections.Generic;
using System.Linq;
using Fentera;
using NodeCanvas.Framework;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Signature shared by OnEquip and OnUnequip; listeners receive the card whose slot has just
    /// changed.
    /// </summary>
    public delegate void InventoryEquipmentDelegate(EquipmentCard a_card);

    /// <summary>
    /// Static, so one listener list serves every Inventory and every Data. Equip(Data,
    /// EquipmentCard) invokes it after the slot is filled and the card's own OnEquip has run.
    /// </summary>
    public static InventoryEquipmentDelegate OnEquip = null;
    /// <summary>
    /// Invoked by Unequip after the slot is cleared and the card's own OnUnequip has run.
    /// </summary>
    public static InventoryEquipmentDelegate OnUnequip = null;

    ////////////////////////////////////////////////////////////////////////////////
    //  FIELDS
    private Data m_data = null;

    /// <summary>
    /// Live objects built by the Create methods. Each stays null until its Create method runs, and
    /// an optional slot stays null if the customisation has no object for it.
    /// </summary>
    private Weapon m_weapon = null;
    private Shield m_shield = null;
    private Armour m_armour = null;
    private Helm m_helm = null;
    private Artifact m_artifact = null;
    /// <summary>
    /// Holds one entry per ring data entry at the time CreateNonVisibleEquipment ran; an entry
    /// stays null where the customisation has no ring object.
    /// </summary>
    private Ring[] m_rings = null;

    ////////////////////////////////////////////////////////////////////////////////
    //  PROPERTIES
    public Data InventoryData => m_data;
    public Weapon Weapon => m_weapon;
    public Shield Shield => m_shield;
    public Armour Armour => m_armour;
    public Helm Helm => m_helm;
    public Artifact Artifact => m_artifact;
    public Ring[] Rings => m_rings;

    ////////////////////////////////////////////////////////////////////////////////
    //  PUBLIC METHODS
    public void Init(Data a_data)
    {
        // Must come before any Create call, since every Create method dereferences m_data.
        m_data = a_data;
    }

    public void CacheEquipment(Equipment a_equipment)
    {
        // The copy is parented under this object and deactivated at once, so it exists in the
        // scene without being shown; no reference to it is kept here.
        Equipment newEquipment = ObjectUtils.Instantiate(a_equipment, transform);
        newEquipment.gameObject.SetActive(false);
    }

    public Weapon CreateWeapon()
    {
        // Requires a weapon object in the customisation and a non-null m_data.Weapon, because both
        // are dereferenced with no check.
        Weapon equipmentObject = Player.Instance.Customisation.Weapon;
        m_weapon = ObjectUtils.Instantiate(equipmentObject, transform);
        m_weapon.Card = m_data.Weapon.Card;
        m_weapon.SetRef(m_data.Weapon.Prefab);

        // Gives the card the Ability component of the new object, so the card refers to this
        // instance. A weapon slot with no card skips this step.
        if (m_data.Weapon.Card != null)
        {
            m_data.Weapon.Card.Ability = m_weapon.GetComponent<Ability>();
        }
        
        return m_weapon;
    }
    
    
    public Shield CreateShield()
    {
        Shield equipmentObject = Player.Instance.Customisation.Shield;

        // Shield, armour and helm are optional. With no customisation object the field keeps its
        // previous value, which is null unless this method already ran, and that value is
        // returned.
        if (equipmentObject != null)
        {
            m_shield = ObjectUtils.Instantiate(equipmentObject, transform);
            m_shield.Card = m_data.Shield.Card;
            m_shield.SetRef(m_data.Shield.Prefab);
        }
        
        return m_shield;
    }
    
    public Armour CreateArmour()
    {
        Armour equipmentObject = Player.Instance.Customisation.Armour;

        if (equipmentObject != null)
        {
            m_armour = ObjectUtils.Instantiate(equipmentObject, transform);
            m_armour.Card = m_data.Armour.Card;
            m_armour.SetRef(m_data.Armour.Prefab);
        }
        
        return m_armour;
    }
    
    public Helm CreateHelm()
    {
        Helm equipmentObject = Player.Instance.Customisation.Helm;

        if (equipmentObject != null)
        {
            m_helm = ObjectUtils.Instantiate(equipmentObject, transform);
            m_helm.Card = m_data.Helm.Card;
            m_helm.SetRef(m_data.Helm.Prefab);
        }

        return m_helm;
    }
    
    /// <summary>
    /// Builds the artifact and the rings, which IsVisibleEquipment counts as not visible. The
    /// artifact's card also gets the new object's Ability, as the weapon's card does.
    /// </summary>
    public void CreateNonVisibleEquipment()
    {
        var artifactObject = Player.Instance.Customisation.Artifact;

        if (artifactObject != null)
        {
            m_artifact = ObjectUtils.Instantiate(artifactObject, transform);
            m_artifact.Card = m_data.Artifact.Card;
            m_artifact.SetRef(m_data.Artifact.Prefab);

            if (m_data.Artifact.Card != null)
            {
                m_data.Artifact.Card.Ability = m_artifact.GetComponent<Ability>();
            }
        }

        if (m_data.Rings != null)
        {
            // Index i in the data pairs with index i in Customisation.Rings, which must have at
            // least as many entries. For example, two ring data entries read
            // Customisation.Rings[0] and Customisation.Rings[1].
            m_rings = new Ring[m_data.Rings.Count];
                
            for (int i = 0; i < m_data.Rings.Count; ++i)
            {
                Ring ringObject = Player.Instance.Customisation.Rings[i];
                
                if (ringObject != null)
                {
                    m_rings[i] = ObjectUtils.Instantiate(ringObject, transform);
                    m_rings[i].Card = m_data.Rings[i].Card;
                    m_rings[i].SetRef(m_data.Rings[i].Prefab);
                }
            }
        }
    }

    /// <summary>
    /// Gloves throw NotSupportedException instead of returning a value, so callers must not pass
    /// that type. Artifact, ring and any other type count as not visible.
    /// </summary>
    public static bool IsVisibleEquipment(Equipment.EquipmentType a_equipmentType)
    {
        switch(a_equipmentType)
        {
            case Equipment.EquipmentType.Weapon:
            case Equipment.EquipmentType.Shield:
            case Equipment.EquipmentType.Armour:
            case Equipment.EquipmentType.Helm:
                return true;
            case Equipment.EquipmentType.Gloves:
                throw new System.NotSupportedException();
            default:
                return false;
        }
    }

    /// <summary>
    /// Fills a slot from a bare prefab reference, with no card, and fires no events. The `as` cast
    /// gives a null Prefab if a_ref is the wrong subtype for a_type. Rings are appended, so two
    /// calls add two ring entries, while every other slot is replaced.
    /// </summary>
    public static void Equip(Data a_data, Equipment.EquipmentType a_type, EquipmentRef a_ref)
    {
        switch (a_type)
        {
            case Equipment.EquipmentType.Weapon:
                a_data.Weapon = new Weapon.Data() {Prefab = a_ref as WeaponRef};
                break;
            case Equipment.EquipmentType.Shield:
                a_data.Shield = new Shield.Data() {Prefab = a_ref as ShieldRef};
                break;
            case Equipment.EquipmentType.Armour:
                a_data.Armour = new Armour.Data() {Prefab = a_ref as ArmourRef};
                break;
            case Equipment.EquipmentType.Helm:
                a_data.Helm = new Helm.Data() {Prefab = a_ref as HelmRef};
                break;
            case Equipment.EquipmentType.Gloves:
                throw new System.NotSupportedException();
            case Equipment.EquipmentType.Artifact:
                a_data.Artifact = new Artifact.Data() { Prefab = a_ref as ArtifactRef };
                break;
            case Equipment.EquipmentType.Ring:
                a_data.Rings.Add(new Ring.Data() { Prefab = a_ref as RingRef });
                break;
            default:
                throw new System.NotSupportedException();
        }
    }
    
    /// <summary>
    /// Replaces the slot with new Data holding the card and its reference, so a previous card in
    /// that slot is dropped without its OnUnequip running; rings append instead. A weapon also
    /// records its handedness, and a shield becomes the last shield, which GetBestReplacement and
    /// CanReady read later.
    /// </summary>
    public static void Equip(Data a_data, EquipmentCard a_card)
    {
        Debug.Log("Equipping " + a_card.name, a_card);
        Equipment.EquipmentType cardType = a_card.EquipmentCategory;
        
        switch (cardType)
        {
            case Equipment.EquipmentType.Weapon:
                var weaponRef = a_card.Equipment as WeaponRef;
                a_data.Weapon = new Weapon.Data() { Prefab = weaponRef, Card = a_card };
                SetLastHandedness(a_data, weaponRef);
                break;
            case Equipment.EquipmentType.Shield:
                a_data.Shield = new Shield.Data() { Prefab = a_card.Equipment as ShieldRef , Card = a_card};
                SetLastShield(a_data, a_card.Equipment as ShieldRef, a_card);
                break;
            case Equipment.EquipmentType.Armour:
                a_data.Armour = new Armour.Data() { Prefab = a_card.Equipment as ArmourRef, Card = a_card };
                break;
            case Equipment.EquipmentType.Helm:
                a_data.Helm = new Helm.Data() { Prefab = a_card.Equipment as HelmRef, Card = a_card };
                break;
            case Equipment.EquipmentType.Gloves:
                throw new System.NotSupportedException();
            case Equipment.EquipmentType.Artifact:
                a_data.Artifact = new Artifact.Data() { Prefab = a_card.Equipment as ArtifactRef, Card = a_card };
                break;
            case Equipment.EquipmentType.Ring:
                a_data.Rings.Add(new Ring.Data() { Prefab = a_card.Equipment as RingRef, Card = a_card });
                break;
            default:
                throw new System.NotSupportedException();
        }
        
        // Runs only after the slot is set, so the card hook and OnEquip listeners both see the
        // card as equipped. Gloves and unknown types throw before reaching this point.
        a_card.OnEquip();
        OnEquip?.Invoke(a_card);
    }

    public static void Unequip(Data a_data, EquipmentCard a_card)
    {
        Debug.Log("Unequipping "+a_card.name, a_card);
        Equipment.EquipmentType cardType = a_card.EquipmentCategory;
        
        switch (cardType)
        {
            case Equipment.EquipmentType.Weapon:
                a_data.Weapon = null;
                break;
            case Equipment.EquipmentType.Shield:
                a_data.Shield = null;
                break;
            case Equipment.EquipmentType.Armour:
                a_data.Armour = null;
                break;
            case Equipment.EquipmentType.Helm:
                a_data.Helm = null;
                break;
            case Equipment.EquipmentType.Gloves:
                throw new System.NotSupportedException();
            case Equipment.EquipmentType.Artifact:
                a_data.Artifact = null;
                break;
            case Equipment.EquipmentType.Ring:
                // Removes only the first ring entry holding this same card reference. If none
                // matches, the list is unchanged but the unequip hooks below still fire.
                for (int i = 0; i < a_data.Rings.Count; ++i)
                {
                    if (a_card == a_data.Rings[i].Card)
                    {
                        a_data.Rings.RemoveAt(i);
                        break;
                    }
                }
                break;
            default:
                throw new System.NotSupportedException();
        }

        // Same order as Equip: data first, then the card hook, then the static listeners.
        a_card.OnUnequip();
        OnUnequip?.Invoke(a_card);
    }

    public static void Reserve(Data a_data, EquipmentCard a_card)
    {
        var previousCopy = a_data.Reserve.Find(c => c.CardData.InstanceId == a_card.CardData.InstanceId);
        // Adds unconditionally, so the same card can appear in Reserve more than once; List.Remove
        // in Unreserve removes only one occurrence.
        a_data.Reserve.Add(a_card);
    }

    public static void Unreserve(Data a_data, EquipmentCard a_card)
    {
        a_data.Reserve.Remove(a_card);

        // If the removed card was the remembered last shield, the best remaining shield in Reserve
        // takes its place. The card is already removed, so it can't pick itself. If no shield
        // qualifies, LastShield keeps pointing at the removed card.
        if (a_data.LastShield != null && a_card == a_data.LastShield.Card)
        {
            var bestReplacement = GetBestReplacement(a_data, a_card.EquipmentCategory);

            if (bestReplacement != null)
            {
                SetLastShield(a_data, bestReplacement.Equipment as ShieldRef, bestReplacement);
            }
        }
    }

    /// <summary>
    /// Rings and any unlisted type return null, since rings can fill several entries; IsEquipped
    /// checks rings separately.
    /// </summary>
    public static EquipmentCard GetEquippedCard(Data a_data, Equipment.EquipmentType a_type)
    {
        switch(a_type)
        {
            case Equipment.EquipmentType.Weapon:
                return a_data.Weapon == null ? null : a_data.Weapon.Card;
            case Equipment.EquipmentType.Shield:
                return a_data.Shield == null ? null : a_data.Shield.Card;
            case Equipment.EquipmentType.Armour:
                return a_data.Armour == null ? null : a_data.Armour.Card;
            case Equipment.EquipmentType.Helm:
                return a_data.Helm == null ? null : a_data.Helm.Card;
            case Equipment.EquipmentType.Artifact:
                return a_data.Artifact == null ? null : a_data.Artifact.Card;
            default:
                return null;
        }
    }

    public static bool IsEquipped(Data a_data, EquipmentCard a_card)
    {
        if(a_card == null)
        {
            return false;
        }

        // Ring cards are matched by reference against every ring entry; other types are compared
        // with the single card in their slot.
        if(a_card.EquipmentCategory == Equipment.EquipmentType.Ring)
        {
            for (int i = 0; i < a_data.Rings.Count; ++i)
            {
                if (a_card == a_data.Rings[i].Card)
                    return true;
            }
            return false;
        }
        else
        {
            var card = GetEquippedCard(a_data, a_card.EquipmentCategory);

            if(card == null)
            {
                return false;
            }

            return card == a_card;
        }
    }

    /// <summary>
    /// A card that is already equipped can't be readied. A shield also needs a remembered last
    /// shield that is a different card, so with no LastShield recorded no shield can be readied.
    /// </summary>
    public static bool CanReady(Data a_data, EquipmentCard a_card)
    {
        if (IsEquipped(a_data, a_card))
            return false;

        if (a_card.EquipmentCategory == Equipment.EquipmentType.Shield)
        {
            if (a_data.LastShield == null || a_data.LastShield.Card == a_card)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Adds the card's own CanEquip flag on top of the CanReady rules.
    /// </summary>
    public static bool CanEquip(Data a_data, EquipmentCard a_card)
    {
        if (!CanReady(a_data, a_card))
            return false;

        if (!a_card.CanEquip)
            return false;

        return true;
    }

    /// <summary>
    /// Returns true when there is no weapon card, or when the weapon card's Equipment isn't a
    /// WeaponRef. Otherwise only a one-handed weapon allows a shield, so any other handedness value
    /// returns false.
    /// </summary>
    public static bool CanEquipShield(Data a_data)
    {
        var weaponCard = GetEquippedCard(a_data, Equipment.EquipmentType.Weapon);

        if (weaponCard == null)
            return true;

        var weaponRef = weaponCard.Equipment as WeaponRef;

        if (weaponRef == null)
            return true;

        return weaponRef.Handedness == Handedness.OneHanded;
    }

    public static bool IsReserved(Data a_data, EquipmentCard a_card)
    {
        return a_data.Reserve.Contains(a_card);
    }

    /// <summary>
    /// First keeps the reserve cards of the given type, dropping non-default Brimstone cards and
    /// cards whose RequiredFame exceeds the player's fame, which counts as 0 with no Player. It
    /// then takes the highest ReplacementPriority. Because the comparison is `&gt;=`, a later card
    /// wins ties: priorities 2, 5, 5 select the third card. Returns null when no card qualifies.
    /// </summary>
    public static EquipmentCard GetBestReplacement(Data a_data, Equipment.EquipmentType a_equipmentType)
    {
        EquipmentCard selectedCard = null;
        List<EquipmentCard> eligibleCards = new List<EquipmentCard>();
        int currentFame = 0;

        if(Player.Instance != null)
        {
            currentFame = Player.Instance.Fame.Get();
        }

        for(int i = 0; i < a_data.Reserve.Count; i++)
        {
            EquipmentCard currentCard = a_data.Reserve[i];

            if(currentCard.EquipmentCategory == a_equipmentType)
            {
                if(currentCard.CardData.Default == false && currentCard.Rarity == CardRarity.Brimstone)
                {
                    continue;
                }

                if(currentFame >= currentCard.RequiredFame)
                {
                    eligibleCards.Add(currentCard);
                }
            }
        }

        //additional logic for preferring a weapon which matches the last equipped
        //weapon handedness
        if(a_equipmentType == Equipment.EquipmentType.Weapon &&
           a_data.LastHandedness != Handedness.Default)
        {
            // The handedness filter falls back to the full eligible list when no card matches, so
            // the preference never empties the result. While LastHandedness is Default, the
            // preference is skipped.
            List<EquipmentCard> matchingHandedness = new List<EquipmentCard>();

            for(int i = 0; i < eligibleCards.Count; i++)
            {
                var currentCard = eligibleCards[i];
                WeaponRef weaponRef = currentCard.Equipment as WeaponRef;

                if(weaponRef != null)
                {
                    if(weaponRef.Handedness == a_data.LastHandedness)
                    {
                        matchingHandedness.Add(currentCard);
                    }
                }
            }

            if(matchingHandedness.Count > 0)
            {
                eligibleCards = matchingHandedness;
            }
        }

        for (int i = 0; i < eligibleCards.Count; i++)
        {
            var replacementCard = eligibleCards[i];

            if(selectedCard == null || replacementCard.ReplacementPriority >= selectedCard.ReplacementPriority)
            {
                selectedCard = replacementCard;
            }
        }

        return selectedCard;
    }

    /// <summary>
    /// Stores a new Shield.Data rather than the equipped slot's object, so clearing the Shield slot
    /// later leaves LastShield intact.
    /// </summary>
    public static void SetLastShield(Data a_data, ShieldRef a_shieldRef, EquipmentCard a_card)
    {
        Debug.Log("Setting Last Shield " + a_card.name, a_card);
        a_data.LastShield = new Shield.Data { Prefab = a_shieldRef, Card = a_card };
    }

    public static void ClearLastShield(Data a_data)
    {
        Debug.Log("Clearing Last Shield");
        a_data.LastShield = null;
    }

    /// <summary>
    /// Requires a non-null WeaponRef; Equip passes the card's Equipment cast to WeaponRef.
    /// </summary>
    public static void SetLastHandedness(Data a_data, WeaponRef a_weaponRef)
    {
        Debug.Log("Setting Last Weapon Handedness to " + a_weaponRef.Handedness + " from " + a_weaponRef, a_weaponRef);
        a_data.LastHandedness = a_weaponRef.Handedness;
    }

    ////////////////////////////////////////////////////////////////////////////////
    //  INNER CLASSES
    [System.Serializable]
    public class Data
    {
        ////////////////////////////////////////////////////////////////////////////////
        //  FIELDS
        public Weapon.Data Weapon = null;
        public Shield.Data Shield = null;
        public Armour.Data Armour = null;
        public Helm.Data Helm = null;
        public Artifact.Data Artifact = null;

        /// <summary>
        /// The most recent shield that was equipped or chosen as a replacement. It survives
        /// unequipping, so PlayerEquipment can bring it back for a one-handed weapon and
        /// InventoryCategoryCards can still show it.
        /// </summary>
        public Shield.Data LastShield = null;
        /// <summary>
        /// Stays Default until SetLastHandedness runs.
        /// </summary>
        public Handedness LastHandedness = Handedness.Default;

        public List<Ring.Data> Rings = new List<Ring.Data>();

        /// <summary>
        /// Spare cards held outside the slots; their order decides priority ties in
        /// GetBestReplacement.
        /// </summary>
        public List<EquipmentCard> Reserve = new List<EquipmentCard>();

        public Data() { }

        /// <summary>
        /// Copies the slot references, not the slot objects, and assigns the same Rings list, so
        /// ring changes made through either Data show in both. Reserve is not copied, so the new
        /// Data starts with an empty list. A null argument yields an empty Data.
        /// </summary>
        public Data(Data a_data)
        {
            if(a_data != null)
            {
                Weapon = a_data.Weapon;
                Shield = a_data.Shield;
                LastShield = a_data.LastShield;
                Armour = a_data.Armour;
                Helm = a_data.Helm;
                Artifact = a_data.Artifact;
                Rings = a_data.Rings;
                LastHandedness = a_data.LastHandedness;
            }
        }

        /// <summary>
        /// Yields lazily in a fixed order (weapon, shield, armour, helm, artifact, then rings),
        /// skipping empty slots and card-less entries such as those made by Equip with a bare
        /// reference.
        /// </summary>
        public IEnumerable<EquipmentCard> EquippedCards
        {
            get
            {
                if (Weapon != null && Weapon.Card != null)
                    yield return Weapon.Card;
                if (Shield != null && Shield.Card != null)
                    yield return Shield.Card;
                if (Armour != null && Armour.Card != null)
                    yield return Armour.Card;
                if (Helm != null && Helm.Card != null)
                    yield return Helm.Card;
                if (Artifact != null && Artifact.Card != null)
                    yield return Artifact.Card;
                if (Rings != null)
                {
                    foreach (var ring in Rings)
                    {
                        if (ring.Card != null)
                        {
                            yield return ring.Card;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Yields the equipped cards and then every reserved card, so a card held in both places
        /// appears twice.
        /// </summary>
        public IEnumerable<EquipmentCard> AllEquipmentCards
        {
            get
            {
                foreach(var card in EquippedCards)
                {
                    yield return card;
                }
                for(int i = 0; i < Reserve.Count; i++)
                {
                    yield return Reserve[i];
                }
            }
        }

        /// <summary>
        /// Yields the equipped cards plus the remembered last shield when no shield card is
        /// equipped, so the shield slot still has a card to show.
        /// </summary>
        public IEnumerable<EquipmentCard> InventoryCategoryCards
        {
            get
            {
                foreach(var card in EquippedCards)
                {
                    yield return card;
                }

                //special case for shield to display last shield
                if(Shield == null || Shield.Card == null)
                {
                    if(LastShield != null && LastShield.Card != null)
                    {
                        yield return LastShield.Card;
                    }
                }
            }
        }

        public void InitForDevRun() { }
    }
}
