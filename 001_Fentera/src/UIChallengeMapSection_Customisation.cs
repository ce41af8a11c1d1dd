/*
 * Section that shows a single customisation tab in the challenge nav in place of a list of
 * challenges. Its visibility follows ChallengeManager.CanCustomiseOnMap, not a challenge count.
 * The menu's refresh callback is ignored, so the map state is not recomputed for this section.
 * Hovering the tab fills the nav's default display, and selecting it loads customisation on the
 * map.
 */
using System;
using System.Collections;
using Fentera;
using UnityEngine;
using Action = System.Action;

public class UIChallengeMapSection_Customisation : UIChallengeMapSection
{
    [SerializeField] private UICustomisationNavTab  m_customisationNavTab   = null;

    private UIChallengeNav  m_challengeNav              = null;
    private Transform       m_customisationTabTransform = null;

    //--------------------------------------------------------------------------

    public override int NumChallenges
    {
        // Fixed at 1 so the menu always builds a button for this section; whether it shows is left
        // to IsVisible.
        get { return 1; }
    }

    //--------------------------------------------------------------------------

    void Awake()
    {
        // The tab's original parent, which HideSection uses to put the tab back.
        m_customisationTabTransform = m_customisationNavTab.transform.parent;
    }

    //--------------------------------------------------------------------------

    public override bool IsVisible()
    {
        return ChallengeManager.Instance.CanCustomiseOnMap();
    }

    //--------------------------------------------------------------------------

    public override void DisplaySection( UIChallengeNav a_challengeNav, Action a_refreshMapCallback )
    {
        StartCoroutine(
            OnDisplaySection( a_challengeNav )
        );
    }

    //--------------------------------------------------------------------------

    private IEnumerator OnDisplaySection( UIChallengeNav a_challengeNav )
    {
        // Waits one frame, so the tab is added after the ClearTabs the menu runs just before
        // DisplaySection.
        yield return null;

        // set up tab
        m_customisationNavTab.gameObject.SetActive( true );
        a_challengeNav.AddCustomTab( m_customisationNavTab );
        m_customisationNavTab.Set();
        m_customisationNavTab.OnSelectEvent = OnSelectCustomisationTab;
        m_customisationNavTab.OnHoverEvent = OnHoverCustomisationTab;
        // Reset after the tab is added to the nav, so it sits at its parent's origin.
        m_customisationNavTab.transform.localPosition = Vector3.zero;

        // show
        m_challengeNav = a_challengeNav;
        IMenuTween tween = m_customisationNavTab.GetComponent<IMenuTween>();
        tween.Show( 0.0f );

        // setup selection
        bool tryHover = InputManager.ActiveDeviceClass == InControl.InputDeviceClass.Controller;
        a_challengeNav.SelectableGroup.enabled = true;
        UISelection.TrySetGroup( a_challengeNav.SelectableGroup, tryHover );
        // With a controller, the tab is hovered at once so it takes focus; other devices only get
        // the group enabled.
        if( tryHover )
        {
            UISelection.TryHover( m_customisationNavTab.Selectable );
        }

        // The challenge set switches only at the end of the coroutine, one frame after the section
        // is chosen.
        ChallengeManager.Instance.SetChallengeSet( SetName );
    }
    
    //--------------------------------------------------------------------------

    public override void HideSection()
    {
        // Moves the tab back under the parent recorded in Awake.
        m_customisationNavTab.transform.SetParent( m_customisationTabTransform, false );
    }

    //--------------------------------------------------------------------------

    private void OnHoverCustomisationTab( UINavTab a_tab, bool a_hover )
    {
        if( a_hover )
        {
            UIChallengeNavDisplay.Data data = new UIChallengeNavDisplay.Data()
            {
                Reader      = m_customisationNavTab.Title,
                StringLib   = UIManager.StringLibrary,
                SpriteName  = m_customisationNavTab.Icon.spriteName
            };
            m_challengeNav.SetDisplay( m_challengeNav.DefaultDisplay, data );
        }
        else
        {
            // Moving off the tab clears the nav display.
            m_challengeNav.SetDisplay( null, null );
        }
    }

    //--------------------------------------------------------------------------

    private void OnSelectCustomisationTab( UINavTab a_tab )
    {
        ChallengeMap.Instance.LoadCustomisation();
    }


    //--------------------------------------------------------------------------
}
