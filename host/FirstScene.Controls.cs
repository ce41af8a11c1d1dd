// The first scene's controls screen: the pause screen's controls item leads to it. One grid of the combat actions,
// each a row with its keyboard-and-mouse and its controller binding, with the references the scene would set.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateControls(GameObject a_root, GameObject a_states)
    {
        GameObject prefabs = PrefabHolder(a_root, "ControlsPrefabs");

        // A screen of the pause menu: the game stays stopped while it shows.
        GameObject ui = a_root.transform.Find("UI").gameObject;
        Menu controlsMenu = Child<Menu>(ui, "ControlsMenu");
        Set(controlsMenu, "m_pausesGame", true);

        // The rows go into the grid that holds the screen's group.
        ControlsScreen controlsScreen = Child<ControlsScreen>(controlsMenu.gameObject, "ControlsScreen");
        controlsScreen.gameObject.AddComponent<UISelectableGroup>();
        UIGrid grid = controlsScreen.gameObject.AddComponent<UIGrid>();
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.cellHeight = 40f;
        ControlsBindingsGrid bindingsGrid = controlsScreen.gameObject.AddComponent<ControlsBindingsGrid>();
        Set(bindingsGrid, "m_category", ControlsBindingsGrid.BindingCategory.Combat);
        Set(bindingsGrid, "m_grid", grid);
        Set(bindingsGrid, "m_bindElementPrefab", CreateBindElementPrefab(prefabs));
        Set(controlsScreen, "m_bindingsGrids", new[] { bindingsGrid });

        UISelectable defaults = Child<UISelectable>(controlsMenu.gameObject, "Defaults");
        Set(controlsScreen, "m_defaultsItem", defaults.gameObject.AddComponent<PauseMenuButton>());
        Set(controlsScreen, "m_panel", Child<UIPanel>(controlsMenu.gameObject, "Panel"));
        Set(controlsScreen, "m_invalidDialoguePrefab", CreateDialoguePrefab(prefabs, "InvalidBindingsDialogue", 0));

        // The controller layout panel beside the grid; the screen refreshes it.
        ControllerScreen controllerScreen = Child<ControllerScreen>(ui, "ControllerScreen");
        Set(controllerScreen, "m_panelBindings", new ControllerScreen.PanelBinding[0]);
        Set(controllerScreen, "m_vibrationLabel", Label(controllerScreen.gameObject, "Vibration"));
        Set(controlsScreen, "m_controllerScreen", controllerScreen);

        AddPauseState(a_root, new PauseMenuManager.State
        {
            Name = PauseMenuManager.State.StateName.Controls_Bindings, Type = PauseMenuManager.StateType.Settings, Menu = controlsMenu,
        });
    }

    /// <summary>
    /// A row: the action's name, then its keyboard-and-mouse field and its controller field, linked left and right.
    /// </summary>
    private static ControlBindElement CreateBindElementPrefab(GameObject a_prefabs)
    {
        var row = new GameObject("BindElement");
        row.transform.SetParent(a_prefabs.transform, false);
        ControlBindElement element = row.AddComponent<ControlBindElement>();
        Set(element, "m_actionLabel", Label(row, "Action"));
        Set(element, "m_invalidColour", Color.red);
        var fields = new ControlBindElement.BindingField[2];
        string[] names = { "KeyboardMouse", "Controller" };
        for (int i = 0; i < fields.Length; ++i)
        {
            UISelectable selectable = Child<UISelectable>(row, names[i]);
            UIButton button = selectable.gameObject.AddComponent<UIButton>();
            button.tweenTarget = selectable.gameObject;
            fields[i] = new ControlBindElement.BindingField { Selectable = selectable, Button = button };
            Set(fields[i], "m_label", Label(selectable.gameObject, "Label"));
        }
        fields[0].Selectable.selectOnRight = fields[1].Selectable;
        fields[1].Selectable.selectOnLeft = fields[0].Selectable;
        Set(element, "m_bindingFields", fields);
        return element;
    }

    /// <summary>
    /// Adds a screen to the states of the pause menu manager that CreatePause made.
    /// </summary>
    private static void AddPauseState(GameObject a_root, PauseMenuManager.State a_state)
    {
        PauseMenuManager pauseMenuManager = a_root.GetComponent<MenuManager>().PauseMenuManager;
        FieldInfo field = typeof(PauseMenuManager).GetField("m_states", BindingFlags.Instance | BindingFlags.NonPublic);
        var states = new List<PauseMenuManager.State>((PauseMenuManager.State[])field.GetValue(pauseMenuManager));
        states.Add(a_state);
        field.SetValue(pauseMenuManager, states.ToArray());
    }
}
