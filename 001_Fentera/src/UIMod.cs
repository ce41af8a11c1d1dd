/*
 * A list row for one mod, with a main toggle selectable, move-up and move-down selectables, status
 * icons and a selection highlight. Init binds the row to a UIModConfig and a Mod, subscribes to
 * the mod's load events, and routes the three select actions to the config's Toggle, MoveUp and
 * MoveDown. Hovering any of the row's selectables shows the highlight, the move buttons and an
 * inspect button on the primary nav bar. Losing hover only sets a pending flag, which the next
 * Update or OnDisable consumes, so hiding is deferred. The Status setter decides which of the
 * warning, loading or plain box visuals is active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fentera.Data;

public class UIMod : MonoBehaviour
{
    [SerializeField]
    private UILabel m_title = null;
    [SerializeField]
    private UISprite m_on = null;
    [SerializeField]
    private UISelectable m_moveUp = null;
    [SerializeField]
    private UISelectable m_moveDown = null;
    [SerializeField]
    private GameObject m_selected = null;
    [SerializeField]
    private GameObject m_box1 = null;
    [SerializeField]
    private GameObject m_box2 = null;
    [SerializeField]
    private UISprite m_warning = null;
    [SerializeField]
    private UISprite m_loading = null;
    [SerializeField]
    private float m_loadingRotateSpeed = 180.0f;

    /// <summary>
    /// Set by Init. The InProfile setter and OnSelected dereference it, so both expect Init to have
    /// run first.
    /// </summary>
    private UIModConfig m_config = null;
    private UIModStatus m_status = UIModStatus.None;

    private Mod m_mod = null;

    /// <summary>
    /// Set when hover leaves the row and cleared when it returns, so a hover on another of this
    /// row's selectables before the next Update cancels the hide.
    /// </summary>
    private bool m_pendingDisable = false;

    public Mod Mod { get { return m_mod; } }

    public UISelectable Selectable { get { return GetComponent<UISelectable>(); } }

    /// <summary>
    /// Yields the row's own selectable, then move-up, then move-down. OnSelected checks hover
    /// membership against these, and UIModConfig registers all three in its group.
    /// </summary>
    public IEnumerable<UISelectable> AllSelectables
    {
        get
        {
            yield return Selectable;
            yield return m_moveUp;
            yield return m_moveDown;
        }
    }

    /// <summary>
    /// The "on" sprite's enabled flag is the stored state itself. The setter also swaps the context
    /// text: a mod in the profile advertises ModOffString, and one outside it advertises
    /// ModOnString.
    /// </summary>
    public bool InProfile
    {
        get
        {
            return m_on.enabled;
        }

        set
        {
            m_on.enabled = value;

            UISelectable selectable = Selectable;
            selectable.SelectContextText = value == true ? m_config.ModOffString : m_config.ModOnString;
        }
    }

    /// <summary>
    /// Write-only. Example: Warning enables the warning sprite, so box1 is hidden and box2 shown.
    /// None disables both icons, so box1 is shown and box2 hidden.
    /// </summary>
    public UIModStatus Status
    {
        set
        {
            m_status = value;

            m_warning.enabled = (m_status == UIModStatus.Warning);
            m_loading.enabled = (m_status == UIModStatus.Loading);

            m_box1.SetActive(m_warning.enabled == false && m_loading.enabled == false);
            m_box2.SetActive(!m_box1.activeSelf);
        }
    }

    //---------------------------------------------------------------

    private void Awake()
    {
        UISelectable selectable = Selectable;
        selectable.OnHoverEvent += OnSelected;
        m_moveUp.OnHoverEvent += OnSelected;
        m_moveDown.OnHoverEvent += OnSelected;

        // The move buttons and highlight start hidden and appear only once the row is hovered.
        m_moveUp.gameObject.SetActive(false);
        m_moveDown.gameObject.SetActive(false);
        m_selected.SetActive(false);
    }

    private void OnDisable()
    {
        // Unsubscribes only if a mod was bound, so a row disabled before Init does not reach into
        // an unset mod.
        if (m_mod)
        {
            m_mod.OnBeginLoad -= OnBeginLoadAssets;
            m_mod.OnCompleteLoad -= OnCompleteLoadAssets;
        }

        // Flushing here applies a pending un-highlight even though no further Update will run
        // while the row is disabled.
        ProcessPendingDisable();
    }

    private void Update()
    {
        ProcessPendingDisable();

        if (m_loading.enabled == true)
        {
            // Spins the loading sprite about Z. At the default 180 degrees per second, it turns
            // half a revolution each second.
            m_loading.transform.Rotate(0.0f, 0.0f, m_loadingRotateSpeed * Time.deltaTime);
        }
    }

    //---------------------------------------------------------------

    public void Init(UIModConfig a_config, Mod a_mod)
    {
        m_config = a_config;

        m_mod = a_mod;
        // These subscriptions are removed again in OnDisable.
        m_mod.OnBeginLoad += OnBeginLoadAssets;
        m_mod.OnCompleteLoad += OnCompleteLoadAssets;

        UIUtils.SetLabelText(m_title, m_mod.Title, m_mod.StringLibrary);

        UISelectable selectable = Selectable;
        selectable.SelectAction = OnToggle;
        m_moveUp.SelectAction = OnMoveUp;
        m_moveDown.SelectAction = OnMoveDown;

        //--

        Status = UIModStatus.None;
    }

    /// <summary>
    /// Links this row's selectable to its neighbours in both directions for up/down navigation.
    /// Move-up is enabled only when the previous row is in the profile, and move-down only when the
    /// next row is. At either end of the list, the matching button is disabled and its link
    /// cleared.
    /// </summary>
    public void SetNeighbours(UIMod a_previousMod, UIMod a_nextMod)
    {
        UISelectable selectable = Selectable;
        if (a_previousMod != null)
        {
            UISelectable previousSelectable = a_previousMod.Selectable;
            previousSelectable.selectOnDown = selectable;
            selectable.selectOnUp = previousSelectable;
            m_moveUp.selectOnUp = previousSelectable;
            m_moveUp.IsEnabled = a_previousMod.InProfile;
        }
        else
        {
            selectable.selectOnUp = null;
            m_moveUp.selectOnUp = null;
            m_moveUp.IsEnabled = false;
        }

        if (a_nextMod != null)
        {
            UISelectable nextSelectable = a_nextMod.Selectable;
            nextSelectable.selectOnUp = selectable;
            selectable.selectOnDown = nextSelectable;
            m_moveDown.selectOnDown = nextSelectable;
            m_moveDown.IsEnabled = a_nextMod.InProfile;
        }
        else
        {
            selectable.selectOnDown = null;
            m_moveDown.selectOnDown = null;
            m_moveDown.IsEnabled = false;
        }

        //--

        m_moveUp.GetComponent<Collider>().enabled = m_moveUp.enabled;
        m_moveDown.GetComponent<Collider>().enabled = m_moveDown.enabled;
    }

    //---------------------------------------------------------------

    private void OnBeginLoadAssets()
    {
        Status = UIModStatus.Loading;
    }

    private void OnCompleteLoadAssets()
    {
        // A warning needs the mod to be in the profile plus one of these: an SVNBuild that differs
        // from the running build's revision, an error, or a conflict. Otherwise the status returns
        // to None.
        bool hasWarning = m_mod.SVNBuild != BuildStampManager.Instance.Stamp.SvnRevision
                       || m_mod.Error
                       || m_mod.Conflict;

        Status = InProfile && hasWarning ? UIModStatus.Warning : UIModStatus.None;
    }

    private void OnSelected(UISelectable a_selectable, bool a_selected)
    {
        UISelectable hoveredObject = a_selectable.Selection.HoveredObject;
        // Counts as selected only when the hover really is on one of this row's selectables. Any
        // other event falls through to the deferred hide.
        if (a_selected == true && AllSelectables.Contains(hoveredObject))
        {
            m_pendingDisable = false;

            // Move buttons appear only for profile mods with at least one enabled direction.
            bool hasMoveButtons = InProfile && (m_moveUp.enabled || m_moveDown.enabled);
            m_moveUp.gameObject.SetActive(hasMoveButtons);
            m_moveDown.gameObject.SetActive(hasMoveButtons);

            m_selected.SetActive(true);

            SelectionNavBar navBar = UI2D.Instance.PrimaryNavBar;

            NavBarButton.Data data = new NavBarButton.Data()
            {
                Action = OnInspect,
                Text = m_config.ModInspectString,
                AlternateInputButton = InputButton.Inspect
            };

            // Puts an inspect action in the nav bar's F2 slot, with InputButton.Inspect as its
            // alternate input, so it reaches UIModConfig.Inspect for this row.
            navBar.SetF2Button(data);

            m_config.ScrollTo(this);
        }
        else
        {
            // NOTE: We have to wait to un-highlight since we may move the mouse
            // towards the list, through the position of another mod, and we want
            // that mod to become highlighted after we exit the original mod.
            m_pendingDisable = true;
        }
    }

    //--

    private void OnToggle(UISelectable a_selectable)
    {
        m_config.Toggle(this);
        // Re-runs the hover logic after the list has been rebuilt, so the move buttons and nav bar
        // match the new profile state.
        OnSelected(a_selectable, true);
    }

    private void OnMoveUp(UISelectable a_selectable)
    {
        m_config.MoveUp(this);
        OnSelected(a_selectable, true);

        // NOTE: The mod at the top of the list can be moved but not pressed.

        if (a_selectable.IsEnabled == false)
        {
            UISelection.TryHover(Selectable);
        }
    }

    private void OnMoveDown(UISelectable a_selectable)
    {
        m_config.MoveDown(this);
        OnSelected(a_selectable, true);

        // NOTE: The mod at the bottom of the list can be moved but not pressed.

        if (a_selectable.IsEnabled == false)
        {
            UISelection.TryHover(Selectable);
        }
    }

    private void OnInspect(UISelectable a_selectable)
    {
        m_config.Inspect(this);
    }

    /// <summary>
    /// Runs the deferred hide: it clears the move buttons, the highlight and the nav bar's F2
    /// button.
    /// </summary>
    private void ProcessPendingDisable()
    {
        if (m_pendingDisable == true)
        {
            m_pendingDisable = false;

            m_moveUp.gameObject.SetActive(false);
            m_moveDown.gameObject.SetActive(false);

            m_selected.SetActive(false);

            SelectionNavBar navBar = UI2D.Instance.PrimaryNavBar;
            navBar.ClearF2Button();
        }
    }
}
