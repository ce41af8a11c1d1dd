/*
 * Menu button for one challenge-map section: Set fills its title, subheading and sprite from the
 * section and hooks up the UISelectable events. The button keeps its own selected state, but the
 * menu decides what a selection does through the OnSelected event. With a controller, hovering
 * selects the button. With other devices, hovering only shows it, and a selected button stays
 * shown when the pointer leaves.
 */
using System;
using Fentera;
using InControl;
using UnityEngine;
using InputManager = Fentera.InputManager;

public class UIChallengeMapMenuButton : MonoBehaviour
{
    [SerializeField] private UILabel    m_titleLabel        = null;
    [SerializeField] private UILabel    m_subheadingLabel   = null;
    [SerializeField] private UISprite   m_sprite            = null;

    private UIChallengeMapSection   m_section   = null;
    private bool                    m_selected  = false;

    //--------------------------------------------------------------------------

    public UIChallengeMapSection Section
    {
        get { return m_section; }
    }

    //--------------------------------------------------------------------------

    public bool IsSelected
    {
        get { return m_selected; }
    }

    //--------------------------------------------------------------------------

    public UISelectable Selectable
    {
        // Looked up with GetComponent on every access.
        get { return GetComponent<UISelectable>(); }
    }

    //--------------------------------------------------------------------------

    public event Action<UIChallengeMapMenuButton> OnSelected;

    //--------------------------------------------------------------------------

    public void Set( UIChallengeMapSection a_section )
    {
        m_section = a_section;

        // set labels
        UIUtils.SetLabelText( m_titleLabel, m_section.Title );
        UIUtils.SetLabelText( m_subheadingLabel, m_section.Subheading );

        // set sprite
        m_sprite.spriteName = m_section.DisplaySprite;

        // setup transition
        GetComponent<Transition>().SetAutoHide( true );

        // register selectable interface
        Selectable.OnHoverEvent     += OnButtonHover;
        // Set hooks these events, so it must run before the button can report a selection.
        Selectable.OnSelectEvent    += OnButtonSelect;
    }

    //--------------------------------------------------------------------------

    private void OnButtonSelect( UISelectable a_selectable )
    {
        if( OnSelected != null )
        {
            OnSelected( this );
        }
    }

    //--------------------------------------------------------------------------

    private void OnButtonHover( UISelectable a_selectable, bool a_isOver )
    {
        // With a controller, moving onto a button selects it at once, so stepping through the list
        // switches sections; moving off it does nothing. Other devices only get the visual hover.
        if( InputManager.ActiveDeviceClass == InputDeviceClass.Controller )
        {
            if( a_isOver )
            {
                OnButtonSelect( a_selectable );
            }
        }
        else
        {
            Hover( a_isOver );
        }
    }

    //--------------------------------------------------------------------------

    public void Select()
    {
        // The flag is set before Hover runs; Deselect clears it first, which lets Hover(false)
        // hide the button.
        m_selected = true;
        Hover( true );
    }

    //--------------------------------------------------------------------------

    public void Deselect()
    {
        m_selected = false;
        Hover( false );
    }

    //--------------------------------------------------------------------------

    public void Hover( bool a_hover )
    {
        // Hover(true) always shows the button. Hover(false) hides only an unselected button, so
        // the current section's button stays visible.
        if( a_hover )
        {
            GetComponent<Transition>().SetAutoShow();
        }
        else if( !m_selected )
        {
            GetComponent<Transition>().SetAutoHide( false );
        }
    }

    //--------------------------------------------------------------------------
}
