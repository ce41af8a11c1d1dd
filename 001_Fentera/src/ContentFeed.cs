/*
 * Runs a rotating banner of content items. Init gathers entries from the available addon sets plus
 * any entries assigned in the inspector, then shows the first one. Two image slots take turns, so
 * the outgoing item can slide out while the incoming one slides in from the opposite side. Update
 * runs a timer and moves to the next entry each cycle period. Hovering pauses the rotation, and
 * left/right navigation steps through it by hand. Selecting a locked free addon tries to activate
 * it and marks it claimed.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fentera;

public class ContentFeed : MonoBehaviour
{
    [Header("Data")]
    [SerializeField]
    private ContentFeedData[] m_extraContentFeedItems;

    [Header("Elements")]
    [SerializeField]
    private ImageContainer m_evenContentItem;
    [SerializeField]
    private ImageContainer m_oddContentItem;
    [SerializeField]
    private UISprite m_smokeSprite;

    [Header("Banners")]
    [SerializeField]
    private GameObject m_freeBanner;
    [SerializeField]
    private GameObject m_claimedBanner;
    [SerializeField]
    private GameObject m_comingSoonBanner;

    [Header("Timing / Distance / Speed")]
    [SerializeField]
    private float m_tweenDistance;
    [SerializeField]
    private float m_cycleTime;

    /// <summary>
    /// Null until Init runs, and the cycling, navigation and selection code all index into it.
    /// </summary>
    private List<ContentFeedData> m_contentData;
    /// <summary>
    /// Holds whichever slot is on screen. Before the first ShowNext its Tween is null, and ShowNext
    /// uses that to skip the slide-out.
    /// </summary>
    private ImageContainer m_currentFeedItem;
    /// <summary>
    /// Seconds elapsed since the last item change; ShowNext resets it to zero.
    /// </summary>
    private float m_currentCyclePos;
    private int m_currentCycleIndex;
    private bool m_cycling;
    /// <summary>
    /// The state whose banner is currently shown, so SetBanner knows which banner to hide.
    /// </summary>
    private ContentFeedData.ContentState m_currentState;
    /// <summary>
    /// With a single entry there is nothing to rotate to, so timed cycling and navigation are both
    /// left off.
    /// </summary>
    private bool CanScroll { get { return m_contentData.Count > 1; } }

    /// <summary>
    /// Groups the widgets for one on-screen slot. Because it is a struct, copies hold the same
    /// component references, so changing a component through a copy affects the real widget.
    /// </summary>
    [System.Serializable]
    struct ImageContainer
    {
        public UILabel Label;
        public UITexture Texture;
        public UIPlayTween Tween;
        public TweenPosition TweenPosition;
    }

    private void Update()
    {
        if ( m_cycling )
        {
            // For example, with m_cycleTime at 5, the item changes on the first frame after 5
            // seconds have passed, and ShowNext sets the timer back to zero.
            m_currentCyclePos += Time.deltaTime;
            if ( m_currentCyclePos > m_cycleTime )
            {
                OnCycleComplete();
            }
        }
    }

    /// <summary>
    /// Returns false and deactivates the whole feed when there is nothing to show; otherwise
    /// cycling starts at once.
    /// </summary>
    public bool Init()
    {
        m_freeBanner.gameObject.SetActive( false );
        m_claimedBanner.gameObject.SetActive( false );
        m_comingSoonBanner.gameObject.SetActive( false );

        // Both slots start invisible, so nothing appears until the first ShowNext plays a tween.
        InitImageContainer( m_evenContentItem );
        InitImageContainer( m_oddContentItem );

        m_contentData = new List<ContentFeedData>();
        IEnumerable<AddonSet> addons = AddonManager.GetAvailableAddons( true );
        foreach ( AddonSet addon in addons )
        {
            m_contentData.Add( ContentFeedData.DataFromAddonSet( addon ) );
        }

        foreach ( ContentFeedData data in m_extraContentFeedItems )
        {
            m_contentData.Add( data );
        }

        if ( m_contentData.Count > 0 )
        {
            SetupSelection();
            BeginCycle();
            return true;
        }

        gameObject.SetActive( false );
        return false;
    }

    public void AddContent( ContentFeedData a_data )
    {
        m_contentData.Add( a_data );
    }

    private void BeginCycle()
    {
        // Starts at the first entry, and the timer is switched on only when CanScroll holds.
        m_currentCycleIndex = 0;
        ShowNext( m_evenContentItem, 1 );

        // Only cycle if there is more to scroll through!
        if ( CanScroll )
        {
            m_cycling = true;
        }
    }

    private void OnCycleComplete()
    {
        NextItem();
    }

    private void NextItem()
    {
        // Wraps past the last entry back to the first; with 3 entries, index 2 becomes 0.
        m_currentCycleIndex++;
        if ( m_currentCycleIndex >= m_contentData.Count )
        {
            m_currentCycleIndex = 0;
        }

        ContentFeedData data = m_contentData[m_currentCycleIndex];
        ImageContainer next = GetNextFeedItem( m_currentCycleIndex );

        ShowNext( next, 1 );
    }

    private void PrevItem()
    {
        // Wraps below zero to the last entry; with 3 entries, index 0 becomes 2.
        m_currentCycleIndex--;
        if ( m_currentCycleIndex < 0 )
        {
            m_currentCycleIndex = (m_contentData.Count - 1);
        }

        ContentFeedData data = m_contentData[m_currentCycleIndex];
        ImageContainer next = GetNextFeedItem( m_currentCycleIndex );

        ShowNext( next, -1 );
    }

    /// <summary>
    /// Returns the slot that is not currently showing, found by comparing Tween references, so
    /// consecutive items use alternate slots.
    /// </summary>
    private ImageContainer GetNextFeedItem( int a_index )
    {
        if ( m_evenContentItem.Tween == m_currentFeedItem.Tween )
        {
            return m_oddContentItem;
        }
        return m_evenContentItem;
    }

    private void InitImageContainer( ImageContainer a_container )
    {
        a_container.Tween.GetComponent<UIWidget>().alpha = 0.0f;
    }

    /// <summary>
    /// An a_direction of 1 sends the old item towards +m_tweenDistance and brings the new one in
    /// from -m_tweenDistance, and -1 mirrors this. With a distance of 300 and direction 1, the old
    /// item moves to x=300 while the new one starts at x=-300 and ends at 0.
    /// </summary>
    private void ShowNext( ImageContainer a_nextItem, int a_direction )
    {
        m_currentCyclePos = 0.0f;

        bool fadeOut = false;
        if ( m_currentFeedItem.Tween != null )
        {
            // Reverse play runs from 'to' back to 'from', so setting 'to' to the current position
            // makes the slide start where the item is now.
            m_currentFeedItem.TweenPosition.SetEndToCurrentValue();
            m_currentFeedItem.TweenPosition.from = new Vector3( a_direction * m_tweenDistance, 0.0f );
            m_currentFeedItem.Tween.Play( false );
            fadeOut = true;
        }

        m_currentFeedItem = a_nextItem;
        // This must follow the swap above, because SetContent writes into m_currentFeedItem using
        // m_currentCycleIndex.
        SetContent();

        // The very first item gets no slide positions here, so it plays its tween as configured.
        if ( fadeOut )
        {
            m_currentFeedItem.TweenPosition.from = new Vector3( -a_direction * m_tweenDistance, 0.0f );
            m_currentFeedItem.TweenPosition.to = new Vector3( 0.0f, 0.0f );
            // Snaps the incoming item to its off-screen start before playing, so it does not flash
            // at its previous position.
            m_currentFeedItem.TweenPosition.Sample( 0.0f, false );
        }
        m_currentFeedItem.Tween.Play( true );
    }

    private void SetContent()
    {
        ContentFeedData data = m_contentData[m_currentCycleIndex];

        m_currentFeedItem.Texture.mainTexture = data.Image;
        // The background smoke gradient blends to the entry's colours over one second rather than
        // switching at once.
        Go.to( m_smokeSprite, 1.0f, new GoTweenConfig()
            .colorProp( "gradientTop", data.PrimaryColour )
            .colorProp( "gradientBottom", data.SecondaryColour ) );

        // Addon-derived entries carry their own string library for the title; inspector entries
        // use the default lookup.
        if ( data.Library != null )
        {
            UIUtils.SetLabelText( m_currentFeedItem.Label, data.Title, data.Library );
        }
        else
        {
            UIUtils.SetLabelText( m_currentFeedItem.Label, data.Title );
        }

        SetBanner( data.State );
    }

    private void SetupSelection()
    {
        // Hover always pauses the rotation, but navigation is hooked up only when there is more
        // than one entry.
        var selectable = GetComponent<UISelectable>();
        selectable.OnHoverEvent += OnHovered;
        if ( CanScroll )
        {
            selectable.OnNavigateEvent += OnNavigate;
        }
    }

    private void OnHovered( UISelectable a_selectable, bool a_isOver )
    {
        if ( a_isOver )
        {
            // Leaving hover resumes the timer from where it paused, not from zero.
            m_cycling = false;
        }
        else if (CanScroll)
        {
            m_cycling = true;
        }
    }

    private void OnNavigate( InputButton a_inputButton )
    {
        switch ( a_inputButton )
        {
            case InputButton.Left: NextItem(); break;
            case InputButton.Right: PrevItem(); break;
        }
    }

    public void OnSelected( UISelectable a_selectable )
    {
        var data = m_contentData[m_currentCycleIndex];
        // Only addon entries react to selection. The activation call comes last in the condition,
        // so it runs only for an addon that is found by ID, still locked and free.
        if ( data.Type == ContentFeedData.ContentType.AddonSet )
        {
            AddonSet addon = AssetManager.Instance.AddonSets.GetById( data.ID );
            if (addon != null &&
                !addon.IsUnlocked &&
                addon.AddonSetType == AddonSet.AddonType.Free &&
                AddonManager.Instance.ActivateFreeAddon( addon ))
            {
                // The entry's state and the banner change together, so the display still matches
                // when the rotation comes back to this entry.
                data.State = ContentFeedData.ContentState.Claimed;
                m_contentData[m_currentCycleIndex] = data;
                SetBanner( ContentFeedData.ContentState.Claimed, true );
            }
        }
    }

    public void SetBanner( ContentFeedData.ContentState a_state, bool a_isUpdate = false )
    {
        // A repeated state is ignored unless a_isUpdate forces the switch; for the claimed banner,
        // a_isUpdate also plays the pop animation.
        if ( a_state == m_currentState && !a_isUpdate )
            return;

        // States without a banner, such as Available, map to null, so switching to them only hides
        // the old banner.
        GameObject newBanner = GetBannerForState( a_state );
        GameObject oldBanner = GetBannerForState( m_currentState );

        if ( oldBanner != null )
            oldBanner.gameObject.SetActive( false );

        if (newBanner != null)
        {
            newBanner.gameObject.SetActive( true );
            if ( a_isUpdate && newBanner == m_claimedBanner )
            {
                // Pops the claimed banner from 1.5 times its size down to normal over 0.3 seconds.
                newBanner.transform.localScale = new Vector3( 1.5f, 1.5f, 1.5f );
                Go.to( newBanner.transform, 0.3f, new GoTweenConfig().scale( 1.0f ) );
            }
        }
                

        m_currentState = a_state;
    }

    private GameObject GetBannerForState( ContentFeedData.ContentState a_state )
    {
        switch ( a_state )
        {
            case ContentFeedData.ContentState.ComingSoon: return m_comingSoonBanner;
            case ContentFeedData.ContentState.Free: return m_freeBanner;
            case ContentFeedData.ContentState.Claimed: return m_claimedBanner;
        }

        return null;
    }
}
