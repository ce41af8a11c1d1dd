using Fentera;
using Fentera.Data;
using Fentera.Platform;
using Fentera.Platform.Models;
using NodeCanvas.Framework;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Fentera.Platform.Common;
using Action = System.Action;

/// <summary>
/// Wrapper of profile data information
/// The saved profile is used across the game, as the player progresses and updates the data it
/// is automatically synced as read-only data.
/// "Profile" information will not be accessed normally, only at main menu for player selection.
/// </summary>
public class ProfileManager : MonoBehaviour, IGlobalSingleton
{
    // Properties.
    public int SaveSlot { get; set; }
    public ProfileCollectionData ProfileCollection { get; private set; }
    public ProfileData Profile { get; private set; }
    public static ProfileManager Instance { get; private set; }
    public bool IsProfileLoaded { get; private set; }
    public bool IsLoadingProgress { get { return m_isLoadingProgress; } }

    // Return the SLot Data from the SaveSlot
    public SlotData SaveSlotData
    { 
		get
		{
            // A negative SaveSlot means no slot is chosen and yields null. Any other value indexes
            // Slots directly, so a slot past the end of the list throws instead of returning null.
            return ((SaveSlot >= 0) ? ProfileCollection.Slots[SaveSlot] : null);
		}
	}

    // Members.
    private bool m_isLoadingProgress = false;
    public Action OnSaveComplete = null;
    public Action OnLoadComplete = null;
    private IPlatform m_currentPlatform = null;

    /// <summary>
    /// Call whenever the game version changes
    /// This checks for version update and executes the ProfileUpdateHelper if needed
    /// Returns true if the save data has been modified (usually to invalidate a save game)
    /// </summary>
    public bool CheckForUpdate()
    {
        // Take the SaveData reference before the update runs. The return value compares it with
        // Profile.SaveData afterwards to tell whether the update removed a run in progress.
        SaveData saveData = Profile.SaveData;
        // Process(false) returns true only when the profile was changed. Otherwise nothing is
        // backed up or saved and the method returns false.
        if (ProfileUpdateHelper.Process(false))
        {
            // We've updated the profile, if any challenges were recorded we should backup before saving
            if(Profile.ChallengeData.Count > 0)
            {
                // The backup has to come before SaveAsync, because the save overwrites the stored
                // collection that the backup copies.
                Backup(".backup");
                SaveAsync();
            }

            // Signal that we updated and need to invalidate the current SaveGame
            return saveData != null && Profile.SaveData == null;
        }

        return false;
    }

    // Lifecycle.
    /// <summary>
    /// Reset the Profile and force a Save to occur
    /// </summary>
    public void Reset()
    {
        Debug.LogWarning("Resetting Player Profile");

        ProfileCollection = ProfileUtils.NewProfileCollection();
        Profile = ProfileUtils.New();

        if (Player.Instance)
        {
            Player.Instance.InitNewPlayer();
        }
    }

    public bool HasInstance
	{
        get { return Instance != null; }
	}

    /// <summary>
    /// Save current existing profile data into the current existing save slot
    /// </summary>
    public void SaveAsync(bool a_saveCurrentProfile = true)
    {
        Debug.LogWarning("Async Save Started");

        if (a_saveCurrentProfile)
        {
            // Write current profile to slot
            ProfileUtils.WriteProfileToSlot(Profile, ProfileCollection, SaveSlot);
        }       

        // Write save collection data
        m_currentPlatform.SaveProfileAsync(ProfileCollection);
    }

    /// <summary>
    /// Simple method to return the most recent slot, can be called before trying to load
    /// </summary>
    /// <returns></returns>
    public bool LoadMostRecentSave()
    {
        if (ProfileCollection == null)
        {
            return false;
        }
        int recentSlot = -1;
        // This starting value is never compared. Because recentSlot is -1, the first slot with
        // profile data is always taken. A later slot replaces it only if it is strictly newer, so
        // on equal times the lower index wins.
        DateTime lastSaveTime = DateTime.UtcNow;
        int n = ProfileCollection.Slots.Count;
        for (int i = 0; i < n; ++i)
        {
            // Slots without profile data are never chosen. If every slot is empty, recentSlot
            // stays -1 and nothing is loaded.
            if (ProfileCollection.Slots[i].ProfileData != null)
            {
                SlotData slotData = ProfileCollection.Slots[i];
                if (recentSlot == -1 || slotData.LastSavedTime > lastSaveTime)
                {
                    recentSlot = i;
                    lastSaveTime = slotData.LastSavedTime;
                }
            }
        }

        //Change to load the most recent save slot by setting the recent slot
        //when nothing is assigned do NOT load the slot (no saved profile)
        if (recentSlot != -1) //nothing initialized
		{
            // The result of SetPlayerProfile is ignored here. A slot whose data fails to read is
            // still reported as loaded, with a fresh profile put in its place.
            SetPlayerProfile(recentSlot);
            return true;
		}
        return false;
    }
    
