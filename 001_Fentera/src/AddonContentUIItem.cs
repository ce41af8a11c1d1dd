/*
 * One entry in the addon list is built from either an AddonSet or a ContentFeedData. The text
 * accessors read the addon set when there is one and the feed data otherwise. The entry shows a
 * claimed or free banner for its state. Hover and selection are shown by tweening its offset, its
 * alpha and a smoke overlay. ClaimItem activates locked free addon sets, and MarkAsSeen writes the
 * "_seen" flag that AddonContentUI.HasUnseenAddons checks.
 */
using UnityEngine;
using Fentera;
using Fentera.Data;

public class AddonContentUIItem : MonoBehaviour 
{
  [Header( "Elements" )]
  [SerializeField]
  private Transform m_offsetPivot;
  [SerializeField]
  private UITexture m_texture;
  [SerializeField]
  private UILabel m_titleLabel;
  [SerializeField]
  private UILabel m_subheadingLabel;
  [SerializeField]
  private UISprite m_bannerSprite;
  [SerializeField]
  private UISprite m_smokeSprite;
  [SerializeField]
  private UISelectable m_selectable;
  
  [Header( "Banners" )]
  [SerializeField]
  private GameObject m_claimedBanner;
  [SerializeField]
  private GameObject m_freeBanner;
  
  private ContentFeedData.ContentState m_state;
  public ContentFeedData.ContentState State { get { return m_state; } }
  public UISelectable Selectable { get { return m_selectable; } }

  private ContentFeedData.ContentType m_ContentType;
  public ContentFeedData.ContentType ContentType
  {
    get { return m_ContentType; }
  }

  private AddonSet m_addonSet;
  private ContentFeedData m_contentFeedData;
  
  /// <summary>
  /// This is null for feed entries, which set their labels without a string library.
  /// </summary>
  public StringLibrary StringLibrary
  {
    get { return m_addonSet != null ? m_addonSet.StringLibrary : null; }
  }

  /// <summary>
  /// This and the accessors below need one of the Init overloads to have run. With neither source
  /// set, they dereference a null m_contentFeedData.
  /// </summary>
  public StringLink Title
  {
    get
    {
      return m_addonSet != null ? m_addonSet.Title : m_contentFeedData.Title;
    }
  }

  public StringLink Description
  {
    get
    {
      return m_addonSet != null ? m_addonSet.Description : m_contentFeedData.Description;
    }
  }

  public StringLink ShortDescription
  {
    get
    {
      return m_addonSet != null ? m_addonSet.ShortDescription : m_contentFeedData.ShortDescription;
    }
  }

  public StringLink ContentsDescription
  {
    get
    {
      return m_addonSet != null ? m_addonSet.ContentsDescription : m_contentFeedData.ContentsDescription;
    }
  }

  /// <summary>
  /// Each target holds the last value asked for, so OnItemHovered starts a tween only when a target
  /// changes. All three start at 0.
  /// </summary>
  private GoTween m_alphaTween;
  private float m_targetAlpha;

  private GoTween m_positionTween;
  private float m_targetPosition;
  
  private GoTween m_smokeTween;
  private float m_targetSmokeAlpha;

  public void Init( AddonSet a_addonSet )
  {
    // SetState returns early when the new state equals m_state. Clearing the banners here ensures
    // neither stays on in that case.
    InitialiseStates();

    m_addonSet = a_addonSet;
    m_ContentType = ContentFeedData.ContentType.AddonSet;

    m_bannerSprite.color = a_addonSet.PrimaryColour;
    // The smoke starts in the primary colour but fully transparent. Only its alpha is tweened
    // later.
    Color smokeColour = a_addonSet.PrimaryColour;
    smokeColour.a = 0f;
    m_smokeSprite.color = smokeColour;
    UIUtils.SetLabelText( m_titleLabel,
                          a_addonSet.Title,
                          a_addonSet.StringLibrary );

    UIUtils.SetLabelText( m_subheadingLabel,
                          a_addonSet.ShortDescription,
                          a_addonSet.StringLibrary );
    
    // Set the state of the content
    if ( a_addonSet.IsUnlocked )
    {
      SetState( ContentFeedData.ContentState.Claimed, false );
    }
    else
    {
      // Addon types other than Free or Paid leave m_state unchanged.
      switch ( a_addonSet.AddonSetType )
      {
        case AddonSet.AddonType.Free:
          SetState( ContentFeedData.ContentState.Free, false );
        break;
        case AddonSet.AddonType.Paid:
          SetState( ContentFeedData.ContentState.Available, false );
        break;
      }
    }
    
    Texture texture = AssetBundleManager.Instance.LoadAsset<Texture>( a_addonSet.Image );
    m_texture.mainTexture = texture;

    // From the zero targets, this first call tweens alpha to 0.5 and the offset to -50. The smoke
    // stays at 0, so no smoke tween starts.
    OnItemHovered( false, false );
  }

