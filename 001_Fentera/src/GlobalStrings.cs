/*
 * Holds the localisation links for words shared across the game as a scene singleton. Each
 * StringLink is filled in the inspector and exposed through a read-only property, so callers read
 * GlobalStrings.Instance.X rather than keeping their own references. Awake registers the instance,
 * and OnDestroy clears it only if it is still this object, so destroying a second copy does not
 * unregister the live one. Rarity names are reached through GetRarityStringLink rather than one
 * property each.
 */
using UnityEngine;

/// <summary>
/// Keys of the game-wide texts (stat names, card types, control names, player origins and
/// sigils), localised through GlobalStringLibrary.
/// </summary>
public class GlobalStrings : MonoBehaviour, IGlobalSingleton
{
    /// <summary>
    /// Static, so it is shared by every GlobalStrings object; whichever ran Awake last is the one
    /// callers get.
    /// </summary>
    private static GlobalStrings m_instance;

    /// <summary>
    /// Each link starts as a new StringLink rather than null, so a slot left unset in the inspector
    /// still yields an object to read from.
    /// </summary>
    [SerializeField]
    private StringLink m_adventure = new StringLink();

    [SerializeField]
    private StringLink m_all = new StringLink();

    [SerializeField]
    private StringLink m_blessing = new StringLink();

    [SerializeField]
    private StringLink m_bottom = new StringLink();

    [SerializeField]
    private StringLink m_companion = new StringLink();

    [SerializeField]
    private StringLink m_controlArtifact = new StringLink();

    [SerializeField]
    private StringLink m_controlAttack = new StringLink();

    [SerializeField]
    private StringLink m_controlCameraDown = new StringLink();

    [SerializeField]
    private StringLink m_controlCameraLeft = new StringLink();

    [SerializeField]
    private StringLink m_controlCameraRight = new StringLink();

    [SerializeField]
    private StringLink m_controlCameraUp = new StringLink();

    [SerializeField]
    private StringLink m_controlCompanion = new StringLink();

    [SerializeField]
    private StringLink m_controlCounter = new StringLink();

    [SerializeField]
    private StringLink m_controlDodge = new StringLink();

    [SerializeField]
    private StringLink m_controlDown = new StringLink();

    [SerializeField]
    private StringLink m_controlLeft = new StringLink();

    /// <summary>
    /// Control names are plain fields like the rest; adding a control means adding a field here and
    /// a matching property below.
    /// </summary>
    [SerializeField]
    private StringLink m_controlProneFinisher = new StringLink();

    [SerializeField]
    private StringLink m_controlRight = new StringLink();

    [SerializeField]
    private StringLink m_controlRun = new StringLink();

    [SerializeField]
    private StringLink m_controlStun = new StringLink();

    [SerializeField]
    private StringLink m_controlUp = new StringLink();

    [SerializeField]
    private StringLink m_controlWeaponAbility = new StringLink();

    [SerializeField]
    private StringLink m_curse = new StringLink();

    [SerializeField]
    private StringLink m_fame = new StringLink();

    [SerializeField]
    private StringLink m_female = new StringLink();

    [SerializeField]
    private StringLink m_food = new StringLink();

    [SerializeField]
    private StringLink m_gold = new StringLink();

    [SerializeField]
    private StringLink m_life = new StringLink();

    [SerializeField]
    private StringLink m_male = new StringLink();

    [SerializeField]
    private StringLink m_maxLife = new StringLink();

    [SerializeField]
    private StringLink m_monster = new StringLink();

    [SerializeField]
    private StringLink m_new = new StringLink();

    [SerializeField]
    private StringLink m_oneHanded = new StringLink();

    /// <summary>
    /// The origin links are kept one field and one property each, with the name suffixes used as
    /// they stand, so a new origin needs both added here.
    /// </summary>
    [SerializeField]
    private StringLink m_origin_AF = new StringLink();

    [SerializeField]
    private StringLink m_origin_AS = new StringLink();

    [SerializeField]
    private StringLink m_origin_CA = new StringLink();

    [SerializeField]
    private StringLink m_origin_HI = new StringLink();

    [SerializeField]
    private StringLink m_peekBottom = new StringLink();

    [SerializeField]
    private StringLink m_peekChoice = new StringLink();

    [SerializeField]
    private StringLink m_peekTop = new StringLink();

    [SerializeField]
    private StringLink m_special = new StringLink();

    [SerializeField]
    private StringLink m_token = new StringLink();

    [SerializeField]
    private StringLink m_top = new StringLink();

    [SerializeField]
    private StringLink m_trial = new StringLink();

    /// <summary>
    /// Starts as an empty array, so Sigils.Length is 0 when none are set. Callers index it by sigil
    /// number, so a number at or past the array length throws IndexOutOfRangeException.
    /// </summary>
    [SerializeField]
    private StringLink[] m_sigils = new StringLink[0];

    /// <summary>
    /// The rarity links have no properties of their own; GetRarityStringLink is the only way they
    /// are read.
    /// </summary>
    [SerializeField]
    private StringLink m_rarityCommon = new StringLink();