    /// <summary>
    /// Method to force unload the profile data
    /// </summary>
    public void UnloadProfile()
    {
        Profile = null;

        // Clear player customisations, this sort of thing is gonna be a problem but we'll stub for now.
        Player.Instance.Customisation.Clear();
    }
    
    /// <summary>
    /// This method sets the player profile to use, this profile will be loaded when changing scenes
    /// or selecting a save slot
    /// </summary>
    /// <param name="a_slot">The save slot to load</param>
    /// <returns>true if is valid</returns>
    public bool SetPlayerProfile(int a_slot)
    {
        // A negative slot skips the read and falls through to create a new profile in slot 0.
        if (a_slot >= 0)
        {
            // Slot already assigned, load up the profile data
            SlotData slot = ProfileCollection.Slots[a_slot];
            if (slot.ProfileData != null)
            {
                try
                {
                    // Read profile data from slot, assign to global profile
                    Profile = ProfileUtils.ReadProfileData(slot.ProfileData);
                    
                    // SaveSlot changes only after the read succeeds, so an exception during the
                    // read never leaves it pointing at a half-loaded slot.
                    SaveSlot = a_slot;
                    return true;

                }
                catch (ProtoException e)
                {
                    // Only a ProtoException is handled here. Any other exception from the read
                    // leaves Profile and SaveSlot unchanged and goes to the caller.
                    Debug.LogException(e);

                    // Backup the corrupted system
                    Backup("." + a_slot + ".reset");

                    // Clear profile, create new one
                    slot.ProfileData = null;
                    // Clearing slot.ProfileData only changes the collection in memory. The damaged
                    // bytes stay on the platform until the next SaveAsync writes the collection.
                    // The backup above keeps a copy with the slot number in its label, for example
                    // ".2.reset" for slot 2.
                    Profile = ProfileUtils.New();
                    SaveSlot = a_slot;
                    return false;
                }
            }
        }

        // Slot not initialized, create new data, will save on exit
        SaveSlot = Mathf.Max(0, a_slot);
        Profile = ProfileUtils.New();
        return false;
    }
        
    /// <summary>
    /// This method triggers a load of the complete save data entry
    /// </summary>
    public void LoadAsync()
    {
        Debug.LogWarning("Async Load Started");

        // Clear all player slots
        ProfileCollection = null;
        // Stays false until OnProfileLoaded runs. Code that reads ProfileCollection in the
        // meantime sees null.
        IsProfileLoaded = false;
        m_currentPlatform.LoadProfileAsync();
    }
    /// <summary>
    /// This method triggers a backup of the old profile (in case of failure)
    /// </summary>
    /// <param name="a_extension">Used to label the different failure consequences</param>
    public void Backup(string a_extension)
    {
        // The label is passed through as given. Callers use ".backup" for version updates and "."
        // + slot + ".reset" for unreadable slots.
        ProfileUtils.BackupPlayerProfile(a_extension);
    }

    /// <summary>
    /// This method sets the singleton instance and subscribes to Platform Events.
    /// </summary>
    private void Awake()
    {
        // The most recently woken instance replaces any earlier one, and OnDestroy sets Instance
        // back to null.
        Instance = this;

        m_currentPlatform = PlatformLocator.GetCurrentPlatform();
        // Every profile event from the platform is routed to this object until OnDestroy runs.
        m_currentPlatform.OnProfileSaved += new PlatformProfileDelegate(OnProfileSaved);
        m_currentPlatform.OnProfileLoaded += new PlatformProfileDelegate(OnProfileLoaded);
        m_currentPlatform.OnProfileDeleted += new PlatformProfileDelegate(OnProfileDeleted);
    }

    /// <summary>
    /// This method unsubscribes from Platform Events and destroys the singleton.
    /// </summary>
    private void OnDestroy()
    {
        // Removing a newly created delegate works because delegate equality compares the target
        // and the method, so this matches the instance added in Awake.
        m_currentPlatform.OnProfileSaved -= new PlatformProfileDelegate(OnProfileSaved);
        m_currentPlatform.OnProfileLoaded -= new PlatformProfileDelegate(OnProfileLoaded);
        m_currentPlatform.OnProfileDeleted -= new PlatformProfileDelegate(OnProfileDeleted);
        Instance = null;
    }

