/*
 * Builds the challenge map's section menu: one button per section that has challenges, linked into
 * a vertical wrap-around list. Selecting a button hides the previous section and shows the new
 * one. Through the section's callback, it then recomputes the map state as it stood before the
 * last completed challenge, clears that result, and returns input focus to the challenge nav. Init
 * must run before the display and selection methods, which assume the button list exists and has
 * at least one entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fentera;
using Fentera.Data;
using UnityEngine;

public class UIChallengeMapMenu : MonoBehaviour
{
    [SerializeField] private Menu       m_challengeMapMenu      = null;
    [SerializeField] private Menu       m_unlockMenu            = null;
    [SerializeField] private Transform  m_sectionLocation       = null;
    [SerializeField] private UIChallengeMapMenuButton       m_sectionButtonPrefab   = null;
    [SerializeField] private UISelectableGroup              m_selectableGroup       = null;
    [SerializeField] private UISelectableGroup              m_gridSelectableGroup   = null;
    [SerializeField] private UIGrid                         m_buttonGrid            = null;
    [SerializeField] private UIChallengeNav                 m_challengeNav          = null;

    /// <summary>
    /// Section components found under m_sectionLocation. m_sectionButtons holds one button per
    /// section that had challenges at init time, in the same order.
    /// </summary>
    private UIChallengeMapSection[]         m_sectionDisplayData    = null;
    private List<UIChallengeMapMenuButton>  m_sectionButtons        = null;
    /// <summary>
    /// The button whose section is currently displayed; null until the first selection.
    /// </summary>
    private UIChallengeMapMenuButton        m_currentSelection      = null;
    private bool                            m_initialised           = false;

    //--------------------------------------------------------------------------

    public UISelectableGroup SelectableGroup
    {
        get { return m_selectableGroup; }
    }

    //--------------------------------------------------------------------------

    public UISelectableGroup GridSelectableGroup
    {
        get { return m_gridSelectableGroup; }
    }

    //--------------------------------------------------------------------------

    public void Init()
    {
        // init the sections
        if( !m_initialised )
        {
            // The first call builds the buttons; later calls only re-check each section's
            // visibility. A section with no challenges at the first init therefore never gets a
            // button.
            InitSections();
            m_initialised = true;
        }
        else
        {
            RefreshButtonVisibility();
        }
    }

    //--------------------------------------------------------------------------

    private void OnEnable()
    {
        m_buttonGrid.Reposition();
    }

    //--------------------------------------------------------------------------

    private void RefreshButtonVisibility()
    {
        foreach( UIChallengeMapMenuButton button in m_sectionButtons )
        {
            // Hidden buttons stay in the list and keep their up and down links.
            button.gameObject.SetActive( button.Section.IsVisible() );
        }
    }

    //--------------------------------------------------------------------------

    private void InitSections()
    {
        // GetComponentsInChildren without includeInactive finds only sections on active objects,
        // including one on m_sectionLocation itself.
        m_sectionDisplayData    = m_sectionLocation.GetComponentsInChildren<UIChallengeMapSection>();
        m_sectionButtons        = new List<UIChallengeMapMenuButton>();
        for( int i = 0; i < m_sectionDisplayData.Length; ++i )
        {
            UIChallengeMapSection section = m_sectionDisplayData[ i ];
            // NumChallenges is virtual; the customisation section always reports 1, so it always
            // gets a button.
            if( section.NumChallenges > 0 )
            {
                UIChallengeMapMenuButton button = Instantiate<UIChallengeMapMenuButton>( m_sectionButtonPrefab );
                button.transform.SetParent( m_buttonGrid.transform, false );
                // Each button joins the grid's selectable group before Set wires up its own
                // events.
                m_gridSelectableGroup.Add( button.Selectable );
                button.Set( section );
                m_sectionButtons.Add( button );
            }
        }

        RefreshButtonVisibility();
        m_buttonGrid.Reposition();

        // Called after the list is filled. It indexes the first button, so a menu with no
        // qualifying sections throws here.
        SetupSelection();
    }

    //--------------------------------------------------------------------------

    private void SetupSelection()
    {
        // link buttons
        UIChallengeMapMenuButton prevButton = m_sectionButtons[ 0 ];
        prevButton.OnSelected += HandleOnButtonSelect;
        m_gridSelectableGroup.DefaultSelectable = prevButton.Selectable;
        // Links neighbours up and down. With buttons A, B, C: A goes down to B, B up to A, B down
        // to C and C up to B. The two lines after the loop close the ring, with C down to A and A
        // up to C. With a single button, both links point to itself. Every button also routes its
        // selection to HandleOnButtonSelect.
        for( int i = 1; i < m_sectionButtons.Count; ++i )
        {
            UIChallengeMapMenuButton button = m_sectionButtons[ i ];
            prevButton.Selectable.selectOnDown  = button.Selectable;

            button.Selectable.selectOnUp        = prevButton.Selectable;
            button.OnSelected                   += HandleOnButtonSelect;

            prevButton  = button;
        }

        prevButton.Selectable.selectOnDown              = m_sectionButtons[ 0 ].Selectable;
        m_sectionButtons[ 0 ].Selectable.selectOnUp     = prevButton.Selectable;

        // Up or Down pressed while the challenge nav has focus is passed on to the section
        // buttons.
        m_challengeNav.SelectableGroup.OnNavigateEvent  += OnGlobalNavigation;

    }

    //--------------------------------------------------------------------------

    private void OnGlobalNavigation( InputButton a_inputButton )
    {
        if( a_inputButton == InputButton.Up || a_inputButton == InputButton.Down )
        {
            // Moves focus to the button grid and repeats the same direction from its last hovered
            // button, so one press both leaves the nav and steps to the neighbouring section.
            UISelection.TrySetGroup( m_gridSelectableGroup, false );
            m_gridSelectableGroup.LastHovered.Navigate( a_inputButton );
        }
    }

    //--------------------------------------------------------------------------

    private void HandleOnButtonSelect( UIChallengeMapMenuButton a_button )
    {
        // Selecting the current button again does nothing, so the section is not redisplayed and
        // the map is not refreshed a second time.
        if( a_button.IsSelected )
        {
            return;
        }

        if( m_currentSelection != null )
        {
            m_currentSelection.Deselect();
            m_currentSelection.Section.HideSection();
        }

        m_currentSelection = a_button;
        m_currentSelection.Select();

        SetSection( m_currentSelection.Section );
    }

    //--------------------------------------------------------------------------

    private void SetSection( UIChallengeMapSection a_section )
    {
        // The previous section's tabs are cleared before the new section adds its own.
        // RefreshChallengeMap is passed in so the base section can rebuild the map after switching
        // the challenge set.
        m_challengeNav.ClearTabs();
        a_section.DisplaySection( m_challengeNav, RefreshChallengeMap );
    }

    //--------------------------------------------------------------------------

    private void RefreshChallengeMap()
    {
        // Runs as a coroutine so OnUnlockSequenceComplete happens one frame after the map state is
        // updated.
        StartCoroutine(
            DoRefreshChallengeMap()
        );
    }

    //--------------------------------------------------------------------------

    private IEnumerator DoRefreshChallengeMap()
    {
        ChallengeMap        challengeMap    = ChallengeMap.Instance;
        ProfileData         profile         = ProfileManager.Instance.Profile;
        ChallengeSet        challengeSet    = ChallengeManager.Instance.ChallengeSet;
        List<ChallengeData> challengeData   = new List<ChallengeData>();

        // no last result
        //
        if( profile.LastChallengeResult == null )
        {
            // Without a last result, the profile's own list is used as it is.
            challengeData = profile.ChallengeData;
        }

        // last result is set
        //
        else
        {
            // With a last result, each entry goes into a new ChallengeData in a separate list, and
            // the challenge just completed for the first time is counted as never completed. For
            // example, if the last result names challenge X and X has TimesCompleted 1, the new
            // entry for X gets 0. At 2 or more, or for any other id, entries keep their counts.
            // The highest available and next locked tiers below are thus computed as they stood
            // before that first completion.
            for( int i = 0; i < profile.ChallengeData.Count; ++i )
            {
                ChallengeData data = new ChallengeData( profile.ChallengeData[ i ] );
                if( data.TimesCompleted == 1 )
                {
                    if( data.Id == profile.LastChallengeResult.ChallengeId )
                    {
                        data.TimesCompleted = 0;
                    }
                }

                challengeData.Add( data );
            }
        }

        ChallengeTier lastHighestAvailableTier  = challengeSet.GetHighestAvailableTier( challengeData );
        ChallengeTier lastNextLockedTier        = challengeSet.GetNextLockedTier( challengeData );

        challengeMap.UpdateState( challengeData, null, lastHighestAvailableTier, lastNextLockedTier );

        // Waits one frame after the map update before finishing.
        yield return null;

        // sequence complete
        //
        OnUnlockSequenceComplete();
    }

    //--------------------------------------------------------------------------

    private void OnUnlockSequenceComplete()
    {
        m_challengeNav.RefreshGrid();
        // Clearing the result means later refreshes take the profile's data unchanged, so the
        // before-completion view appears only once per result.
        ProfileManager.Instance.Profile.LastChallengeResult = null;

        m_challengeMapMenu.GetLocalTransitions();

        m_challengeNav.SelectableGroup.enabled = true;
        // Map selection is enabled only for the game challenge set.
        UpdateValidSelection();
        UISelection.TrySetGroup( m_challengeNav.SelectableGroup, true );

        UISelectable lastHovered = m_challengeNav.SelectableGroup.LastHovered;
        // With a controller and a hovered tab, the map targets that tab's card. Without a
        // controller, or with nothing hovered, the target is cleared. A hovered object that is not
        // a UIChallengeNavTab leaves the target as it was.
        if( lastHovered != null && InputManager.ActiveDeviceClass == InControl.InputDeviceClass.Controller )
        {
            UIChallengeNavTab tab = lastHovered.GetComponent<UIChallengeNavTab>();
            if( tab != null )
            {
                ChallengeMap.Instance.Target = tab.ChallengeCardPrefab;
            }
        }
        else
        {
            ChallengeMap.Instance.Target = null;
        }
    }

    //--------------------------------------------------------------------------

    public void DisplayCurrentSection()
    {
        // Falls back to the first button when nothing has been selected yet. Unlike a button
        // selection, the section is shown with no refresh callback, so the map state is not
        // recomputed. If the chosen button is already selected, nothing happens.
        UIChallengeMapMenuButton currentSelection = m_currentSelection != null ? m_currentSelection : m_sectionButtons[ 0 ];

        if( !currentSelection.IsSelected )
        {
            if( m_currentSelection != null )
            {
                m_currentSelection.Deselect();
                m_currentSelection.Section.HideSection();
            }

            m_currentSelection = currentSelection;
            m_currentSelection.Select();
            
            m_challengeNav.ClearTabs();
            currentSelection.Section.DisplaySection( m_challengeNav, null );
        }
    }

    //--------------------------------------------------------------------------

    public void HighlightCurrentSection()
    {
        if( m_currentSelection != null )
        {
            m_currentSelection.Hover( true );
        }
    }

    //--------------------------------------------------------------------------

    public void UpdateValidSelection()
    {
        // Compares the active set's name with the enum name ChallengeSet_Game, so the map's
        // selectable group is enabled for that set only.
        ChallengeMap.Instance.SelectableGroup.enabled = ChallengeManager.Instance.ChallengeSet.name == ChallengeManager.ChallengeSetNames.ChallengeSet_Game.ToString();
    }

    //--------------------------------------------------------------------------
}
