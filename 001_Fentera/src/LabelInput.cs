/*
 * Turns a label and a selectable into a minimal text field. Selecting turns editing on, and while
 * editing Update polls the keyboard each frame, appending to m_value and redrawing the label with
 * a caret. Submit and Cancel both just leave editing mode and raise their event; neither restores
 * nor validates the text, so m_value still holds what was typed when OnCancel fires. Setting value
 * from outside ends editing silently.
 */
using System;
using UnityEngine;

/// <summary>
/// A one-line text entry drawn on a UILabel. Selecting its selectable starts editing: typed
/// letters, digits, '-', '_', '.', ':' and spaces are appended, Backspace removes the last
/// character, Return submits and Escape cancels. Moving the hover away submits what was typed.
/// The listeners decide what a submit or a cancel means, e.g. restoring the stored value.
/// </summary>
public class LabelInput : MonoBehaviour
{
    /// <summary>
    /// Shown after the text while editing.
    /// </summary>
    private const string k_caret = "|";

    [SerializeField]
    private UILabel m_label = null;

    [SerializeField]
    private UISelectable m_selectable = null;

    private string m_value = string.Empty;
    private bool m_isEditing;

    public event Action<LabelInput> OnSubmit;
    public event Action<LabelInput> OnCancel;

    /// <summary>
    /// The text. Setting it also ends any edit in progress without raising either event.
    /// </summary>
    public string value
    {
        get { return m_value; }
        set
        {
            m_value = value ?? string.Empty;
            m_isEditing = false;
            UpdateLabel();
        }
    }

    private void Awake()
    {
        if (m_selectable != null)
        {
            // SelectAction is assigned rather than added to, so this replaces any earlier select
            // handler on the selectable.
            m_selectable.SelectAction = OnSelect;
            m_selectable.OnHoverEvent += OnHover;
        }

        UpdateLabel();
    }

    private void OnDestroy()
    {
        if (m_selectable != null)
        {
            m_selectable.OnHoverEvent -= OnHover;
        }
    }

    /// <summary>
    /// Leaves editing without raising OnSubmit or OnCancel, so a field hidden mid-edit keeps the
    /// typed text and no listener is told.
    /// </summary>
    private void OnDisable()
    {
        m_isEditing = false;
        UpdateLabel();
    }

    private void Update()
    {
        if (!m_isEditing)
        {
            return;
        }

        // Return and Escape are checked first and end the frame, so other keys pressed in the same
        // frame are not appended.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            Submit();
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Cancel();
            return;
        }

        bool changed = false;
        // Backspace is applied before this frame's new characters, so pressing Backspace and a
        // letter together replaces the last character; on empty text it does nothing.
        if (Input.GetKeyDown(KeyCode.Backspace) && m_value.Length > 0)
        {
            m_value = m_value.Substring(0, m_value.Length - 1);
            changed = true;
        }

        bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        for (KeyCode key = KeyCode.A; key <= KeyCode.Z; key++)
        {
            if (Input.GetKeyDown(key))
            {
                // KeyCode A to Z are consecutive, so the offset gives the letter. For example,
                // KeyCode.C is 2 past A and yields 'c', or 'C' with Shift held.
                char character = (char)('a' + (key - KeyCode.A));
                m_value += shift ? char.ToUpperInvariant(character) : character;
                changed = true;
            }
        }

        for (int digit = 0; digit <= 9; digit++)
        {
            // Alpha0 to Alpha9 and Keypad0 to Keypad9 are consecutive too, so digit 7 checks
            // Alpha7 and Keypad7. Shift is ignored here, so shifted digit keys still type digits.
            if (Input.GetKeyDown(KeyCode.Alpha0 + digit) || Input.GetKeyDown(KeyCode.Keypad0 + digit))
            {
                m_value += (char)('0' + digit);
                changed = true;
            }
        }

        // Shift turns Minus into '_' and Semicolon into ':'. Keys pressed together in one frame
        // are appended in the fixed order of these checks, not in the order they were pressed.
        changed |= AppendIfDown(KeyCode.Minus, shift ? '_' : '-');
        changed |= AppendIfDown(KeyCode.KeypadMinus, '-');
        changed |= AppendIfDown(KeyCode.Underscore, '_');
        changed |= AppendIfDown(KeyCode.Period, '.');
        changed |= AppendIfDown(KeyCode.KeypadPeriod, '.');
        changed |= AppendIfDown(KeyCode.Colon, ':');
        changed |= AppendIfDown(KeyCode.Semicolon, shift ? ':' : ';');
        changed |= AppendIfDown(KeyCode.Space, ' ');

        if (changed)
        {
            UpdateLabel();
        }
    }

    private bool AppendIfDown(KeyCode a_key, char a_character)
    {
        if (!Input.GetKeyDown(a_key))
        {
            return false;
        }

        m_value += a_character;
        return true;
    }

    private void OnSelect(UISelectable a_selectable)
    {
        // Selecting again while editing submits, so the selectable acts as a toggle between
        // editing and committed.
        if (m_isEditing)
        {
            Submit();
            return;
        }

        m_isEditing = true;
        UpdateLabel();
    }

    private void OnHover(UISelectable a_selectable, bool a_hovered)
    {
        if (!a_hovered && m_isEditing)
        {
            Submit();
        }
    }

    private void Submit()
    {
        m_isEditing = false;
        UpdateLabel();

        if (OnSubmit != null)
        {
            OnSubmit(this);
        }
    }

    private void Cancel()
    {
        m_isEditing = false;
        UpdateLabel();

        if (OnCancel != null)
        {
            OnCancel(this);
        }
    }

    private void UpdateLabel()
    {
        if (m_label != null)
        {
            m_label.text = m_isEditing ? m_value + k_caret : m_value;
        }
    }
}