    // Event handlers.
    /// <summary>
    /// Event handler for the OnProfileDeleted event. This method is called when a game data profile is
    /// deleted from the platform. It allows the game to respond appropriately to the success or failure of deletion.
    /// </summary>
    /// <param name="a_successful"> A flag which indicates whether the profile was successfully deleted. </param>
    /// <param name="a_message"> A message which may indicate specific error information should the operation fail. </param>
    /// <param name="a_data"> The newly refreshed version of the player's ProfileCollection. </param>
    void OnProfileDeleted(bool a_successful, string a_message, ProfileCollectionData a_data)
    {
        Debug.LogWarning("Async Delete Finished.  Success: " + a_successful);
    }
    /// <summary>
    /// Event handler for the OnProfileLoaded event. This method is called when game data is loaded from the platform.
    /// It allows the game to respond appropriately to the success or failure of loading and assigns the loaded data.
    /// </summary>
    /// <param name="a_successful"> A flag which indicates whether the profile was successfully refreshed. </param>
    /// <param name="a_message"> A message which may indicate specific error information should the operation fail. </param>
    /// <param name="a_data"> The newly refreshed version of the player's ProfileCollection. </param>
    void OnProfileLoaded(bool a_successful, string a_message, ProfileCollectionData a_data)
    {
        Debug.LogWarning("Async Load Finished.  Success: " + a_successful);

        // If the load fails or returns no data, the collection is rebuilt from scratch.
        // SaveAsync(false) then writes only the empty collection, since the new Profile holds
        // nothing worth copying into a slot.
        if (!a_successful || a_data == null)
        {
            Debug.Log("Error Fetching Profile Collection: " + a_message);
            Reset();

            // Force Save
            SaveAsync(false);
        }
        else
        {
            ProfileCollection = a_data;

            // Iterate through all profiles to make sure versions are OK.
            ProfileUtils.CheckCollectionSlotCount(ProfileCollection);

            Debug.Log("Profile Collection Assigned, ready to party!");
        }

        // Set on both paths, so a failed load still counts as loaded once the reset collection is
        // in place.
        IsProfileLoaded = true;

        // Execute OnLoadComplete
        if (ProfileCollection != null && OnLoadComplete != null)
        {
            // Runs on both paths, because ProfileCollection is non-null after either a successful
            // load or a Reset.
            OnLoadComplete();
        }
    }

    /// <summary>
    /// Event handler for the OnProfileSaved event. This method is called when game data is saved to the platform.
    /// It allows the game to respond appropriately to the success or failure of the save operation.
    /// </summary>
    /// <param name="a_successful"> A flag which indicates whether the profile was successfully saved. </param>
    /// <param name="a_message"> A message which may indicate specific error information should the operation fail. </param>
    /// <param name="a_data"> The newly saved version of the player's ProfileCollection. </param>
    void OnProfileSaved(bool a_successful, string a_message, ProfileCollectionData a_data)
    {
        Debug.LogWarning("Async Save Finished.  Success: " + a_successful);

        // Execute OnSaveComplete
        if (OnSaveComplete != null)
        {
            // Runs whether or not the save succeeded. Listeners get no success flag.
            OnSaveComplete();
        }
    }

    /// <summary>
    /// Maps a game locale id to the code the console presence expects. Most ids pass through
    /// unchanged. "pt-br" becomes "pt-BR", "es-lat" becomes "es-LA", and any unknown id falls back
    /// to "en". This method never returns null.
    /// </summary>
    private static string LocalIdToPs4LanguageCode(string a_localId)
    {
        switch (a_localId)
        {
            case "en":
                return "en";
            case "fr":
                return "fr";
            case "de":
                return "de";
            case "es":
                return "es";
            case "ru":
                return "ru";
            case "ja":
                return "ja";
            case "ko":
                return "ko";
            case "it":
                return "it";
            case "pt-br":
                return "pt-BR";
            // Desktop allows simplified Chinese (zh), for PS4 we need China (zh-CN).
            case "zh":
                return "zh-CN";
            case "pl":
                return "pl";
            case "es-lat":
                return "es-LA";
            default:
                return "en";
        }
    }

    /// <summary>
    /// Call to update the platform presence to the currently running challenge
    /// </summary>
    public void SetCurrentGamePresence()
    {
        // Only set the status string if there's an active challenge running
        if (Challenge.Instance != null && Challenge.Instance.Status == Challenge.StatusType.InProgress)
        {
            ChallengeCard currentChallengeCard = Challenge.Instance.ChallengeCard;
            StringLibrary stringLibrary = currentChallengeCard.StringLibrary;

            PlatformPresence challengePresence = Challenge.Instance.ChallengeCard.PlatformPresence;

            // If this platform presence has strings into its presence message dictionary
            // we want to update its languages to the current localised mode
            // EU. Create a new dictionary, because if any language fell back to en, they'll have the former language's string
            challengePresence.PresenceMessages = new Dictionary<string, string>();
            // Locales that map to the same code, such as an unknown id and "en", write to the same
            // key. The later locale in the list overwrites the earlier one.
            foreach (Locale locale in stringLibrary.Locales)
            {
                string languageCode = LocalIdToPs4LanguageCode(locale.Id);

                // Do not set a string not accepted by the platform.
                if (languageCode == null)
                {
                    continue;
                }

                string localisedString = string.Empty;

                // Check if this is using a different string to the standard challenge name
                if (challengePresence.String.HasKey)
                {
                    localisedString = challengePresence.String.GetValue(currentChallengeCard.StringLibrary);
                }
                // If nothing, simply use the title string
                else
                {
                    localisedString = currentChallengeCard.Title.GetValue(currentChallengeCard.StringLibrary);
                }

                // If on PS4 filter out "�" for Japanese.
                if (locale.Id == "ja")
                {
                    localisedString = localisedString.Replace("�", string.Empty);
                }

                // Replace the existing language code with the localised string.
                challengePresence.PresenceMessages[languageCode] = localisedString;
            }
            // The active language code is resolved separately from the messages, through the same
            // mapping, so an unknown current language also becomes "en".
            challengePresence.LanguageCodePs4 = LocalIdToPs4LanguageCode(LanguageManager.Instance.CurrentLanguage);
            m_currentPlatform.SetCurrentPresence(challengePresence);
        }
        else
        {
            // With no challenge running, or a challenge in any other status, the presence is
            // cleared rather than left at the last run.
            m_currentPlatform.RemoveCurrentPresence();
        }
    }

