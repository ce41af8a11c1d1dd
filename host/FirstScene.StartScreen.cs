// The first scene's start screen: the state's idle and out menus; and the start scene, made afresh at each load: the
// ready menu with its buttons and news feed, the add-on store the Store button opens, the controller with its sequence
// prop, logo, camera and hero display, with the references the scene would set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Fentera.EnvironmentalStates;
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public static partial class FirstScene
{
    private const string k_startSceneName = "start_scene";

    /// <summary>
    /// The start screen's lasting menus and the state's references; the start scene itself is loaded once the content has.
    /// </summary>
    private static void CreateStartScreen(GameObject a_root, GameObject a_states)
    {
        GameObject ui = a_root.transform.Find("UI").gameObject;

        // The menus: idle while the sequence loads, out as the screen is left; the ready menu is the start scene's.
        Menu idleMenu = Child<Menu>(ui, "StartScreenIdleMenu");
        Menu outMenu = Child<Menu>(ui, "StartScreenOutMenu");

        GameState_StartScreen state = a_states.GetComponent<GameState_StartScreen>();
        Set(state, "m_idleMenu", idleMenu);
        Set(state, "m_outMenu", outMenu);
        Set(state, "m_blackBarTransitions", new Transition[0]);

        // GameState_Profile unloads the start scene; a restart comes back to the start screen, so a reset loads it again.
        Game.OnStaticReset -= LoadStartScene;
        Game.OnStaticReset += LoadStartScene;
    }

    /// <summary>
    /// The start scene, unless it is loaded: the start screen's UI, the controller with its sequence prop, logo, camera,
    /// environment, music and the hero a played profile shows; the state's references into it are set again.
    /// </summary>
    private static void LoadStartScene()
    {
        if (SceneManager.GetSceneByName(k_startSceneName).isLoaded)
        {
            return;
        }
        UnityEngine.SceneManagement.Scene firstScene = SceneManager.GetActiveScene();
        SceneManager.SetActiveScene(SceneManager.CreateScene(k_startSceneName));
        var startScreen = new GameObject("StartScreen");
        startScreen.SetActive(false);
        SceneManager.SetActiveScene(firstScene);

        // The start screen's UI: the ready menu with the buttons and news feed, the helper and the store.
        GameObject ui = Child<Transform>(startScreen, "UI").gameObject;
        GameObject prefabs = PrefabHolder(startScreen, "StartScreenPrefabs");
        Menu readyMenu = Child<Menu>(ui, "StartScreenMenu");
        StartScreenUI startScreenUI = Child<StartScreenUI>(readyMenu.gameObject, "StartScreenUI");
        UISelectableGroup group = startScreenUI.gameObject.AddComponent<UISelectableGroup>();
        UIGrid buttonGrid = Child<UIGrid>(startScreenUI.gameObject, "Buttons");
        buttonGrid.arrangement = UIGrid.Arrangement.Vertical;
        buttonGrid.cellHeight = 60f;
        var buttons = new List<UISelectable>();
        foreach (string button in new[] { "Continue", "NewGame", "LoadGame", "Settings", "Endless", "Store" })
        {
            buttons.Add(Child<UISelectable>(buttonGrid.gameObject, button));
            Label(buttons[buttons.Count - 1].gameObject, "Label");
        }
        Set(group, "m_selectables", buttons);
        Set(startScreenUI, "m_readyMenu", readyMenu);
        Set(startScreenUI, "m_selectableGroup", group);
        Set(startScreenUI, "m_newGameModPopup", CreateDialoguePrefab(prefabs, "NewGameModDialogue", 2));
        Set(startScreenUI, "m_continueButton", buttons[0]);
        Set(startScreenUI, "m_newGameButton", buttons[1]);
        Set(startScreenUI, "m_loadGameButton", buttons[2]);
        Set(startScreenUI, "m_settingsButton", buttons[3]);
        Set(startScreenUI, "m_endlessModeButton", buttons[4]);
        Set(startScreenUI, "m_storeButton", buttons[5]);
        var newContent = new GameObject("NewContent");
        newContent.transform.SetParent(buttons[5].transform, false);
        Set(startScreenUI, "m_newDLCContent", newContent);
        Set(startScreenUI, "m_worldAnchor", Child<WorldToScreenAnchor>(startScreenUI.gameObject, "LogoAnchor"));
        Set(startScreenUI, "m_buttonGrid", buttonGrid);
        // The scene's choice: the Store button, not the content feed.
        Set(startScreenUI, "m_useGoblinUI", true);

        NewsFeedWidget newsFeed = Child<NewsFeedWidget>(startScreenUI.gameObject, "NewsFeed");
        Set(newsFeed, "m_entryDisplayTimeSeconds", 3f);
        Set(newsFeed, "m_titleLabel", Label(newsFeed.gameObject, "Title"));
        Set(newsFeed, "m_contentsLabel", Label(newsFeed.gameObject, "Contents"));
        UISelectable link = Child<UISelectable>(newsFeed.gameObject, "Link");
        Set(newsFeed, "m_linkButtonUISelectable", link);
        Set(newsFeed, "m_linkButtonLabel0", Label(link.gameObject, "Label0"));
        Set(newsFeed, "m_linkButtonLabel1", Label(link.gameObject, "Label1"));
        Set(startScreenUI, "m_newsFeedWidget", newsFeed);

        StartScreenHelper helper = Child<StartScreenHelper>(ui, "StartScreenHelper");
        Set(helper, "m_startScreenUI", startScreenUI);
        Set(helper, "m_addonContentUI", CreateAddonContent(ui, prefabs));

        GameState_StartScreen state = Game.Instance.GetComponentInChildren<GameState_StartScreen>(true);
        Set(state, "m_readyMenu", readyMenu);
        Set(state, "m_selectableGroup", group);

        // The sequence's prop plays the states of the controller in the bundle "animators", one a StartSequence member.
        AnimatedProp sequence = Child<AnimatedProp>(startScreen, "Sequence");
        sequence.gameObject.AddComponent<Model>();
        sequence.gameObject.AddComponent<Animator>().runtimeAnimatorController = SceneAnimatorController("StartScreenSequenceController");
        sequence.gameObject.AddComponent<AnimatorEvents>();
        Set(state, "m_startSequence", sequence);

        // The hero a played profile shows, from the customisation's gender sets.
        CustomisedModelDisplay modelDisplay = Child<CustomisedModelDisplay>(startScreen, "ModelDisplay");
        Set(modelDisplay, "m_femaleModel", HeroModel(modelDisplay.gameObject, "FemaleModel"));
        Set(modelDisplay, "m_maleModel", HeroModel(modelDisplay.gameObject, "MaleModel"));
        Armour armour = Child<Armour>(PrefabHolder(startScreen, "Prefabs"), "DefaultArmour");
        Set(armour, "m_femaleModel", "player:PlayerArmour_Test");
        Set(armour, "m_maleModel", "player:PlayerArmour_Test");
        Set(armour, "m_modelAttach", "body");
        Set(modelDisplay, "m_defaultArmour", armour);

        Camera camera = Child<Camera>(startScreen, "StartScreenCamera");
        camera.enabled = false;
        CameraAnchor cameraAnchor = Child<CameraAnchor>(startScreen, "CameraAnchor");
        Set(cameraAnchor, "m_camera", camera);
        EnvironmentStateManager environment = Child<EnvironmentStateManager>(startScreen, "Environment");
        Set(environment, "m_environmentStates", new[] { ScriptableObject.CreateInstance<EnvironmentState>() });

        StartScreenController controller = startScreen.AddComponent<StartScreenController>();
        Set(controller, "m_customisedModelDisplay", modelDisplay);
        Set(controller, "m_startScreenCamera", camera);
        Set(controller, "m_sequence", sequence);
        Set(controller, "m_cameraAnchor", cameraAnchor);
        Set(controller, "m_environmentStateManager", environment);
        Transform logo = Child<Transform>(startScreen, "Logo");
        Set(controller, "m_logoTargetPosition", Child<Transform>(startScreen, "LogoTarget"));
        Set(controller, "m_logoStartPosition", Child<Transform>(startScreen, "LogoStart"));
        Set(controller, "m_logoTransform", logo);
        Set(controller, "m_logoLights", new[] { Child<Light>(logo.gameObject, "LogoLight") });
        Set(controller, "m_defaultLogo", Logo(logo.gameObject, "DefaultLogo"));
        Set(controller, "m_chineseLogo", Logo(logo.gameObject, "ChineseLogo"));
        Set(controller, "m_femaleGenderSet", "player:PlayerGender_TestFemale");
        Set(controller, "m_maleGenderSet", "player:PlayerGender_TestMale");
        var audio = new GameObject("Audio");
        audio.transform.SetParent(startScreen.transform, false);
        audio.SetActive(false);
        Set(controller, "m_audioContainer", audio);
        SceneMusic sceneMusic = audio.AddComponent<SceneMusic>();
        sceneMusic.SoundSet = Music(audio, "StartScreenMusic");
        Set(controller, "m_sceneMusic", sceneMusic);

        startScreen.SetActive(true);
    }

    /// <summary>
    /// The add-on store: a list of the add-on sets on the left, the chosen one's text and its claim button on the right.
    /// </summary>
    private static AddonContentUI CreateAddonContent(GameObject a_ui, GameObject a_prefabs)
    {
        UISelectable itemObject = Child<UISelectable>(a_prefabs, "AddonContentItem");
        itemObject.gameObject.AddComponent<UIWidget>();
        AddonContentUIItem itemPrefab = itemObject.gameObject.AddComponent<AddonContentUIItem>();
        Set(itemPrefab, "m_offsetPivot", Child<Transform>(itemObject.gameObject, "Pivot"));
        Set(itemPrefab, "m_texture", Child<UITexture>(itemObject.gameObject, "Texture"));
        Set(itemPrefab, "m_titleLabel", Label(itemObject.gameObject, "Title"));
        Set(itemPrefab, "m_subheadingLabel", Label(itemObject.gameObject, "Subheading"));
        Set(itemPrefab, "m_bannerSprite", Child<UISprite>(itemObject.gameObject, "Banner"));
        Set(itemPrefab, "m_smokeSprite", Child<UISprite>(itemObject.gameObject, "Smoke"));
        Set(itemPrefab, "m_selectable", itemObject);
        Set(itemPrefab, "m_claimedBanner", Child<Transform>(itemObject.gameObject, "ClaimedBanner").gameObject);
        Set(itemPrefab, "m_freeBanner", Child<Transform>(itemObject.gameObject, "FreeBanner").gameObject);

        Menu menu = Child<Menu>(a_ui, "AddonContentMenu");
        AddonContentUI addonContent = menu.gameObject.AddComponent<AddonContentUI>();
        Set(addonContent, "m_extraContentFeedItems", new ContentFeedData[0]);
        Set(addonContent, "m_menu", menu);
        Set(addonContent, "m_selectableGroup", menu.gameObject.AddComponent<UISelectableGroup>());
        Set(addonContent, "m_addonContentUIItemPrefab", itemPrefab);
        UIGrid grid = Child<UIGrid>(menu.gameObject, "Items");
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.cellHeight = 100f;
        Set(addonContent, "m_grid", grid);
        Set(addonContent, "m_contentHeader", Label(menu.gameObject, "Header"));
        Set(addonContent, "m_contentDescription", Label(menu.gameObject, "Description"));
        Set(addonContent, "m_contentContentsDescription", Label(menu.gameObject, "ContentsDescription"));
        Set(addonContent, "m_claimButtonSelectable", Child<UISelectable>(menu.gameObject, "Claim"));
        Set(addonContent, "m_backButtonSelectable", Child<UISelectable>(menu.gameObject, "Back"));
        Set(addonContent, "m_rightPanelClaim", Child<Transform>(menu.gameObject, "Claimed").gameObject);
        Set(addonContent, "m_contentsSection", Child<Transition>(menu.gameObject, "Contents"));
        Set(addonContent, "m_leftPanel", Child<UIPanel>(menu.gameObject, "LeftPanel"));
        return addonContent;
    }

    /// <summary>
    /// A hero model of the display's, hidden until shown: its body, animated, with the skin the customisation dresses.
    /// </summary>
    private static CustomisationModel HeroModel(GameObject a_parent, string a_name)
    {
        CustomisationModel model = Child<CustomisationModel>(a_parent, a_name);
        var body = new GameObject("Body");
        body.SetActive(false);
        body.transform.SetParent(model.transform, false);
        Set(model, "m_model", body.AddComponent<Model>());
        body.AddComponent<Animator>();
        body.AddComponent<AnimatorEvents>();
        Set(body.AddComponent<PlayerSkin>(), "m_helm", new PlayerSkin.SkinGroup { Renderers = new Renderer[0] });
        Child<Transform>(body, "body");
        Child<Transform>(body, "head");
        return model;
    }

    /// <summary>
    /// A logo of the controller's: its container, with the two shader tweens and the colour tween on its renderer.
    /// </summary>
    private static object Logo(GameObject a_parent, string a_name)
    {
        Transform container = Child<Transform>(a_parent, a_name);
        MeshRenderer renderer = container.gameObject.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material((Shader)null);
        MaterialColourTween colourTween = container.gameObject.AddComponent<MaterialColourTween>();
        Set(colourTween, "m_renderer", renderer);
        Type type = typeof(StartScreenController).GetNestedType("Logo", BindingFlags.NonPublic);
        object logo = Activator.CreateInstance(type);
        Set(logo, "LogoContainer", container.gameObject);
        Set(logo, "m_logoTween", ShaderTween(container.gameObject));
        Set(logo, "m_logoTween2", ShaderTween(container.gameObject));
        Set(logo, "m_logoTween3", colourTween);
        return logo;
    }

    private static ShaderPropertyTween ShaderTween(GameObject a_object)
    {
        ShaderPropertyTween tween = a_object.AddComponent<ShaderPropertyTween>();
        Set(tween, "m_shaderProperty", "_Fade");
        return tween;
    }

    /// <summary>
    /// What a loading scene does once the content has loaded and the start screen is entered: it preloads both gender
    /// sets, shows itself, and is told the profile is ready.
    /// </summary>
    private static void ShowStartScreen(GameState a_gameState)
    {
        if (a_gameState is GameState_StartScreen)
        {
            StartScreenController.Instance.StartCoroutine(ShowStartScreen());
        }
    }

    private static IEnumerator ShowStartScreen()
    {
        StartScreenController controller = StartScreenController.Instance;
        yield return controller.StartCoroutine(controller.Preload());
        controller.Display();
        controller.OnProfileReady();
    }
}