  public void Init( ContentFeedData a_contentFeedData )
  {
    InitialiseStates();

    m_contentFeedData = a_contentFeedData;
    m_ContentType = ContentFeedData.ContentType.Generic;

    m_bannerSprite.color = a_contentFeedData.PrimaryColour;
    Color smokeColour = a_contentFeedData.PrimaryColour;
    smokeColour.a = 0f;
    m_smokeSprite.color = smokeColour;
    UIUtils.SetLabelText( m_titleLabel, a_contentFeedData.Title );

    UIUtils.SetLabelText( m_subheadingLabel, a_contentFeedData.ShortDescription );
    m_texture.mainTexture = a_contentFeedData.Image;

    SetState( a_contentFeedData.State, false );

    OnItemHovered( false, false );
  }

  private void InitialiseStates()
  {
    m_claimedBanner.SetActive( false );
    m_freeBanner.SetActive( false );
  }

  /// <summary>
  /// With a_update false, an unchanged state is skipped. States other than Claimed and Free leave
  /// both banners hidden.
  /// </summary>
  public void SetState( ContentFeedData.ContentState a_state, bool a_update = false )
  {
    if ( m_state == a_state && !a_update )
    {
      return;
    }

    m_claimedBanner.SetActive( false );
    m_freeBanner.SetActive( false );

    switch ( a_state )
    {
      case ContentFeedData.ContentState.Claimed:
        m_claimedBanner.SetActive( true );
      break;
      case ContentFeedData.ContentState.Free:
        m_freeBanner.SetActive( true );
      break;
    }

    m_state = a_state;
  }
  
  /// <summary>
  /// Only a locked addon set of type Free is claimed, and it becomes Claimed only if
  /// ActivateFreeAddon returns true. Feed entries are never changed here.
  /// </summary>
  public void ClaimItem()
  {
    if ( m_addonSet != null && m_addonSet.IsUnlocked == false )
    {
      if ( m_addonSet.AddonSetType == AddonSet.AddonType.Free )
      {
        if ( AddonManager.Instance.ActivateFreeAddon( m_addonSet ) )
        {
          SetState( ContentFeedData.ContentState.Claimed, true );
        }
      }
    }
  }

  public void OnItemHovered( bool a_isOver, bool a_isSelected )
  {
    UIWidget widget = GetComponent<UIWidget>();

    float newAlpha = m_targetAlpha;
    float newPosition = m_targetPosition;
    float newSmokeAlpha = m_targetSmokeAlpha;
    
    // Hovered and selected gives alpha 1, offset 0 and smoke 1. Hovered only gives 1, -25 and 0.
    // Selected only gives 1, 0 and 1. Neither gives 0.5, -50 and 0.
    if ( a_isOver )
    {
      newAlpha = 1f;
      newPosition = a_isSelected ? 0f : -25f;
      newSmokeAlpha = a_isSelected ? 1f : 0f;
    }
    else
    {
      newAlpha = a_isSelected ? 1f : 0.5f;
      newPosition = a_isSelected ? 0f : -50f;
      newSmokeAlpha = a_isSelected ? 1f : 0f;
    }

    // Any running tween for a property is destroyed before a new one starts, so two tweens never
    // fight over it. Position and smoke take 0.3 s, and alpha takes 0.1 s.
    if ( m_targetPosition != newPosition )
    {
      if ( m_positionTween != null )
      {
        m_positionTween.destroy();
      }

      m_positionTween = Go.to( m_offsetPivot,
                               0.3f,
                               new GoTweenConfig().localPosition( new Vector2( newPosition, 0f ) ) );

      m_targetPosition = newPosition;
    }

    if ( m_targetAlpha != newAlpha )
    {
      if ( m_alphaTween != null )
      {
        m_alphaTween.destroy();
      }
      
      m_alphaTween = Go.to( widget,
                            0.1f,
                            new GoTweenConfig().floatProp( "alpha", newAlpha ) );
      
      m_targetAlpha = newAlpha;
    }
    
    if ( m_targetSmokeAlpha != newSmokeAlpha )
    {
      if ( m_smokeTween != null )
      {
        m_smokeTween.destroy();
      }
      
      m_smokeTween = Go.to( m_smokeSprite,
                            0.3f,
                            new GoTweenConfig().floatProp( "alpha", newSmokeAlpha ) );
      
      m_targetSmokeAlpha = newSmokeAlpha;
    }
  }

  /// <summary>
  /// The key is the addon set's or feed data's name plus "_seen", set to 1. It must match the key
  /// that AddonContentUI.HasUnseenAddons builds.
  /// </summary>
  public void MarkAsSeen()
  {
    KeyData keyData = ProfileManager.Instance.ProfileCollection.GlobalKeyData;
    
    string identifier = string.Empty;

    if ( m_addonSet != null )
    {
      identifier = m_addonSet.name;
    }
    else
    {
      identifier = m_contentFeedData.name;
    }

    identifier += "_seen";

    keyData.SetInt( identifier, 1 );
  }
}