    #region Save Progress
    /// <summary>
    /// Save the current challenge progress.
    /// </summary>
    [ContextMenu("Save Progress")]
    public void SaveProgress()
    {
        // Each call builds a new SaveData, so the list and dictionary fields start empty and the
        // helpers below can simply append to them.
        SaveData saveData = new SaveData();

		// Save player card.
		saveData.CompanionCardData = SaveCompanionCard();

		// Save all cards currently in inventory.
		SaveInventoryCards(saveData.InventoryCardData);

        // Save all cards currently in reserve
        SaveReserveCards(saveData.ReserveCardData);

        // Save all cards currently in modifier sockets
        SaveModifierCards(saveData.ModifierCardData);

        // Save all cards currently in utility sockets
        SaveUtilityCards(saveData.UtilityCardData);

        // Save all cards currently in trial sockets
        SaveTrialCards(saveData.TrialsCardData);

        // Save all decks
        SaveProgress(saveData.DeckData);

		// Save map progress.
		SaveProgress(saveData.MapData);

		// Save player data.
		saveData.PlayerData = Player.Instance.Save();

		// Save challenge data.
		saveData.ChallengeCardData = Challenge.Instance.Card.Save();
		// Both the challenge card and the challenge's own progress are stored. Loading needs the
		// card to recreate the challenge before it can apply that progress.
		saveData.ChallengeSaveData = Challenge.Instance.SaveProgress();

		// Save Global Blackboards.
		SaveGlobalBlackboards(GlobalBlackboardManager.Instance.ChallengeBlackboards, saveData.ChallengeBlackboardData);
		SaveGlobalBlackboards(GlobalBlackboardManager.Instance.EncounterBlackboards, saveData.EncounterBlackboardData);

		// Save challenge stats.
		saveData.ChallengeStatsData = ChallengeStats.Instance.Save();

		// Save combat stats.
		saveData.LastCombatStatsData = CombatStats.Instance.Save();

        // Save analytics data
        SaveProgress(saveData.AnalyticsData);

		// Save all equipment stats.
		saveData.ChallengeEquipmentData = EquipmentStats.Instance.Save(EquipmentCard.EquipmentStatType.Challenge);
		// Global equipment stats go on the Profile, not in SaveData, so ClearProgress discarding
		// the run keeps them.
		Profile.EquipmentData = EquipmentStats.Instance.Save(EquipmentCard.EquipmentStatType.Global);

		// Assign save data.
		Profile.SaveData = saveData;

        // Save the challenge.
        SaveAsync();
    }

    /// <summary>
    /// Cards are stored in a fixed order: weapon, shield, armour, artifact, helm, then rings. Empty
    /// slots and slots without a card are skipped, so the list can be shorter than the number of
    /// slots.
    /// </summary>
    private void SaveInventoryCards(List<CardData> a_data)
    {
        Inventory.Data inventoryData = Player.Instance.InventoryData;
        if (inventoryData.Weapon != null && inventoryData.Weapon.Card != null)
        {
            a_data.Add(inventoryData.Weapon.Card.Save());
        }
        if (inventoryData.Shield != null && inventoryData.Shield.Card != null)
        {
            a_data.Add(inventoryData.Shield.Card.Save());
        }
        if (inventoryData.Armour != null && inventoryData.Armour.Card != null)
        {
            a_data.Add(inventoryData.Armour.Card.Save());
        }
        if (inventoryData.Artifact != null && inventoryData.Artifact.Card != null)
        {
            a_data.Add(inventoryData.Artifact.Card.Save());
        }
        if (inventoryData.Helm != null && inventoryData.Helm.Card != null)
        {
            a_data.Add(inventoryData.Helm.Card.Save());
        }
        if (inventoryData.Rings != null)
        {
            for (int ringIndex = 0; ringIndex < inventoryData.Rings.Count; ++ringIndex)
            {
                Ring.Data ring = inventoryData.Rings[ringIndex];
                if (ring != null && ring.Card != null)
                {
                    a_data.Add(ring.Card.Save());
                }
            }
        }
    }
    private void SaveReserveCards(List<CardData> a_data)
    {
        Inventory.Data inventoryData = Player.Instance.InventoryData;
        for(int reserveIndex = 0; reserveIndex < inventoryData.Reserve.Count; ++reserveIndex)
		{
            // Unlike the inventory, reserve entries are saved without a null check.
            a_data.Add(inventoryData.Reserve[reserveIndex].Save());
        }
    }

