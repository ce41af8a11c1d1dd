/*
 * Customisation debug entries. Toggles skip or force the customisation flow and individual
 * characters, and integer pickers set the player's look and the scene. Two buttons write or clear
 * the profile's origin (ethnicity) data. Setting the hair colour value notifies PlayerHairColour
 * at once, while the other values are plain storage read elsewhere. Both buttons act only when
 * ProfileManager.Instance and its Profile exist, and each saves the profile asynchronously after
 * changing it.
 */
using Fentera;
using Fentera.Data;
using UnityEngine;

public static class DebugMenu_Customisation
{
    private const string k_category = "Customisation";
    
    [Fentera.Debug("Skip Customisation", "Skip all CustomisationTasks")]
    [Fentera.DebugCategory(k_category)]
    public static bool SkipCustomisation { get; set; }
    
    [Fentera.Debug("Force Customisation", "Display Customisation (even if you've chosen a character)")]
    [Fentera.DebugCategory(k_category)]
    public static bool DisplayCustomisation { get; set; }
    
    [Fentera.Debug("Show Malaclypse", "Force Malaclypse to appear in the customisation scene")]
    [Fentera.DebugCategory(k_category)]
    public static bool ForceMalaclypse { get; set; }
    
    [Fentera.Debug("Show Colbjorn", "Force Colbjorn to appear in the customisation scene")]
    [Fentera.DebugCategory(k_category)]
    public static bool ForceColbjorn { get; set; }
    
    [Fentera.Debug("Show Ariadne", "Force Ariadne to appear in the customisation scene")]
    [Fentera.DebugCategory(k_category)]
    public static bool ForceAriadne { get; set; }
    
    [Fentera.Debug("Show Estrella", "Force Estrella to appear in the customisation scene")]
    [Fentera.DebugCategory(k_category)]
    public static bool ForceEstrella { get; set; }
    
    [Fentera.Debug("Show Oswin", "Force Oswin to appear in the customisation scene (will remove all other companions)")]
    [Fentera.DebugCategory(k_category)]
    public static bool ForceOswin { get; set; }
    
    [Fentera.Debug("Show Dealer", "Force Dealer to appear in the customisation scene (will remove all other companions)")]
    [Fentera.DebugCategory(k_category)]
    public static bool ForceDealer { get; set; }

    //**************************
    // Scene Select
    //**************************

    [Fentera.Debug("Player Gender", "-1 = Profile, 0 = Random, 1 = Female, 2 = Male")]
    [Fentera.DebugCategory(k_category)]
    [Fentera.DebugRange(0, 2, 1)]
    public static int PlayerGender { get; set; }

    [Fentera.Debug("Player Ethnicity", "-1 = Profile, 0 = Random, 1 = Caucasian, 2 = Hispanic, 3 = Asian, 4 = African")]
    [Fentera.DebugCategory(k_category)]
    [Fentera.DebugRange(0, 4, 1)]
    public static int PlayerEthnicity { get; set; }

    [Fentera.Debug("Player Style", "-1 = Profile, 0 = Random")]
    [Fentera.DebugCategory(k_category)]
    [Fentera.DebugRange(0, 5, 1)]
    public static int PlayerStyle { get; set; }

    /// <summary>
    /// Backing field for PlayerHairCol, starting at 0; it is explicit so that the setter can fire
    /// an update.
    /// </summary>
    private static int mPlayerHairColour = 0;
    [Fentera.Debug("Player Hair Colour", "-1 = Profile, 0 = Random")]
    [Fentera.DebugCategory(k_category)]
    [Fentera.DebugRange(0, 20, 1)]
    public static int PlayerHairCol 
    { 
        get { return mPlayerHairColour; }
        // Every assignment triggers PlayerHairColour.TriggerUpdate, even when the value is
        // unchanged. The field is stored before the update is triggered.
        set { mPlayerHairColour = value; PlayerHairColour.TriggerUpdate(); }
    }
    
    [Fentera.Debug("Player Sigil", "-1 = Profile, 0 = Random")]
    [Fentera.DebugCategory(k_category)]
    [Fentera.DebugRange(0, 0, 1)]
    public static int PlayerSigil { get; set; }
    
    [Fentera.Debug("Player Clothing Colour", "-1 = Profile, 0 = Random, 1-4 = Colour")]
    [Fentera.DebugCategory(k_category)]
    [Fentera.DebugRange(0, 4, 1)]
    public static int PlayerColour { get; set; }

    [Fentera.Debug("Customisation Scene", "0 = Random, 1 = Forest, 2 = Tavern, 3 = Snow, 4 = City")]
    [Fentera.DebugCategory(k_category)]
    [Fentera.DebugRange(0, 4, 1)]
    public static int Scene { get; set; }

    /// <summary>
    /// Button that writes origin option 0 only when no ethnicity is set yet, so an existing choice
    /// is left alone.
    /// </summary>
    [Fentera.Debug("Write Origin Data", "Writes the initial origin data for the current profile so the player appears without a hood")]
    [Fentera.DebugCategory(k_category)]
    private static void SetOrigin()
    {
        if (ProfileManager.Instance != null && ProfileManager.Instance.Profile != null)
        {
            var data = ProfileManager.Instance.Profile.CustomisationData;
            
            if (!data.EthnicitySet)
            {
                // Ethnicity and its set flag are passed by ref, so the helper can write both
                // values through these references.
                CustomisationHelper.SetCustomisationOption(CustomisationCard.CustomisationType.Origin, true, 0, ref data.Ethnicity, ref data.EthnicitySet);
                // After the option is written, the live player's ethnicity is cleared and its
                // customisation is re-initialised, and then the profile is saved.
                Player.Instance.Customisation.ClearEthnicity();
                Player.Instance.Customisation.Init();
                ProfileManager.Instance.SaveAsync(true);
            }
        }
    }
    
    /// <summary>
    /// Button that only resets EthnicitySet. The stored Ethnicity value and the live player are
    /// left as they are, and nothing is saved when the flag is already false.
    /// </summary>
    [Fentera.Debug("Clear Origin Data", "Clears the origin data for the current profile")]
    [Fentera.DebugCategory(k_category)]
    private static void ClearOrigin()
    {
        if (ProfileManager.Instance != null && ProfileManager.Instance.Profile != null)
        {
            var data = ProfileManager.Instance.Profile.CustomisationData;
            
            if (data.EthnicitySet)
            {
                data.EthnicitySet = false;
                ProfileManager.Instance.SaveAsync(true);
            }
        }
    }

}
