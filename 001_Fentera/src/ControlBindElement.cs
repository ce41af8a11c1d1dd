/*
 * Shows one rebindable input action as a row: the action's name plus two binding fields, slot 0
 * for keyboard and mouse and slot 1 for a controller. Selecting a field removes that field's
 * current binding and waits for the player to press a new input, then refreshes the row and raises
 * OnBind. Invalid tints every field, and SelectOnUp and SelectOnDown link each field to the
 * matching field of a neighbouring row. Awake must have run, and PlayerAction must be set, before
 * a field is selected.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using InControl;

public class ControlBindElement : MonoBehaviour
{
    public delegate void OnBindHandler();

    [System.Serializable]
    public class BindingField
    {
        [SerializeField]
        private UILabel m_label;
        [SerializeField]
        private BindingSource m_bindingSource;

        public BindingSource BindingSource
        {
            get { return m_bindingSource; }
            set
            {
                m_bindingSource = value;
                m_label.text = (m_bindingSource == null) ? string.Empty : m_bindingSource.Name;
            }
        }

        public UISelectable Selectable;
        public UIButton Button;

        [HideInInspector]
        public Color DefaultColour;
    }

    [SerializeField]
    private UILabel m_actionLabel;
    [SerializeField]
    private BindingField[] m_bindingFields;
    [SerializeField]
    private Color m_invalidColour;

    private PlayerAction m_playerAction;
    private OnBindHandler m_onBind;

    private bool m_invalid;

    public BindingField[] BindingFields { get { return m_bindingFields; } }
    public OnBindHandler OnBind { get { return m_onBind; } set { m_onBind = value; } }

    public PlayerAction PlayerAction
    {
        get
        {
            return m_playerAction;
        }
        set
        {
            m_playerAction = value;

            m_actionLabel.text = m_playerAction.Name;
            // Slot 0 takes the first binding that does not come from a device, and slot 1 the
            // first one that does; if a kind is missing, that field is left empty.
            m_bindingFields[0].BindingSource  = m_playerAction.Bindings.FirstOrDefault( b => ( b.BindingSourceType != BindingSourceType.DeviceBindingSource ) );
            m_bindingFields[1].BindingSource = m_playerAction.Bindings.FirstOrDefault( b => ( b.BindingSourceType == BindingSourceType.DeviceBindingSource ) );
        }
    }

    public bool Invalid
    {
        get
        {
            return m_invalid;
        }
        set
        {
            m_invalid = value;
            for ( int i = 0; i < m_bindingFields.Length; i++ )
            {
                BindingField bindingField = m_bindingFields[i];
                // UpdateColor(true) applies the new colour immediately instead of fading to it.
                bindingField.Button.defaultColor = m_invalid ? m_invalidColour : bindingField.DefaultColour;
                bindingField.Button.UpdateColor( true );
            }
        }
    }

    public ControlBindElement SelectOnUp
    {
        set
        {
            for ( int i = 0; i < m_bindingFields.Length; i++ )
            {
                // Fields are paired by index, so the other row needs at least as many fields as
                // this one.
                m_bindingFields[i].Selectable.selectOnUp = value.BindingFields[i].Selectable;
            }
        }
    }

    public ControlBindElement SelectOnDown
    {
        set
        {
            for ( int i = 0; i < m_bindingFields.Length; i++ )
            {
                m_bindingFields[i].Selectable.selectOnDown = value.BindingFields[i].Selectable;
            }
        }
    }

    private void Awake()
    {
        // This assumes at least two fields. Each lambda captures its own field, so selecting
        // either one passes the right field along.
        BindingField keyboardMouse = m_bindingFields[0];
        keyboardMouse.Selectable.SelectAction = ( UISelectable s ) => { OnFieldSelected( keyboardMouse, m_playerAction ); };
        keyboardMouse.Selectable.CancelAction = ( UISelectable s ) => { OnBack(); };
        keyboardMouse.DefaultColour = keyboardMouse.Button.defaultColor;

        BindingField controller = m_bindingFields[1];
        controller.Selectable.SelectAction = ( UISelectable s ) => { OnFieldSelected( controller, m_playerAction ); };
        controller.Selectable.CancelAction = ( UISelectable s ) => { OnBack(); };
        controller.DefaultColour = controller.Button.defaultColor;
    }

    private void OnFieldSelected( BindingField a_bindingField, PlayerAction a_playerAction )
    {
        StartCoroutine( WaitForBinding( a_bindingField, a_playerAction ) );
    }

    private void OnBack()
    {        
        // Cancel is handed to the ControlsScreen found from this row's parent transform.
        ControlsScreen screen = transform.parent.GetParent<ControlsScreen>();
        screen.OnBack();
    }

    private IEnumerator WaitForBinding( BindingField a_bindingField, PlayerAction a_playerAction )
    {
        // Removes the existing binding of the field's type first, so the new input replaces it
        // rather than adding to it. An empty field has nothing to remove.
        if ( a_bindingField.BindingSource != null )
        {
            a_playerAction.RemoveFirstBindingOfType( a_bindingField.BindingSource.BindingSourceType );
        }
        a_bindingField.BindingSource = a_bindingField.BindingSource;
        // Listening finishes on the input side; the loop below only polls it each frame.
        a_playerAction.ListenForBinding();

        // Turns the field cyan over 0.15 seconds while waiting for input.
        TweenColor.Begin( a_bindingField.Button.tweenTarget, 0.15f, Color.cyan );

        while ( a_playerAction.IsListeningForBinding )
        {
            yield return null;
        }

        // Reassigning the property reloads the label and both fields from the action's updated
        // bindings.
        PlayerAction = a_playerAction;

        // OnBind runs after the fields are refreshed, so a handler sees the new bindings.
        if ( m_onBind != null )
        {
            m_onBind();
        }
    }
}