    private void SaveModifierCards(List<CardData> a_data)
    {
        Modifiers.Data modifiersData = Player.Instance.ModifiersData;
        for (int i = 0; i < modifiersData.Blessings.Count; ++i)
        {
            Modifiers.ModifierData modifier = modifiersData.Blessings[i];
            if (modifier != null && modifier.Card != null)
            {
                a_data.Add(modifier.Card.Save());
            }
        }
        for (int i = 0; i < modifiersData.Curses.Count; ++i)
        {
            Modifiers.ModifierData modifier = modifiersData.Curses[i];
            if (modifier != null && modifier.Card != null)
            {
                a_data.Add(modifier.Card.Save());
            }
        }
    }

    private void SaveUtilityCards(List<CardData> a_data)
    {
        Utilities.Data utilitiesData = Player.Instance.UtilitiesData;
        for (int i = 0; i < utilitiesData.ModifierData.Count; ++i)
        {
            Utilities.ModifierData modifier = utilitiesData.ModifierData[i];
            if (modifier != null && modifier.Card != null)
            {
                a_data.Add(modifier.Card.Save());
            }
        }
    }

    private void SaveTrialCards(List<CardData> a_data)
    {
        Trials.Data trialsData = Player.Instance.TrialsData;
        for (int i = 0; i < trialsData.TrialCards.Count; ++i)
        {            
            a_data.Add(trialsData.TrialCards[i].Save());
        }
    }

    private CompanionCardData SaveCompanionCard()
	{
        CompanionCard player = Player.Instance.CompanionCard;

        if (player == null)
		{
            return null;
		}

        // The "as" cast gives null if Save returns some other type of CardData, and the save then
        // records no companion.
        return player.Save() as CompanionCardData;
	}

    private void SaveProgress(DeckData a_data)
    {
        DeckManager decks = DeckManager.Instance;

        // AddRange appends to the lists of the new SaveData. Each deck field must be read back by
        // the matching Load in LoadProgress(DeckData).
        a_data.EncounterDeck.AddRange(decks.EncounterDeck.Save());
        a_data.MonsterDeck.AddRange(decks.MonsterDeck.Save());
        a_data.CompanionDeck.AddRange(decks.CompanionDeck.Save());
        a_data.EquipmentDeck.AddRange(decks.EquipmentDeck.Save());
        a_data.BlessingDeck.AddRange(decks.BlessingDeck.Save());
        a_data.CurseDeck.AddRange(decks.CurseDeck.Save());
        // The deck named GainDeck is stored in the field named SupplyDeck. LoadProgress(DeckData)
        // reads that field back into GainDeck, so the two names must change together.
        a_data.SupplyDeck.AddRange(decks.GainDeck.Save());
        a_data.PainDeck.AddRange(decks.PainDeck.Save());
        a_data.EncounterDiscardDeck.AddRange(decks.EncounterDiscardDeck.Save());
		a_data.MonsterDiscardDeck.AddRange(decks.MonsterDiscardDeck.Save());
		a_data.EquipmentDiscardDeck.AddRange(decks.EquipmentDiscardDeck.Save());
		a_data.BlessingDiscardDeck.AddRange(decks.BlessingDiscardDeck.Save());
        a_data.CurseDiscardDeck.AddRange(decks.CurseDiscardDeck.Save());
        a_data.SupplyDiscardDeck.AddRange(decks.SupplyDiscardDeck.Save());
        a_data.PainDiscardDeck.AddRange(decks.PainDiscardDeck.Save());
        a_data.GenericDiscardDeck.AddRange(decks.GenericDiscardDeck.Save());
        a_data.BanishDeck.AddRange(decks.BanishDeck.Save());
		a_data.EncounterStockpile.AddRange(decks.EncounterStockpile.Save());
		a_data.EquipmentStockpile.AddRange(decks.EquipmentStockpile.Save());
		a_data.EncounterStockpileDiscard.AddRange(decks.EncounterStockpileDiscard.Save());
		a_data.EquipmentStockpileDiscard.AddRange(decks.EquipmentStockpileDiscard.Save());
	}

    private void SaveProgress(MapData a_data)
    {
        Map map = Map.Instance;
        MapLayout mapLayout = map.MapLayout;
        PlayerCounter playerCounter = map.PlayerCounter;

        a_data.LevelMoveCounter = playerCounter.LevelMoveCounter;
        a_data.DungeonMoveCounter = playerCounter.DungeonMoveCounter;

        // A null slot leaves its index at the SaveData default. On load, only PreviousSlotIndex
        // treats -1 as meaning no slot.
        if (playerCounter.CurrentSlot != null)
        {
            a_data.CurrentSlotIndex = GetSlotIndex(mapLayout, playerCounter.CurrentSlot);
        }
        if (map.PreviousSlot != null)
        {
            a_data.PreviousSlotIndex = GetSlotIndex(mapLayout, map.PreviousSlot);
        }
        if (mapLayout.ExitSlot != null)
        {
            a_data.ExitSlotIndex = GetSlotIndex(mapLayout, mapLayout.ExitSlot);
        }

        a_data.AnecdotePlayed = map.AnecdotePlayed;
    }

