/*
 * Gathers inspector-set StringLink keys on one component and hands them out through read-only
 * properties of a static Instance. Awake registers the component and OnDestroy unregisters it, so
 * Instance is null before the first Awake and after the registered object is destroyed.
 */
using UnityEngine;

/// <summary>
/// Keys of the interface's shared texts (prompts, button labels, stat announcements), read
/// through StringLibrary.
/// </summary>
public class UIStrings : MonoBehaviour, IGlobalSingleton
{
    /// <summary>
    /// Set by the most recent Awake; with two UIStrings alive, the later one wins and the earlier
    /// one can no longer be reached through Instance.
    /// </summary>
    private static UIStrings m_instance;

    /// <summary>
    /// Each link starts as a new StringLink rather than null, so a property has an object to hand
    /// back before anything is assigned in the inspector.
    /// </summary>
    [SerializeField]
    private StringLink m_back = new StringLink();

    [SerializeField]
    private StringLink m_buy = new StringLink();

    [SerializeField]
    private StringLink m_buyPrompt = new StringLink();

    [SerializeField]
    private StringLink m_challengeFail = new StringLink();

    [SerializeField]
    private StringLink m_challengeNonStoryRequirement = new StringLink();

    [SerializeField]
    private StringLink m_challengeTierRequirement = new StringLink();

    [SerializeField]
    private StringLink m_combatFloatingTextMiss = new StringLink();

    [SerializeField]
    private StringLink m_companionStatGain = new StringLink();

    [SerializeField]
    private StringLink m_companionStatLose = new StringLink();

    [SerializeField]
    private StringLink m_continue = new StringLink();

    [SerializeField]
    private StringLink m_defenceGain = new StringLink();

    [SerializeField]
    private StringLink m_defenceLose = new StringLink();

    [SerializeField]
    private StringLink m_discard = new StringLink();

    [SerializeField]
    private StringLink m_discardCardPrompt = new StringLink();

    [SerializeField]
    private StringLink m_discardCardsPrompt = new StringLink();

    [SerializeField]
    private StringLink m_inspect = new StringLink();

    [SerializeField]
    private StringLink m_monsterCardTitle = new StringLink();

    [SerializeField]
    private StringLink m_select = new StringLink();

    [SerializeField]
    private StringLink m_sell = new StringLink();

    [SerializeField]
    private StringLink m_sellPrompt = new StringLink();

    [SerializeField]
    private StringLink m_statGain = new StringLink();

    [SerializeField]
    private StringLink m_statLose = new StringLink();

    [SerializeField]
    private StringLink m_twitchVote = new StringLink();

    /// <summary>
    /// The library the keys above live in; the one on this object when none is set.
    /// </summary>
    [SerializeField]
    private StringLibrary m_stringLibrary;

    public static UIStrings Instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Explicit interface member, reachable only through IGlobalSingleton; it is true exactly while
    /// Instance is set.
    /// </summary>
    bool IGlobalSingleton.HasInstance
    {
        get { return m_instance != null; }
    }

    public StringLink Back { get { return m_back; } }
    public StringLink Buy { get { return m_buy; } }
    public StringLink BuyPrompt { get { return m_buyPrompt; } }
    public StringLink ChallengeFail { get { return m_challengeFail; } }
    public StringLink ChallengeNonStoryRequirement { get { return m_challengeNonStoryRequirement; } }
    public StringLink ChallengeTierRequirement { get { return m_challengeTierRequirement; } }
    public StringLink CombatFloatingTextMiss { get { return m_combatFloatingTextMiss; } }
    public StringLink CompanionStatGain { get { return m_companionStatGain; } }
    public StringLink CompanionStatLose { get { return m_companionStatLose; } }
    public StringLink Continue { get { return m_continue; } }
    public StringLink DefenceGain { get { return m_defenceGain; } }
    public StringLink DefenceLose { get { return m_defenceLose; } }
    public StringLink Discard { get { return m_discard; } }
    public StringLink DiscardCardPrompt { get { return m_discardCardPrompt; } }
    public StringLink DiscardCardsPrompt { get { return m_discardCardsPrompt; } }
    public StringLink Inspect { get { return m_inspect; } }
    public StringLink MonsterCardTitle { get { return m_monsterCardTitle; } }
    public StringLink Select { get { return m_select; } }
    public StringLink Sell { get { return m_sell; } }
    public StringLink SellPrompt { get { return m_sellPrompt; } }
    public StringLink StatGain { get { return m_statGain; } }
    public StringLink StatLose { get { return m_statLose; } }
    public StringLink TwitchVote { get { return m_twitchVote; } }

    public StringLibrary StringLibrary
    {
        // When no library is assigned, GetComponent runs on every read, and the result is null
        // when this object has no StringLibrary either.
        get { return m_stringLibrary != null ? m_stringLibrary : GetComponent<StringLibrary>(); }
    }

    private void Awake()
    {
        // Registration happens in Awake, so code that reads Instance from another object's Awake
        // may find it null, depending on which Awake Unity runs first.
        m_instance = this;
    }

    private void OnDestroy()
    {
        // Only the registered object clears the field, so destroying a second, unregistered
        // UIStrings leaves the live one in place.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
}