    [SerializeField]
    private StringLink m_rarityBronze = new StringLink();

    [SerializeField]
    private StringLink m_rarityPlatinum = new StringLink();

    [SerializeField]
    private StringLink m_rarityObsidian = new StringLink();

    [SerializeField]
    private StringLink m_rarityBrimstone = new StringLink();

    /// <summary>
    /// Returns null until some GlobalStrings has run Awake and again after it is destroyed, so code
    /// that can run earlier must check for null.
    /// </summary>
    public static GlobalStrings Instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Explicit interface implementation, so it is reachable only through an IGlobalSingleton
    /// reference and not as a member of GlobalStrings itself.
    /// </summary>
    bool IGlobalSingleton.HasInstance
    {
        get { return m_instance != null; }
    }

    /// <summary>
    /// Getters only; nothing in this class replaces the links at run time, so each property returns
    /// whatever the inspector assigned.
    /// </summary>
    public StringLink Adventure { get { return m_adventure; } }
    public StringLink All { get { return m_all; } }
    public StringLink Blessing { get { return m_blessing; } }
    public StringLink Bottom { get { return m_bottom; } }
    public StringLink Companion { get { return m_companion; } }
    public StringLink ControlArtifact { get { return m_controlArtifact; } }
    public StringLink ControlAttack { get { return m_controlAttack; } }
    public StringLink ControlCameraDown { get { return m_controlCameraDown; } }
    public StringLink ControlCameraLeft { get { return m_controlCameraLeft; } }
    public StringLink ControlCameraRight { get { return m_controlCameraRight; } }
    public StringLink ControlCameraUp { get { return m_controlCameraUp; } }
    public StringLink ControlCompanion { get { return m_controlCompanion; } }
    public StringLink ControlCounter { get { return m_controlCounter; } }
    public StringLink ControlDodge { get { return m_controlDodge; } }
    public StringLink ControlDown { get { return m_controlDown; } }
    public StringLink ControlLeft { get { return m_controlLeft; } }
    public StringLink ControlProneFinisher { get { return m_controlProneFinisher; } }
    public StringLink ControlRight { get { return m_controlRight; } }
    public StringLink ControlRun { get { return m_controlRun; } }
    public StringLink ControlStun { get { return m_controlStun; } }
    public StringLink ControlUp { get { return m_controlUp; } }
    public StringLink ControlWeaponAbility { get { return m_controlWeaponAbility; } }
    public StringLink Curse { get { return m_curse; } }
    public StringLink Fame { get { return m_fame; } }
    public StringLink Female { get { return m_female; } }
    public StringLink Food { get { return m_food; } }
    public StringLink Gold { get { return m_gold; } }
    public StringLink Life { get { return m_life; } }
    public StringLink Male { get { return m_male; } }
    public StringLink MaxLife { get { return m_maxLife; } }
    public StringLink Monster { get { return m_monster; } }
    public StringLink New { get { return m_new; } }
    public StringLink OneHanded { get { return m_oneHanded; } }
    public StringLink Origin_AF { get { return m_origin_AF; } }
    public StringLink Origin_AS { get { return m_origin_AS; } }
    public StringLink Origin_CA { get { return m_origin_CA; } }
    public StringLink Origin_HI { get { return m_origin_HI; } }
    public StringLink PeekBottom { get { return m_peekBottom; } }
    public StringLink PeekChoice { get { return m_peekChoice; } }
    public StringLink PeekTop { get { return m_peekTop; } }
    public StringLink Special { get { return m_special; } }
    public StringLink Token { get { return m_token; } }
    public StringLink Top { get { return m_top; } }
    public StringLink Trial { get { return m_trial; } }

    /// <summary>
    /// One entry per sigil, indexed by the customisation's sigil number.
    /// </summary>
    public StringLink[] Sigils { get { return m_sigils; } }

    /// <summary>
    /// The name of the rarity; null for a value that is not one rarity.
    /// </summary>
    public StringLink GetRarityStringLink(CardRarity a_rarity)
    {
        // Example: CardRarity.Bronze returns m_rarityBronze. Any value outside the five cases,
        // including an integer cast to CardRarity, falls to default and gives null, so callers
        // must handle null.
        switch (a_rarity)
        {
            case CardRarity.Common:
                return m_rarityCommon;
            case CardRarity.Bronze:
                return m_rarityBronze;
            case CardRarity.Platinum:
                return m_rarityPlatinum;
            case CardRarity.Obsidian:
                return m_rarityObsidian;
            case CardRarity.Brimstone:
                return m_rarityBrimstone;
            default:
                return null;
        }
    }

    private void Awake()
    {
        // Overwrites without checking for an existing instance, so if two copies exist the latest
        // Awake is the one returned.
        m_instance = this;
    }

    private void OnDestroy()
    {
        // The identity check stops an older copy's destruction from clearing a newer registered
        // instance.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
}