    private void SaveProgress(AnalyticsData a_data)
    {
        // Stores a copy, so encounters cached after this save do not change the saved list.
        a_data.EncounterIds = new List<string>(Analytics.CachedEncounters);
    }

    /// <summary>
    /// Get the index of a slot.
    /// </summary>
    /// <param name="a_mapLayout"> Object containing data on the map layout. </param>
    /// <param name="a_slot"> Object containing data on a slot. </param>
    /// <returns> The slot index. </returns>
    private int GetSlotIndex(MapLayout a_mapLayout, MapLayoutSlot a_slot)
    {
        return MapLayoutData.GetIndex(a_mapLayout.OrderMethod, a_mapLayout.GridWidth, a_mapLayout.GridHeight, (int)a_slot.GridPosition.x, (int)a_slot.GridPosition.y);
    }
    /// <summary>
    /// Save global blackboard data.
    /// </summary>
    /// <param name="a_source"> Dictionary containing all global blackboards. </param>
    /// <param name="a_data"> Dictionary storing the blackboard data. </param>
    private void SaveGlobalBlackboards(Dictionary<string, GlobalBlackboard> a_source, Dictionary<string, BlackboardData> a_data)
    {
        foreach (KeyValuePair<string, GlobalBlackboard> blackboard in a_source)
        {
            // Add throws on a key that is already present. This relies on the dictionary being
            // empty in a new SaveData.
            a_data.Add(blackboard.Key, blackboard.Value.Save());
        }
    }
    #endregion

    #region Load Progress
    /// <summary>
    /// Load the challenge progress from the current save data.
    /// </summary>
    /// <param name="a_saveData"> The save data to load. </param>
    public void LoadProgress(SaveData a_saveData)
    {
		// Restoring progress, ignore suppression events.
		m_isLoadingProgress = true;
        // Both suppression modes are turned on for the whole restore and turned off at the end. An
        // exception in between leaves events suppressed and IsLoadingProgress true.
        Fentera.EventManager.SuppressEvents(Fentera.EventManager.EventSuppressionMode.AllButMeta);
		Fentera.EventManager.SuppressEvents(Fentera.EventManager.EventSuppressionMode.Silent);

        // Create the challenge card.
        ChallengeCard challengeCard = Card.Create(a_saveData.ChallengeCardData, DeckManager.Instance.PlayerChallengeHand, true) as ChallengeCard;
        // The challenge has to exist before Challenge.Instance is used, and the map layout below
        // reads its current dungeon level.
        challengeCard.CreateChallenge();

        // Load challenge data.
        Challenge.Instance.LoadProgress(a_saveData.ChallengeSaveData);

        // Load player data.
        Player.Instance.Load(a_saveData.PlayerData);

        // Load map progress.
        LoadProgress(a_saveData.MapData);

        // Load all decks.
        LoadProgress(a_saveData.DeckData);

        // Load player card.
        LoadCompanion(a_saveData.CompanionCardData);

        // Load inventory.
        LoadInventory(a_saveData.InventoryCardData);

        // Load reserve
        LoadReserve(a_saveData.PlayerData, a_saveData.ReserveCardData);

        // Load modifiers.
        LoadModifiers(a_saveData.ModifierCardData);

        // Load utilities.
        LoadUtilities(a_saveData.UtilityCardData);

        // Load trials.
        LoadTrials(a_saveData.TrialsCardData);


		// Load Global Blackboard data
		LoadGlobalBlackboards(a_saveData.ChallengeBlackboardData, GlobalBlackboardManager.Instance.ChallengeBlackboards);
		LoadGlobalBlackboards(a_saveData.EncounterBlackboardData, GlobalBlackboardManager.Instance.EncounterBlackboards);

		// Initialize stat hand.
		DeckManager.Instance.StatHand.Init();
        // The hand is shown only after the inventory, modifiers, utilities, trials and blackboards
        // are in place.
        DeckManager.Instance.ShowPlayerHand(true, false);

        // Load the challenge stats.
        ChallengeStats.Instance.Load(a_saveData.ChallengeStatsData);

        // Load the combat stats.
        CombatStats.Instance.Load(a_saveData.LastCombatStatsData);

        // Load analytics data
        LoadProgress(a_saveData.AnalyticsData);

        // Load challenge equipment stats.
        EquipmentStats.Instance.LoadChallengeData(a_saveData.ChallengeEquipmentData);

		// This needs to happen after the deckhand data is loaded
		TokenManager.Instance.InitialiseRunInProgress(challengeCard, a_saveData.PlayerData.GoldTokenLost);

		// Continuing from save, process all events normally.
		Fentera.EventManager.UnsuppressEvents(Fentera.EventManager.EventSuppressionMode.AllButMeta);
		Fentera.EventManager.UnsuppressEvents(Fentera.EventManager.EventSuppressionMode.Silent);
		m_isLoadingProgress = false;
	}    
    /// <summary>
    /// Clear challenge progress, forcing a new run next time.
    /// </summary>
    public void ClearProgress()
	{
        // Dropping SaveData and saving straight away means a crash cannot resume the cleared run.
        Profile.SaveData = null;
        SaveAsync();
    }

