// The first scene's pause screen: the menus the pause button opens, with the references the scene would set.
using System.Collections.Generic;
using UnityEngine;

public static partial class FirstScene
{
    private static void CreatePause(GameObject a_root, GameObject a_states)
    {
        GameObject prefabs = PrefabHolder(a_root, "PausePrefabs");

        // The pause menu stops the game while it is on its stack.
        GameObject ui = a_root.transform.Find("UI").gameObject;
        Menu pauseMenu = Child<Menu>(ui, "PauseMenu");
        Set(pauseMenu, "m_pausesGame", true);

        // The pause screen: its items in a column, the first of them hovered when it shows.
        PauseScreen pauseScreen = Child<PauseScreen>(pauseMenu.gameObject, "PauseScreen");
        UISelectableGroup group = pauseScreen.gameObject.AddComponent<UISelectableGroup>();
        // A menu's selection, over the map's, which the pause screen's forfeit reads.
        group.SelectionCategory = SelectionCategory.Menu;
        UIGrid grid = Child<UIGrid>(pauseScreen.gameObject, "Items");
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.cellHeight = 60f;
        var items = new List<UISelectable>();
        foreach (string item in new[] { "m_resume", "m_settings", "m_controls", "m_consoleControls", "m_help", "m_leaderboard", "m_forfeit", "m_switchUser", "m_exit" })
        {
            UISelectable selectable = Child<UISelectable>(grid.gameObject, item.Substring(2));
            selectable.gameObject.AddComponent<UIButton>();
            Label(selectable.gameObject, "Label");
            Set(pauseScreen, item, selectable);
            items.Add(selectable);
        }
        // The console's controls screen has no place on this platform.
        pauseScreen.transform.Find("Items/consoleControls").gameObject.SetActive(false);
        Set(group, "m_selectables", items);
        Set(group, "m_defaultSelectable", items[0]);
        Set(pauseScreen, "m_grid", grid);
        Set(pauseScreen, "m_selectableGroup", group);
        Set(pauseScreen, "m_forfeitErrorDialoguePrefab", CreateDialoguePrefab(prefabs, "ForfeitErrorDialogue", 0));
        Set(pauseScreen, "m_forfeitPromptDialoguePrefab", CreateDialoguePrefab(prefabs, "ForfeitPromptDialogue", 2));
        Set(pauseScreen, "m_switchUserDialoguePrefab", CreateDialoguePrefab(prefabs, "SwitchUserDialogue", 2));
        Set(pauseScreen, "m_quitDialoguePrefab", CreateDialoguePrefab(prefabs, "QuitDialogue", 2));

        // The manager that the pause button reaches, holding the pause screen's state.
        PauseMenuManager pauseMenuManager = Child<PauseMenuManager>(ui, "PauseMenuManager");
        Set(pauseMenuManager, "m_states", new[]
        {
            new PauseMenuManager.State { Name = PauseMenuManager.State.StateName.Pause, Type = PauseMenuManager.StateType.Pause, Menu = pauseMenu },
        });
        Set(a_root.GetComponent<MenuManager>(), "m_pauseMenuManager", pauseMenuManager);

        // A paused level shows the same menu.
        Set(a_states.GetComponent<GameState_Level_Pause>(), "m_pauseMenu", pauseMenu);

        CreateCardTableLoader(a_root);
    }

    /// <summary>
    /// The loader of the card table scene, which GameState_Profile (where the pause screen's switch user leads) waits
    /// on before it starts the game again. The card table is in this first scene, so that is the scene it names.
    /// </summary>
    private static void CreateCardTableLoader(GameObject a_root)
    {
        Scene cardTableScene = ScriptableObject.CreateInstance<Scene>();
        cardTableScene.name = "CardTableScene";
        Set(cardTableScene, "m_sceneReference", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Set(a_root.AddComponent<CardTableLoader>(), "m_cardTableScene", cardTableScene);
    }
}
