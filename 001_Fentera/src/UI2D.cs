/*
 * Holds the 2D interface pieces wired in the inspector and exposes them through read-only
 * properties and a static instance. Awake records the instance and OnDestroy clears it. In edit
 * mode the Instance getter searches the scene, so editor code can reach the UI without entering
 * play mode. HighlightNavBarElement saves a highlight flag for a nav-bar element in the profile's
 * key data, then switches the matching effect on the primary nav bar.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UI2D : UI
{
    [SerializeField]
    UICamera m_uiCamera;

    [SerializeField]
    UIAtlas m_atlas;

    [SerializeField]
    InputScreen m_inputScreen;

    [SerializeField]
    RevealMapLayoutSlots m_revealMapLayoutSlots;

    [SerializeField]
    SelectionNavBar m_primaryNavBar;

    [SerializeField]
    SelectionNavBar m_inventoryNavBar;

    [SerializeField]
    UIIndicators m_indicators;

    [SerializeField]
    Subtitle m_subtitle;

    [SerializeField]
    CombatHUD m_combatHud;

    [SerializeField]
    Transition m_quickTimePrompt;

    [SerializeField]
    DiceRollStatus m_diceRollStatus;

    [SerializeField]
    CardInfoPanel m_newCardInfoPanel;

    [SerializeField]
    CardInfoPanel m_oldCardInfoPanel;


    [SerializeField]
    UIColourScheme m_colourScheme;

    /// <summary>
    /// Set by Awake and cleared by OnDestroy. During play it is never searched for, so it stays
    /// null until some UI2D has woken.
    /// </summary>
    static UI2D m_instance;

    public override UICamera UICamera { get { return m_uiCamera; } }

    public UIAtlas Atlas { get { return m_atlas; } }

    public InputScreen InputScreen { get { return m_inputScreen; } }
    public SelectionNavBar PrimaryNavBar { get { return m_primaryNavBar; } }
    public SelectionNavBar InventoryNavBar { get { return m_inventoryNavBar; } }

    public UIIndicators Indicators { get { return m_indicators; } }

    public Subtitle Subtitle { get { return m_subtitle; } }

    public CombatHUD CombatHUD { get { return m_combatHud; } }
    public RevealMapLayoutSlots RevealMapLayoutSlots
    {
        get
        {
            return m_revealMapLayoutSlots;
        }
    }

    public Transition QuickTimePrompt { get { return m_quickTimePrompt; } }

    public DiceRollStatus DiceRollStatus { get { return m_diceRollStatus; } }

    public CardInfoPanel NewCardInfoPanel { get { return m_newCardInfoPanel; } }
    public CardInfoPanel OldCardInfoPanel { get { return m_oldCardInfoPanel; } }

    public UIColourScheme ColourScheme { get { return m_colourScheme; } }

    // We have a getter that will find us an instance for the editor UI to use
    public static UI2D Instance
    {
        get
        {
            // The scene is searched only outside play mode and only when nothing is cached, so
            // repeated editor calls reuse the first object found.
            if (!Application.isPlaying && m_instance == null)
            {
                m_instance = FindObjectOfType<UI2D>();
            }
            return m_instance;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        m_instance = this;
    }

    void OnDestroy()
    {
        m_instance = null;
    }

    public void HighlightNavBarElement(NavBarControl.NavElementTag a_navBarId, bool a_show)
    {
        var keyData = ProfileManager.Instance.Profile.KeyData;
        // The key is the enum member's name and the value is 1 or 0, and it is written before the
        // effect on the nav bar is switched.
        keyData.SetInt(a_navBarId.ToString(), a_show ? 1 : 0);
        PrimaryNavBar.ToggleNavBarEffect(a_navBarId, a_show);
    }
}