    /// <summary>
    /// Load all deck progress data.
    /// </summary>
    /// <param name="a_data"> Object containing deck progress data. </param>
    private void LoadProgress(DeckData a_data)
    {
        DeckManager decks = DeckManager.Instance;

        decks.EncounterDeck.Load(a_data.EncounterDeck);
        decks.MonsterDeck.Load(a_data.MonsterDeck);
        decks.CompanionDeck.Load(a_data.CompanionDeck);
        decks.EquipmentDeck.Load(a_data.EquipmentDeck);
        decks.BlessingDeck.Load(a_data.BlessingDeck);
        decks.CurseDeck.Load(a_data.CurseDeck);
        decks.GainDeck.Load(a_data.SupplyDeck);
        decks.PainDeck.Load(a_data.PainDeck);
        decks.EncounterDiscardDeck.Load(a_data.EncounterDiscardDeck);
		decks.MonsterDiscardDeck.Load(a_data.MonsterDiscardDeck);
		decks.EquipmentDiscardDeck.Load(a_data.EquipmentDiscardDeck);
		decks.BlessingDiscardDeck.Load(a_data.BlessingDiscardDeck);
        decks.CurseDiscardDeck.Load(a_data.CurseDiscardDeck);
        decks.SupplyDiscardDeck.Load(a_data.SupplyDiscardDeck);
        decks.PainDiscardDeck.Load(a_data.PainDiscardDeck);
        decks.GenericDiscardDeck.Load(a_data.GenericDiscardDeck);
        decks.BanishDeck.Load(a_data.BanishDeck);
		decks.EncounterStockpile.Load(a_data.EncounterStockpile);
		decks.EquipmentStockpile.Load(a_data.EquipmentStockpile);
		decks.EncounterStockpileDiscard.Load(a_data.EncounterStockpileDiscard);
		decks.EquipmentStockpileDiscard.Load(a_data.EquipmentStockpileDiscard);
	}

    /// <summary>
    /// Load player inventory.
    /// </summary>
    /// <param name="a_inventoryCardData"> Object containing inventory data. </param>
    private void LoadInventory(List<CardData> a_inventoryCardData)
    {
        List<Card> inventoryCards = DeckManager.Instance.InventoryContainer.Load(a_inventoryCardData);
        for (int i = 0; i < inventoryCards.Count; ++i)
        {
            // The "as" cast gives null for any card that is not an EquipmentCard, and that null is
            // still passed to Equip.
            EquipmentCard card = inventoryCards[i] as EquipmentCard;
			PlayerEquipment.Equip(card);
        }
    }

    private void LoadReserve(PlayerData a_playerData, List<CardData> a_reserveCardData)
    {
        List<Card> reserveCards = DeckManager.Instance.ReserveDeck.Load(a_reserveCardData);
        for (int i = 0; i < reserveCards.Count; ++i)
        {
            EquipmentCard card = reserveCards[i] as EquipmentCard;
            PlayerEquipment.Reserve(card, DeckManager.Instance.ReserveDeck);
        }

        // Load additional data which has to be applied after the equipment data has been copied
        // e.g. Handle special already equipped case for last shield from inventory
        Inventory.Data inventoryData = Player.Instance.InventoryData;
        // The last shield is restored only if the save recorded one and the inventory does not
        // already have one. It is matched by InstanceId against the reserve cards just loaded.
        if(a_playerData.LastShieldCardData != null && inventoryData.LastShield == null)
        {
            EquipmentCard lastShieldCard = reserveCards.FirstOrDefault(c => c.CardData.InstanceId == a_playerData.LastShieldCardData.InstanceId) as EquipmentCard;
            if(lastShieldCard != null)
            {
                Inventory.SetLastShield(inventoryData, lastShieldCard.Equipment as ShieldRef, lastShieldCard);
            }
        }
    }

    /// <summary>
    /// Load equipped modifiers.
    /// </summary>
    /// <param name="a_modifierCardData"> Object containing modifier data. </param>
    private void LoadModifiers(List<CardData> a_modifierCardData)
    {
        List<Card> modifierCards = DeckManager.Instance.InventoryContainer.Load(a_modifierCardData);
        for (int i = 0; i < modifierCards.Count; ++i)
        {
            ModifierCard card = modifierCards[i] as ModifierCard;
            PlayerModifiers.Equip(card, null);
        }
    }

    /// <summary>
    /// Load equipped utilities.
    /// </summary>
    /// <param name="a_utilityCardData"> Object containing utility data. </param>
    private void LoadUtilities(List<CardData> a_utilityCardData)
    {
        List<Card> utilityCards = DeckManager.Instance.InventoryContainer.Load(a_utilityCardData);
        for (int i = 0; i < utilityCards.Count; ++i)
        {
            UtilityCard card = utilityCards[i] as UtilityCard;
            PlayerUtilities.Equip(card, null);
        }
    }

