/*
 * A menu lists the available addon sets and the extra content feed entries as a grid of
 * AddonContentUIItem entries. A right-hand panel shows the current entry's text and a claim button
 * for free content. Open pushes the menu and builds the entries once through Init. It then marks
 * them all as seen and runs a coroutine that selects the first entry and locks the selection group
 * once the menu transition ends. Close blocks selection, pops the menu and runs the callback given
 * to Open. HasUnseenAddons reads the same "_seen" keys that the entries write.
 */
using UnityEngine;

using Fentera;
using Fentera.Data;
using InControl;

using System.Collections.Generic;

using System.Linq;

public class AddonContentUI : MonoBehaviour
{
  [Header( "Data" )]
  [SerializeField]
  private ContentFeedData[] m_extraContentFeedItems;

  [Header( "Elements" )]
  [SerializeField]
  private Menu m_menu;
  [SerializeField]
  private UISelectableGroup m_selectableGroup;
  [SerializeField]
  private AddonContentUIItem m_addonContentUIItemPrefab;
  [SerializeField]
  private UIGrid m_grid;
  [SerializeField]
  private UILabel m_contentHeader;
  [SerializeField]
  private UILabel m_contentDescription;
  [SerializeField]
  private UILabel m_contentContentsDescription;
  [SerializeField]
  private UISelectable m_claimButtonSelectable;
  [SerializeField]
  private UISelectable m_backButtonSelectable;
  [SerializeField]
  private GameObject m_rightPanelClaim;
  [SerializeField]
  private Transition m_contentsSection;
  [SerializeField]
  private UIPanel m_leftPanel;

  private List<AddonContentUIItem> m_addonContentItems;

  private bool m_initialised = false;

  public Menu Menu { get { return m_menu; } }

	/// <summary>
	/// This is assigned with = in Open, so each Open replaces the handler rather than adding to it.
	/// </summary>
	public event System.Action m_onCloseCallback;

  private AddonContentUIItem m_currentItem;

  public void Open( System.Action a_callback )
  {
		m_onCloseCallback = a_callback;
		
		// Hiding the claim parts on every Open matters on reopen, because OpenContentUI then shows
		// them again through SetPanel.
		InitRightPanel();

    if ( !m_initialised )
    {
      Init();
    }

    MenuManager.Instance.Push( Menu );

    // This must come after Init, since it walks m_addonContentItems.
    MarkAllAsSeen();

    StartCoroutine( OpenContentUI() );
  }

  private System.Collections.IEnumerator OpenContentUI()
  {
    // SetCurrentItem returns early when the first entry is already current, as it is on reopen.
    // The SetPanel call below therefore still refreshes the panel that InitRightPanel just hid.
    if ( m_addonContentItems.Count > 0 )
    {
      SetCurrentItem( m_addonContentItems[0] );
    }

    if ( m_currentItem != null )
    {
      SetPanel( m_currentItem );
    }

    // Wait for the menu to fully transition to stop the
    // Back button from double firing
    while ( MenuManager.Instance.IsTransitioning )
    {
      yield return null;
    }

    // The group is unlocked first so TrySetGroup can take it. It is locked again only if that call
    // succeeds.
    UISelection.UnlockGroup( m_selectableGroup );

    if ( UISelection.TrySetGroup( m_selectableGroup, false ) )
    {
      UISelection.LockGroup( m_selectableGroup );
    }
  }

  public void Close()
  {
    UISelection.BlockSelection( m_selectableGroup );

    MenuManager.Instance.Pop( Menu.Priority );

    if ( m_onCloseCallback != null )
    {
      m_onCloseCallback();
    }
  }

  /// <summary>
  /// Entries are made in a fixed order: addon sets not of type Auto first, then every extra feed
  /// item. The first of these becomes the default selection.
  /// </summary>
  public void Init()
  {
    m_addonContentItems = new List<AddonContentUIItem>();
		
		InitRightPanel();
		
    IEnumerable<AddonSet> addonSets = AddonManager.GetAvailableAddons( true );

    foreach ( AddonSet addonSet in addonSets )
    {
      if ( addonSet.AddonSetType != AddonSet.AddonType.Auto )
      {
        AddonContentUIItem item = Instantiate( m_addonContentUIItemPrefab, m_grid.transform );

        item.Init( addonSet );

        m_addonContentItems.Add( item );
      }
    }
    
    foreach ( ContentFeedData extraData in m_extraContentFeedItems )
    {
      AddonContentUIItem item = Instantiate( m_addonContentUIItemPrefab, m_grid.transform );

      item.Init( extraData );

      m_addonContentItems.Add( item );
    }

    InitSelection();

    // Setting repositionNow and calling Reposition lays the new children out at once, not only on
    // the grid's next update.
    m_grid.repositionNow = true;
    m_grid.Reposition();

    m_initialised = true;
  }
  
