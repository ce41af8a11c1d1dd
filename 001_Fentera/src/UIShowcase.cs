/*
 * Presents a showcased item in one of two panels, then waits for the player to continue. Set picks
 * a panel and theme by the item's type: equipment cards go to the left panel with the equipment
 * theme, and creatures go to the right panel with a theme matched by creature type. ShowInput
 * stores a callback and starts a delay. When the delay runs out, Update shows the continue prompt
 * and moves selection onto this group, and the next selection fires the callback once. The
 * prompt's button graphics follow the active input device class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fentera;
using InControl;
using Action = System.Action;

public class UIShowcase : MonoBehaviour
{
    [Serializable]
    public class CreatureThemeBinding
    {
        public CreatureType CreatureType;
        public ShowcaseTheme Theme;
    }

    [SerializeField]
    UISelectableGroup m_selectableGroup = null;
    [SerializeField]
    UIShowcasePanel m_leftPanel = null;
    [SerializeField]
    UIShowcasePanel m_rightPanel = null;
    [SerializeField]
    UILabel m_hintText = null;
    [SerializeField]
    InputHintButton m_continue = null;
    [SerializeField]
    ShowcaseTheme m_defaultTheme = null;
    [SerializeField]
    ShowcaseTheme m_equipmentTheme = null;
    /// <summary>
    /// Searched in order, so the first entry that matches a creature's type supplies its theme.
    /// </summary>
    [SerializeField]
    CreatureThemeBinding[] m_creatureThemeBindings;
    [SerializeField]
    float m_inputDelay = 1.5f;

    /// <summary>
    /// Counts down in Update, and Select runs once when it reaches zero.
    /// </summary>
    float m_inputDelayTimer = 0f;
    float m_hintEndTime = 0f;
    Action m_callback = null;

    /// <summary>
    /// Yields the left panel, then the right, so Set can update both in one loop.
    /// </summary>
    IEnumerable<UIShowcasePanel> AllPanels
    {
        get
        {
            yield return m_leftPanel;
            yield return m_rightPanel;
        }
    }

    private void Awake ()
    {
        HideInput();
        Fentera.InputManager.OnInputDeviceClassChanged += OnInputChanged;
    }

    private void Start()
    {
        m_selectableGroup.SelectAction = OnSelected;
    }

    private void Update()
    {
        if ( m_inputDelayTimer > 0f )
        {
            m_inputDelayTimer -= Time.deltaTime;
            if ( m_inputDelayTimer <= 0f )
            {
                Select();
            }
        }
    }

    private void OnDisable()
    {
        HideInput();
    }

    private void OnDestroy()
    {
        Fentera.InputManager.OnInputDeviceClassChanged -= OnInputChanged;
    }

    public void Set ( IShowcaseable a_showcaseable )
    {
        UIShowcasePanel panelToEnable = null;
        ShowcaseTheme showcaseTheme = m_defaultTheme;

        EquipmentCard card = a_showcaseable as EquipmentCard;
        if ( card != null )
        {
            showcaseTheme = m_equipmentTheme;
            panelToEnable = m_leftPanel;
        }

        // Anything that is neither a card nor a creature leaves panelToEnable null, so both panels
        // are cleared.
        AIRef creatureRef = a_showcaseable as AIRef;
        if ( creatureRef != null )
        {
            for ( int i = 0; i < m_creatureThemeBindings.Length; ++i )
            {
                CreatureThemeBinding binding = m_creatureThemeBindings[i];
                // If no binding matches, the default theme is kept.
                if ( creatureRef.CreatureRef.CreatureType == binding.CreatureType )
                {
                    showcaseTheme = binding.Theme;
                    break;
                }
            }
            panelToEnable = m_rightPanel;
        }

        foreach ( UIShowcasePanel panel in AllPanels )
        {
            if ( panel == panelToEnable )
            {
                panel.Set( a_showcaseable, showcaseTheme );
            }
            else
            {
                // Clearing the other panel hides it, so at most one panel is showing after Set.
                panel.Set( null, null );
            }
        }
    }

    public void ShowInput( Action a_callback )
    {
        m_callback = a_callback;
        // For example, with the default of 1.5, the prompt appears and selection becomes possible
        // 1.5 seconds after this call.
        m_inputDelayTimer = m_inputDelay;

        HideInput();
        m_continue.UpdateDisplay( Fentera.InputManager.ActiveDeviceClass);
    }

    public void HideInput()
    {
        m_continue.gameObject.SetActive( false );
        m_hintText.gameObject.SetActive( false );
    }

    void Select()
    {
        m_continue.gameObject.SetActive( true );

        // The group is unlocked before it is made current and locked again afterwards, so
        // selection moves onto it and is held there along with the hovered object.
        UISelection.UnlockGroup( m_selectableGroup as IUISelectionObject );
        UISelection.TrySetGroup( m_selectableGroup, true );
        UISelection.LockGroup( m_selectableGroup as IUISelectionObject, null );
        UISelection.LockHoveredObject( m_selectableGroup as IUISelectionObject );
    }

    void OnSelected( UISelectable a_selectable )
    {
        if ( m_callback != null )
        {
            Action callback = m_callback;
            // Cleared before the call, so further selections do nothing until ShowInput is called
            // again.
            m_callback = null;
            callback();
        }
    }

    void OnInputChanged( InputDeviceClass a_deviceClass )
    {
        // Keeps the prompt's button graphics in step with the device class now in use.
        m_continue.UpdateDisplay( a_deviceClass );
    }
}
