using System.Collections.Generic;
using GameAnalyticsSDK.Events;

/// <summary>
/// Game play analytics: challenge, combat, chance and customisation outcomes are posted as
/// GameAnalytics design events. The encounters met during the current run are cached so that the
/// challenge result can report them; the cache is saved with the run (AnalyticsData) so a
/// continued run keeps it.
/// </summary>
public static class Analytics
{
    private const string k_challengeCategory = "Challenge";
    private const string k_encounterCategory = "Encounter";
    private const string k_combatCategory = "Combat";
    private const string k_bossCombatCategory = "BossCombat";
    private const string k_chanceCategory = "Chance";
    private const string k_customisationCategory = "Customisation";
    private const string k_unknownId = "Unknown";

    private static List<string> s_cachedEncounters = new List<string>();

    /// <summary>
    /// Ids of the encounters begun during the current run, in the order they began.
    /// </summary>
    public static List<string> CachedEncounters
    {
        get { return s_cachedEncounters; }
        set { s_cachedEncounters = value ?? new List<string>(); }
    }

    /// <summary>
    /// Forgets the encounters of the previous run.
    /// </summary>
    public static void Reset()
    {
        s_cachedEncounters = new List<string>();
    }

    /// <summary>
    /// Records that an encounter has begun in the current run.
    /// </summary>
    public static void CacheEncounter(Encounter a_encounter)
    {
        if (a_encounter == null)
        {
            return;
        }

        s_cachedEncounters.Add(string.IsNullOrEmpty(a_encounter.Id) ? a_encounter.name : a_encounter.Id);
    }

    public static void PostChallengeStart()
    {
        // A new run starts with no encounters.
        Reset();
        Post(k_challengeCategory, CurrentChallengeId, "Start");
    }

    public static void PostChallengeContinue()
    {
        Post(k_challengeCategory, CurrentChallengeId, "Continue");
    }

    /// <summary>
    /// Posts how the current challenge ended, with the number of encounters met, and the outcome
    /// for each encounter met during the run.
    /// </summary>
    public static void PostChallengeResult(Challenge.StatusType a_status)
    {
        string status = a_status.ToString();
        Post(k_challengeCategory, CurrentChallengeId, status, s_cachedEncounters.Count);

        foreach (string encounterId in s_cachedEncounters)
        {
            Post(k_encounterCategory, encounterId, status);
        }
    }

    public static void PostCombatSuccess()
    {
        Post(k_combatCategory, CurrentEncounterId, "Success");
    }

    public static void PostCombatFailure()
    {
        Post(k_combatCategory, CurrentEncounterId, "Failure");
    }

    public static void PostBossCombatSuccess()
    {
        Post(k_bossCombatCategory, CurrentChallengeId, "Success");
    }

    public static void PostBossCombatFailure()
    {
        Post(k_bossCombatCategory, CurrentChallengeId, "Failure");
    }

    /// <summary>
    /// Posts the card picked in a chance minigame, under its difficulty, with the index of the
    /// chance card.
    /// </summary>
    public static void PostChanceComplete(ChanceCardTask a_task)
    {
        Card result = a_task.Result;
        string resultId = result != null && !string.IsNullOrEmpty(result.AssetId) ? result.AssetId : k_unknownId;
        Post(k_chanceCategory, a_task.Difficulty.ToString(), resultId, a_task.ChanceCardIndex);
    }

    /// <summary>
    /// Posts a customisation choice; a_firstSet tells a first choice from a change.
    /// </summary>
    public static void PostCustomisationChange(CustomisationCard.CustomisationType a_type, int a_value, bool a_firstSet)
    {
        Post(k_customisationCategory, a_type.ToString(), a_firstSet ? "Set" : "Changed", a_value);
    }

    private static string CurrentChallengeId
    {
        get
        {
            Challenge challenge = Challenge.Instance;
            return challenge != null && challenge.Data != null && !string.IsNullOrEmpty(challenge.Id) ? challenge.Id : k_unknownId;
        }
    }

    /// <summary>
    /// The encounter begun last, which is the one a combat comes from.
    /// </summary>
    private static string CurrentEncounterId
    {
        get { return s_cachedEncounters.Count > 0 ? s_cachedEncounters[s_cachedEncounters.Count - 1] : k_unknownId; }
    }

    private static void Post(string a_category, string a_id, string a_action)
    {
        GA_Design.NewEvent(EventName(a_category, a_id, a_action));
    }

    private static void Post(string a_category, string a_id, string a_action, float a_value)
    {
        GA_Design.NewEvent(EventName(a_category, a_id, a_action), a_value);
    }

    /// <summary>
    /// Design event ids are ':' separated parts, so ':' inside a part is replaced.
    /// </summary>
    private static string EventName(string a_category, string a_id, string a_action)
    {
        return a_category + ":" + a_id.Replace(':', '_') + ":" + a_action;
    }
}