  /// <summary>
  /// With no entries this returns at once. The back and claim buttons are then never added to the
  /// group, and their handlers are never wired.
  /// </summary>
  private void InitSelection()
  {
    if ( m_addonContentItems.Count == 0 )
    {
      return;
    }

    // Navigation forms a loop. Back goes down to the first entry, each entry goes down to the
    // next, and the last entry goes down to back. With three entries, back's up target ends as the
    // third entry.
    m_selectableGroup.Add( m_backButtonSelectable );

    // Select first addon content
    AddonContentUIItem lastAddonContentItem = m_addonContentItems[0];
    m_selectableGroup.Add( lastAddonContentItem.Selectable );

    lastAddonContentItem.Selectable.OnHoverEvent += OnItemHovered;
    lastAddonContentItem.Selectable.OnSelectEvent += OnItemSelected;
    lastAddonContentItem.Selectable.OnCancelEvent += OnItemCancel;
    lastAddonContentItem.Selectable.OnNavigateEvent += OnItemNavigate;

    m_backButtonSelectable.OnSelectEvent += OnBackSelected;

    lastAddonContentItem.Selectable.selectOnUp = m_backButtonSelectable;
    m_backButtonSelectable.selectOnDown = lastAddonContentItem.Selectable;
    
    for ( int i = 1; i < m_addonContentItems.Count; i++ )
    {
      AddonContentUIItem item = m_addonContentItems[i];

      m_selectableGroup.Add( item.Selectable );

      item.Selectable.OnHoverEvent += OnItemHovered;
      item.Selectable.OnSelectEvent += OnItemSelected;
      item.Selectable.OnCancelEvent += OnItemCancel;
      item.Selectable.OnNavigateEvent += OnItemNavigate;

      lastAddonContentItem.Selectable.selectOnDown = item.Selectable;
      item.Selectable.selectOnUp = lastAddonContentItem.Selectable;

      lastAddonContentItem = item;
    }
   
    // Add claim button option
    m_claimButtonSelectable.OnSelectEvent += OnClaimItem;
    m_claimButtonSelectable.OnCancelEvent += OnClaimBack;
    m_claimButtonSelectable.OnNavigateEvent += OnClaimNavigate;
    
    m_selectableGroup.Add( m_claimButtonSelectable );

    // This overwrites the links set above for the last entry and for back, which closes the loop.
    // With a single entry, both its up and down lead to back.
    lastAddonContentItem.Selectable.selectOnDown = m_backButtonSelectable;
    m_backButtonSelectable.selectOnUp = lastAddonContentItem.Selectable;

    m_selectableGroup.DefaultSelectable = m_addonContentItems[0].Selectable;
  }

  /// <summary>
  /// With a controller, hovering an entry makes it current and updates the panel. With a mouse,
  /// only the entry's look changes, and it stays fully highlighted if it is already current.
  /// </summary>
  private void OnItemHovered( UISelectable a_selectable, bool a_isOver )
  {
    AddonContentUIItem item = a_selectable.GetComponent<AddonContentUIItem>();

    // On controller, the item would be already selected if hovering,
    // there can only be one 'item' item at a time.
    if ( Fentera.InputManager.ActiveDeviceClass == InputDeviceClass.Controller )
    {
      // Get current selected item
      AddonContentUIItem current = item.GetComponent<AddonContentUIItem>();

      SetCurrentItem( current );
    }
    else
    {
      item.OnItemHovered( a_isOver, ( item == m_currentItem ) );
    }
  }

  /// <summary>
  /// With a controller, selecting the entry that is already current moves the hover to the claim
  /// button. With a mouse, selecting makes the entry current.
  /// </summary>
  private void OnItemSelected( UISelectable a_selectable )
  {
    AddonContentUIItem item = a_selectable.GetComponent<AddonContentUIItem>();

    // On controller, the item button would be already selected if hovering, just go down
    if ( Fentera.InputManager.ActiveDeviceClass == InputDeviceClass.Controller )
    {
      if ( item == m_currentItem )
      {
        UISelection.TryHover( m_claimButtonSelectable );
      }
    }
    else
    {
      SetCurrentItem( item );
    }
  }

