/*
 * Extends the kill-all objective with a thief that may steal one equipped card plus a share of the
 * player's food and gold. OnPrepare rolls the theft and passes the ThiefData through a
 * CardEventOnModifyThiefData event so listeners can change it. It then runs the base prepare and
 * unequips the stolen card. Setup writes blackboard flags, deducts the resources, splits them per
 * thief, and after transition-in hooks each thief spawner to count kills and escapes. At level-out
 * the stolen card is either re-equipped or discarded.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using Fentera;
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;
using Action = System.Action;

[ParadoxNotion.Design.Name("Thief")]
[System.Serializable]
public class CombatObjectiveThief : CombatObjectiveKillAll
{
    /// <summary>
    /// Loot for one theft: the card taken from the player and, once Setup has run, the food and
    /// gold each thief carries.
    /// </summary>
    public class ThiefData
    {
        public EquipmentCard EquipmentCard;
        public int Gold;
        public int Food;
    }

    [UnityEngine.SerializeField]
    public BBParameter<int> m_numKilled = new BBParameter<int>();

    [UnityEngine.SerializeField]
    public BBParameter<int> m_numEscaped = new BBParameter<int>();

    [UnityEngine.SerializeField]
    public BBParameter<bool> m_wasEquipmentStolen = new BBParameter<bool>();

    [UnityEngine.SerializeField]
    public BBParameter<bool> m_wasEquipmentRecovered = new BBParameter<bool>();

    /// <summary>
    /// Base chance of stealing equipment; it is scaled by the player's thief equipment multiplier
    /// and compared against Random.value.
    /// </summary>
    [UnityEngine.SerializeField]
    public float m_equipmentStolen;

    [UnityEngine.SerializeField]
    public float m_resourcesStolen = 0.25f;

    [UnityEngine.SerializeField]
    public int m_minFoodStolen = 1;

    [UnityEngine.SerializeField]
    public int m_minGoldStolen = 5;

    [UnityEngine.SerializeField]
    public BBParameter<CardLink> m_stolenCard = new BBParameter<CardLink>();

    /// <summary>
    /// Set only in dev runs where no card was actually stolen but a second roll passes; it is read
    /// through DevStealEquipment.
    /// </summary>
    private bool m_devStealEquipment;
    private bool m_hasRecoveredEquipment;
    private bool m_hasStolenEquipmentBeenAssigned;
    private int m_numAIKilled;
    private int m_numAIEscaped;

    private ThiefData m_thiefData;
    private List<AISpawnerThief> m_spawners = new List<AISpawnerThief>();

    public EquipmentCard StolenEquipmentCard
    {
        get { return m_thiefData.EquipmentCard; }
    }

    public int StolenFood
    {
        get { return m_thiefData.Food; }
    }

    public int StolenGold
    {
        get { return m_thiefData.Gold; }
    }

    public bool DevStealEquipment
    {
        get { return m_devStealEquipment; }
    }

    public bool HasStolenEquipmentBeenAssigned
    {
        get { return m_hasStolenEquipmentBeenAssigned; }
        set { m_hasStolenEquipmentBeenAssigned = value; }
    }

    public bool HasRecoveredEquipment
    {
        get { return m_hasRecoveredEquipment; }
        set { m_hasRecoveredEquipment = value; }
    }

    public override string Summary
    {
        get {
            string summary = "A thief could steal: ";

            if (m_resourcesStolen > 0)
            {
                summary += "Resources, ";
            }

            if (m_equipmentStolen > 0)
            {
                summary += "Equipment, ";
            }

            // The trailing comma and spaces are trimmed, so with both kinds enabled the text ends
            // "Resources, Equipment", and with neither it ends at the colon.
            return summary.TrimEnd(new char[] { ',', ' ' });
        }
    }

    protected override void OnPrepare(Action a_callback)
    {
        m_thiefData = new ThiefData();

        m_hasRecoveredEquipment = false;

        // Negative multipliers clamp to zero, which turns the theft off. Example:
        // m_equipmentStolen 0.3 with a multiplier of 1.5 gives a 0.45 chance.
        float equipmentMultiplier = Mathf.Max(0, Player.Instance.ThiefEquipmentMultiplier);
        float equipmentStealRate = m_equipmentStolen * equipmentMultiplier;

        if (UnityEngine.Random.value < equipmentStealRate)
        {
            List<EquipmentCard> equippedCards = new List<EquipmentCard>();
            Inventory.Data inventory = Player.Instance.InventoryData;

            EquipmentCard equippedWeapon = inventory.Weapon == null ? null : inventory.Weapon.Card;
            // Only a weapon or shield that is neither Locked nor Default can be taken. If neither
            // qualifies, nothing is stolen even when the roll passes.
            if (equippedWeapon != null && !equippedWeapon.CardData.Locked && !equippedWeapon.CardData.Default)
            {
                equippedCards.Add(equippedWeapon);
            }

            EquipmentCard equippedShield = inventory.Shield == null ? null : inventory.Shield.Card;
            if (equippedShield != null && !equippedShield.CardData.Locked && !equippedShield.CardData.Default)
            {
                equippedCards.Add(equippedShield);
            }


            if (equippedCards.Count > 0)
            {
                int cardIndex = UnityEngine.Random.Range(0, equippedCards.Count);
                m_thiefData.EquipmentCard = equippedCards[cardIndex];
            }
        }

        float resourceMultiplier = Mathf.Max(0, Player.Instance.ThiefResourceMultiplier);
        float resourceStealRate = m_resourcesStolen * resourceMultiplier;

        if (resourceStealRate > 0)
        {
            PlayerFoodStat foodStat = Player.Instance.Food;
            // These are totals for the whole theft, for example 0.25 of 10 food floors to 2; Setup
            // later turns them into per-thief shares.
            m_thiefData.Food = Mathf.FloorToInt(resourceStealRate * foodStat.Get());

            PlayerGoldStat goldStat = Player.Instance.Gold;
            m_thiefData.Gold = Mathf.FloorToInt(resourceStealRate * goldStat.Get());
        }

        // Allow descriptors to modify the result
        ModifyThiefData(() => OnStolenEquipmentProcessed(a_callback));

        m_numAIKilled = 0;
        m_numAIEscaped = 0;
    }

    /// <summary>
    /// Last step of the prepare chain, reached after base.OnPrepare has finished. It unequips the
    /// stolen card, if the modify event left one, before handing back to the caller.
    /// </summary>
    private void OnStolenEquipmentProcessed(Action a_callback)
    {
        if (m_thiefData.EquipmentCard != null)
        {
            StealEquipmentCard(m_thiefData.EquipmentCard, c => a_callback());
        }
        else
        {
            a_callback();
        }
    }

    /// <summary>
    /// Loads the current ThiefData into the shared ThiefDataAgent and triggers the modify event.
    /// The completion callback copies the possibly changed data back before base.OnPrepare runs.
    /// </summary>
    private void ModifyThiefData(Action a_callback)
    {
        ThiefDataAgent agent = EventManager.GetAgent<ThiefDataAgent>();
        agent.Set(m_thiefData);

        // Let other objectives pipeline the result
        EventManager.Trigger<CardEventOnModifyThiefData>(Agent.Make(agent), (c) => OnModifiedThiefData(agent, a_callback));
    }

    private void OnModifiedThiefData(ThiefDataAgent a_thiefDataAgent, Action a_callback)
    {
        m_thiefData = a_thiefDataAgent.Get();
        OnPrepareComplete(a_callback);
    }

    private void OnPrepareComplete(Action a_callback)
    {
        base.OnPrepare(a_callback);
    }

    protected override void Setup(Action a_callback)
    {
        // Registers the level-out step that returns or discards the stolen card;
        // DoRecoverEquipmentCard removes itself from this list when it runs.
        m_combatEncounter.OnLevelOutActions.Add(DoRecoverEquipmentCard);
        m_wasEquipmentStolen.value = false;
        m_wasEquipmentRecovered.value = false;

        if (m_thiefData.EquipmentCard != null)
        {
            m_stolenCard.value = new CardLink(m_thiefData.EquipmentCard);
            m_wasEquipmentStolen.value = true;
        }
        else if (Game.IsDevRun)
        {
            // Dev-only second roll with the same chance as the real one, made only when no card
            // was taken.
            float equipmentMultiplier = Mathf.Max(0, Player.Instance.ThiefEquipmentMultiplier);
            float equipmentStealRate = m_equipmentStolen * equipmentMultiplier;

            if (UnityEngine.Random.value < equipmentStealRate)
            {
                m_devStealEquipment = true;
            }
        }

        PlayerFoodStat foodStat = Player.Instance.Food;
        // The full stolen totals are deducted here, before they are split per thief below.
        // Balances are clamped at zero.
        foodStat.Set(Mathf.Max(0, foodStat.Get() - m_thiefData.Food));

        PlayerGoldStat goldStat = Player.Instance.Gold;
        goldStat.Set(Mathf.Max(0, goldStat.Get() - m_thiefData.Gold));


        m_spawners.Clear();

        int totalThievesToSpawn = 0;


        foreach (AISpawner spawner in CombatEncounterDescriptor.Instance.CombatEncounterData.EnemySpawners)
        {
            AISpawnerThief thiefSpawner = spawner as AISpawnerThief;
            
            if (thiefSpawner != null)
            {
                totalThievesToSpawn += thiefSpawner.Templates.Length;
            }
        }


        // Subtract amount for thief carrying an equipment card
        if (m_thiefData.EquipmentCard != null)
        {
            totalThievesToSpawn--;
        }


        // Distribute the resources stolen across these spawners
        if (m_thiefData.Food > 0)
        {
            // Each thief's share is the total divided by the thief count (treated as at least 1),
            // then raised to at least 1 and to m_minFoodStolen. Example: 10 food with three
            // templates and a stolen card gives 10 / 2 = 5.
            m_thiefData.Food = Mathf.Max(m_minFoodStolen, Mathf.Max(1, m_thiefData.Food / Mathf.Max(1, totalThievesToSpawn)));
        }

        if (m_thiefData.Gold > 0)
        {
            // Gold is split the same way: 4 gold over 2 thieves gives 2, which is raised to the
            // m_minGoldStolen default of 5.
            m_thiefData.Gold = Mathf.Max(m_minGoldStolen, Mathf.Max(1, m_thiefData.Gold / Mathf.Max(1, totalThievesToSpawn)));
        }

        // Spawner events are hooked only after the transition-in, and the handler reads
        // CombatEncounter.Instance rather than the descriptor data used for the count above.
        CombatEncounter.OnTransitionInComplete += OnCombatTransitionInComplete;
        base.Setup(a_callback);
    }

    private void OnCombatTransitionInComplete(CombatEncounter a_combatEncounter)
    {
        // Unhooks itself so the spawners are collected once per Setup.
        CombatEncounter.OnTransitionInComplete -= OnCombatTransitionInComplete;

        foreach (AISpawner spawner in CombatEncounter.Instance.EnemySpawners)
        {
            AISpawnerThief thiefSpawner = spawner as AISpawnerThief;

            if (thiefSpawner != null)
            {
                m_spawners.Add(thiefSpawner);
                thiefSpawner.OnDestroyed += OnAIDestroyed;
                thiefSpawner.OnEscaped += OnAIEscape;
            }
        }
    }

    private void OnAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        m_numAIKilled++;
    }

    private void OnAIEscape(ThiefController a_controller)
    {
        m_numAIEscaped++;
    }

    private void StealEquipmentCard(EquipmentCard a_card, Action<Card> a_callback)
    {
        // The card is unequipped into the offscreen hand container. The callback ignores the card
        // and only continues the prepare chain.
        CardContainer cardContainer = DeckManager.Instance.OffscreenHandContainer;

        // Remove from Equipment Slot
        PlayerEquipment.Unequip(a_card, cardContainer, true, (c, cc) => OnCardUnequipped(c, cc, a_callback));
    }

    private void OnCardUnequipped(Card a_card, CardContainer a_container, Action<Card> a_callback)
    {
        if (a_callback != null)
        {
            a_callback(a_card);
        }
    }

    private IEnumerator DoRecoverEquipmentCard()
    {
        // Removes itself from the level-out list so it runs only once.
        m_combatEncounter.OnLevelOutActions.Remove(DoRecoverEquipmentCard);

        if (m_thiefData.EquipmentCard != null)
        {
            // m_hasRecoveredEquipment is set from outside through HasRecoveredEquipment. If it is
            // still false at level-out, the card is discarded instead.
            if (m_hasRecoveredEquipment)
            {
                RecoverEquipmentCard();

                // Waits frame by frame until OnEquipmentRecovered clears the card at the end of
                // the unequip, reserve and equip chain.
                while (m_thiefData.EquipmentCard != null)
                {
                    yield return null;
                }
            }
            else
            {
                Card.Discard(m_thiefData.EquipmentCard);
            }
        }
    }

    private void RecoverEquipmentCard()
    {
        // Frees the slot for the stolen card's equipment type: the current occupant is unequipped
        // and sent to the reserve deck before the stolen card is re-equipped. With an empty slot
        // it goes straight to equipping.
        EquipmentCard equippedCard = Inventory.GetEquippedCard(Player.Instance.InventoryData, m_thiefData.EquipmentCard.Equipment.Type);
        if (equippedCard != null)
        {
            PlayerEquipment.Unequip(equippedCard, false, (c, cc) => RecoverEquipmentCard_OnUnequip(c as EquipmentCard));
        }
        else
        {
            OnReplacementDisposed(null, null);
        }
    }

    private void RecoverEquipmentCard_OnUnequip(EquipmentCard a_replacementCard)
    {
        PlayerEquipment.Reserve(a_replacementCard, DeckManager.Instance.ReserveDeck, OnReplacementDisposed);
    }

    private void OnReplacementDisposed(Card a_card, CardContainer a_container)
    {
        PlayerEquipment.Equip(m_thiefData.EquipmentCard, (c, cc) => OnEquipmentRecovered());
    }

    private void OnEquipmentRecovered()
    {
        if (m_thiefData.EquipmentCard != null)
        {
            // The flag is set only if the card is still present; clearing the card afterward ends
            // the wait loop in DoRecoverEquipmentCard.
            m_wasEquipmentRecovered.value = true;
        }

        m_thiefData.EquipmentCard = null;
    }

    public override void OnExitCombat()
    {
        foreach (AISpawnerThief spawner in m_spawners)
        {
            spawner.OnDestroyed   -= OnAIDestroyed;
            spawner.OnEscaped -= OnAIEscape;
        }

        m_spawners.Clear();


        // Kill and escape counts are published to the blackboard parameters before the base exit
        // runs.
        if (m_numKilled != null)
        {
            m_numKilled.value = m_numAIKilled;
        }

        if (m_numEscaped != null)
        {
            m_numEscaped.value = m_numAIEscaped;
        }

        base.OnExitCombat();
    }
}
