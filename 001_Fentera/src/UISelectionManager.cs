using System.Collections.Generic;

/// <summary>
/// Keeps one UISelection for each SelectionCategory and feeds them the menu input: directions,
/// select and cancel, and scrolling go to the selection on top that has a group in focus.
/// </summary>
public static class UISelectionManager
{
    /// <summary>
    /// Which selection takes input when several have focus: dialogues over menus over the
    /// inventory and the navigation bar, with the main selection last.
    /// </summary>
    private static readonly SelectionCategory[] s_inputOrder =
    {
        SelectionCategory.Dialogue,
        SelectionCategory.Menu,
        SelectionCategory.Inventory,
        SelectionCategory.Navigation,
        SelectionCategory.Main,
    };

    private static readonly Dictionary<SelectionCategory, UISelection> s_selections = new Dictionary<SelectionCategory, UISelection>();
    private static bool s_inputHooked;

    internal static IEnumerable<UISelection> Selections
    {
        get { return s_selections.Values; }
    }

    public static UISelection GetSelection(SelectionCategory a_category)
    {
        UISelection selection;
        if (!s_selections.TryGetValue(a_category, out selection))
        {
            selection = new UISelection();
            s_selections.Add(a_category, selection);
        }

        HookInput();
        return selection;
    }

    private static void HookInput()
    {
        if (s_inputHooked)
        {
            return;
        }

        s_inputHooked = true;
        UIInputManager.OnNavigate += OnNavigate;
        UIInputManager.OnInputButton += OnInputButton;
        UIInputManager.OnScroll += OnScroll;
    }

    private static UISelection ActiveSelection
    {
        get
        {
            for (int i = 0; i < s_inputOrder.Length; i++)
            {
                UISelection selection;
                if (s_selections.TryGetValue(s_inputOrder[i], out selection) && selection.IsValid)
                {
                    return selection;
                }
            }

            return null;
        }
    }

    private static void OnNavigate(InputButton a_inputButton)
    {
        UISelection selection = ActiveSelection;
        if (selection != null)
        {
            selection.OnNavigateInput(a_inputButton);
        }
    }

    private static void OnInputButton(InputButton a_inputButton)
    {
        if (a_inputButton != InputButton.Select && a_inputButton != InputButton.Cancel)
        {
            return;
        }

        UISelection selection = ActiveSelection;
        if (selection != null)
        {
            selection.OnButtonInput(a_inputButton);
        }
    }

    private static void OnScroll(float a_delta)
    {
        UISelection selection = ActiveSelection;
        if (selection != null)
        {
            selection.OnScrollInput(a_delta);
        }
    }
}