	/// <summary>
	/// The old entry is set to unhovered and unselected before the new one is highlighted as both
	/// hovered and selected.
	/// </summary>
	private void SetCurrentItem( AddonContentUIItem a_newItem )
	{
		if ( a_newItem == m_currentItem )
		{
			return;
		}

    if ( m_currentItem != null && m_currentItem != a_newItem )
    {
		  m_currentItem.OnItemHovered( false, false );
    }

    a_newItem.OnItemHovered( true, true );
		
		SetPanel( a_newItem );
	}

  private void OnItemCancel( UISelectable a_selectable )
  {
    Close();
  }

  private void OnBackSelected( UISelectable a_selectable )
  {
    Close();
  }

  private void OnItemNavigate( InputButton a_inputButton )
  {
  }
  
  private void InitRightPanel()
  {
		m_contentsSection.SetAutoHide( true );
	
    m_claimButtonSelectable.gameObject.SetActive( false );
    m_rightPanelClaim.SetActive( false );
  }

  /// <summary>
  /// This is the only place m_currentItem is assigned. StringLibrary is null for feed entries, so
  /// their text is set without a library.
  /// </summary>
  private void SetPanel( AddonContentUIItem a_item )
  {
		
		m_currentItem = a_item;

    UIUtils.SetLabelText( m_contentHeader,
                          m_currentItem.Title,
                          m_currentItem.StringLibrary );

    UIUtils.SetLabelText( m_contentDescription,
                          m_currentItem.Description,
                          m_currentItem.StringLibrary );

    UIUtils.SetLabelText( m_contentContentsDescription,
                          m_currentItem.ContentsDescription,
                          m_currentItem.StringLibrary );

		// The contents section is hidden when there is no contents description or when its key is
		// empty.
		if ( m_currentItem.ContentsDescription == null || m_currentItem.ContentsDescription.HasKey == false )
  	{
    	m_contentsSection.SetAutoHide( false );
  	}
  	else
  	{
      m_contentsSection.SetAutoShow();
  	}
		
    // Claimed shows the claimed panel and Free shows the claim button. Available shows neither.
    m_rightPanelClaim.gameObject.SetActive( a_item.State == ContentFeedData.ContentState.Claimed );
    m_claimButtonSelectable.gameObject.SetActive( a_item.State == ContentFeedData.ContentState.Free );
  }

  /// <summary>
  /// ClaimItem changes the state only for a locked free addon set that activates. Otherwise the
  /// state stays Free, and the button stays visible and selectable.
  /// </summary>
  private void OnClaimItem( UISelectable a_selectable )
  {
    if ( m_currentItem.State == ContentFeedData.ContentState.Free )
    {
      m_currentItem.ClaimItem();

      m_rightPanelClaim.gameObject.SetActive( m_currentItem.State == ContentFeedData.ContentState.Claimed );
      m_claimButtonSelectable.IsSelectable = m_currentItem.State == ContentFeedData.ContentState.Free;
      
      OnClaimBack( a_selectable );
    }
  }

  /// <summary>
  /// This sends the hover back from the claim button to the current entry.
  /// </summary>
  private void OnClaimBack( UISelectable a_selectable )
  {
    UISelection.TryHover( m_currentItem.Selectable );
  }

  private void OnClaimNavigate( InputButton a_inputButton )
  {
  }

  /// <summary>
  /// Check if have new seen as
  /// this does persist.
  /// For now this this needs to be tied to a profile
  /// </summary>
  public bool HasUnseenAddons()
  {
    // The method returns true at the first key that reads 0. Unlike Init, it does not skip
    // Auto-type addon sets, and it needs no entries to have been built.
    KeyData keyData = ProfileManager.Instance.ProfileCollection.GlobalKeyData;

    // Addon set
    IEnumerable<AddonSet> addonSets = AddonManager.GetAvailableAddons( true );
    
    foreach ( AddonSet addonSet in addonSets )
    {
      int value = keyData.GetInt( addonSet.name + "_seen" );

      if ( value == 0 )
      {
        return true;
      }
    }

    foreach ( ContentFeedData addonSet in m_extraContentFeedItems )
    {
      int value = keyData.GetInt( addonSet.name + "_seen" );

      if ( value == 0 )
      {
        return true;
      }
    }

    return false;
  }

    /// <summary>
    /// Init must have run first, since m_addonContentItems is null before that. Only entries shown
    /// in the grid get marked.
    /// </summary>
    public void MarkAllAsSeen()
    {
        for (int i = 0; i < m_addonContentItems.Count; i++)
        {
            m_addonContentItems[i].MarkAsSeen();
        }
    }
}