    /// <summary>
    /// Load equipped trials.
    /// </summary>
    /// <param name="a_trialCardData"> Object containing utility data. </param>
    private void LoadTrials(List<CardData> a_trialCardData)
    {
        List<Card> trialCards = DeckManager.Instance.PlayerTrialDeck.Load(a_trialCardData);
        for (int i = 0; i < trialCards.Count; ++i)
        {
            TrialCard card = trialCards[i] as TrialCard;
            PlayerTrials.EquipData equipData = new PlayerTrials.EquipData { Card = card};
			PlayerTrials.Equip(equipData);
        }
    }
    /// <summary>
    /// Load player data.
    /// </summary>
    /// <param name="a_companionCardData"> Object containing companion data. </param>
	private void LoadCompanion(CompanionCardData a_companionCardData)
    {
		// With no saved companion, or a companion id CardManager does not know, the run resumes
		// without a companion and no error is raised.
		if (a_companionCardData != null)
		{
			Card companion = CardManager.Instance.GetCardById(a_companionCardData.Id);
			if (companion != null)
			{
				CompanionCard companionCard = Card.Create(companion, DeckManager.Instance.PlayerCompanionHand.Container) as CompanionCard;
				companionCard.Load(a_companionCardData);

				PlayerCompanion.Equip(companionCard, null);
			}
		}
	}

    /// <summary>
    /// Load all player counter data.
    /// </summary>
    /// <param name="a_data"> Object containing player counter data. </param>
    private void LoadProgress(MapData a_data)
    {
        Map map = Map.Instance;

        // Load the player counter first - before the layout is populated, loading cards may end up trying
        // to find something (e.g. the VictoryPanel spawns a "New Challenge" card)
        map.CreatePlayerCounter();

        PlayerCounter playerCounter = map.PlayerCounter;

        // The final true argument makes the layout restore from the saved map data instead of
        // building a new map.
        map.CreateLayout(a_data, Challenge.Instance.Dungeon.CurrentLevel.MapLayoutData, true);

        // Load all card data now the map layout is populate
        // Note this must be done before the player counter updates its card target, otherwise
        // it will update card btargets which don't yet have content.
        foreach (MapLayoutSlot slot in map.MapLayout.Slots)
        {
            foreach (Card card in slot.Cards)
            {
                // Each card reloads its own CardData once the layout exists. This must happen
                // before playerCounter.Load so the counter targets cards that have content.
                card.Load(card.CardData);
            }
        }

        MapLayoutSlot currentSlot = MapLayout.GetSlot(map.MapLayout, a_data.CurrentSlotIndex);
        // -1 marks that there was no previous slot. The current and exit indices are always looked
        // up.
        MapLayoutSlot previousSlot = a_data.PreviousSlotIndex == -1 ? null : MapLayout.GetSlot(map.MapLayout, a_data.PreviousSlotIndex);
        MapLayoutSlot exitSlot = MapLayout.GetSlot(map.MapLayout, a_data.ExitSlotIndex);

        // Set the player counter position (don't use the 'update slot' stuff as this invokes SlotChanged events)
        playerCounter.transform.position = currentSlot.transform.position;

        // Load the player counter data
        playerCounter.Load(a_data.LevelMoveCounter, a_data.DungeonMoveCounter, currentSlot, previousSlot);

        // Populate map members
        map.PreviousSlot = previousSlot;
        map.LastSelectedSlot = currentSlot;
        map.MapLayout.ExitSlot = exitSlot;
        map.AnecdotePlayed = a_data.AnecdotePlayed;

        // Map layout is populated after the progress is loaded.
        // The exit is not yet existing, so the exit state update will attempt to find the exit slot.
        // This will fail, and leave the remaining slots in exploring state - this is OK because the exit state
        // update is not interested in intermediate state changes.
    }

    private void LoadProgress(AnalyticsData a_data)
    {
        // Copies the saved list so that later changes to the cache do not alter the SaveData.
        Analytics.CachedEncounters = new List<string>(a_data.EncounterIds);
    }
    /// <summary>
    /// Load global blackboard data.
    /// </summary>
    /// <param name="a_data"> Dictionary containing blackboard data. </param>
    /// <param name="a_target"> Dictionary containing all global blackboards. </param>
    private void LoadGlobalBlackboards(Dictionary<string, BlackboardData> a_data, Dictionary<string, GlobalBlackboard> a_target)
    {
        foreach (KeyValuePair<string, BlackboardData> blackboardData in a_data)
        {
            // Saved blackboards with no matching live blackboard are skipped. Live blackboards
            // missing from the save keep their current values.
            if (a_target.ContainsKey(blackboardData.Key))
            {
                a_target[blackboardData.Key].Load(blackboardData.Value);
            }
        }
    }
    #endregion
}
