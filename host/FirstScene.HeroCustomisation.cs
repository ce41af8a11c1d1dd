// The first scene's hero customisation from the challenge map: the map's customisation section and its tab, the map's
// location the camera flies to, and the customisation scene the helper loads, with the references the scene would set.
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateHeroCustomisation(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        GameObject ui = a_root.transform.Find("UI").gameObject;

        // The hero's look comes from the campaign's gender sets.
        PlayerCustomisation playerCustomisation = a_root.GetComponentInChildren<Player>(true).Customisation;
        Set(playerCustomisation, "m_femaleGenderSet", "player:PlayerGender_TestFemale");
        Set(playerCustomisation, "m_maleGenderSet", "player:PlayerGender_TestMale");

        CustomisationHelper helper = table.GetComponentInChildren<CustomisationHelper>(true);
        // The customisation scene, in the campaign's bundle: the manager, the hero's models and the screen and camera
        // prefabs it makes.
        Scene customisationScene = ScriptableObject.CreateInstance<Scene>();
        customisationScene.name = "CustomisationScene_Test";
        Set(customisationScene, "m_sceneReference", "customisation:Customisation_Test.unity");
        Set(helper, "m_CustomisationScenes", new[] { customisationScene });
        Set(helper, "m_CustomisationMenu", Child<Menu>(ui, "CustomisationMenu"));
        Set(a_states.GetComponent<GameState_Customisation>(), "m_CustomisationHelper", helper);

        // The player camera drawing the hero: the wormhole follows it once made.
        UI3D ui3d = table.GetComponentInChildren<UI3D>(true);
        if (ui3d.Wormhole == null)
        {
            Set(ui3d, "m_meshWormhole", Child<MeshWormhole>(ui3d.gameObject, "MeshWormhole"));
        }

        // The flight from the map to the location customisation is entered from: a path of two nodes, the last one put
        // on the location as the flight starts.
        CardCamera cardCamera = table.GetComponentInChildren<CardCamera>(true);
        EnterCombatCamera flightCamera = Child<EnterCombatCamera>(cardCamera.gameObject, "EnterCustomisationMapCamera");
        Set(flightCamera, "m_camera", Child<Camera>(flightCamera.gameObject, "Camera"));
        EnterCombatCameraInterpolator interpolator = Child<EnterCombatCameraInterpolator>(cardCamera.gameObject, "EnterCustomisationMapInterpolator");
        HermiteSpline spline = Child<HermiteSpline>(interpolator.gameObject, "Spline");
        Set(spline, "m_nodes", new[] { Child<Transform>(spline.gameObject, "Start"), Child<Transform>(spline.gameObject, "End") });
        Set(interpolator, "m_splines", new[] { spline });
        Set(interpolator, "m_moveDuration", 1f);
        Set(interpolator, "m_lookDuration", 1f);
        Set(flightCamera, "m_interpolator", interpolator);
        Set(cardCamera, "m_enterCustomisationMapCamera", flightCamera);

        CreateCustomisationSection(a_root, table);
    }

    /// <summary>
    /// The challenge map's customisation section, below the game's, with its tab; and the map's location of the second
    /// challenge, where customisation is entered from.
    /// </summary>
    private static void CreateCustomisationSection(GameObject a_root, GameObject a_table)
    {
        UIChallengeMapMenu menu = a_root.GetComponentInChildren<UIChallengeMapMenu>(true);
        Transform sectionLocation = menu.transform.Find("SectionLocation");
        UIChallengeMapSection_Customisation section = Child<UIChallengeMapSection_Customisation>(sectionLocation.gameObject, "CustomisationSection");
        Set(section, "m_challengeSet", ChallengeManager.ChallengeSetNames.ChallengeSet_Customisation);
        Set(section, "m_title", new StringLink());
        Set(section, "m_subHeading", new StringLink());

        // The tab waits, hidden, beside the section until the section shows it.
        UISelectable tabObject = Child<UISelectable>(section.gameObject, "CustomisationTab");
        tabObject.gameObject.SetActive(false);
        PanelAlphaTween tabTween = tabObject.gameObject.AddComponent<PanelAlphaTween>();
        Set(tabTween, "m_panel", tabObject.gameObject.AddComponent<UIPanel>());
        UICustomisationNavTab tab = tabObject.gameObject.AddComponent<UICustomisationNavTab>();
        Set(tab, "m_icon", Child<UISprite>(tabObject.gameObject, "Icon"));
        Set(tab, "m_background", Child<UISprite>(tabObject.gameObject, "Background"));
        Set(tab, "m_selectable", tabObject);
        Set(tab, "m_unlockedSpriteName", "customisation");
        Set(tab, "m_tabLabel", new StringLink());
        Set(section, "m_customisationNavTab", tab);

        // The second challenge's pin on the map, hidden until the map finds its tier open; its card is the campaign's,
        // set once the content has loaded.
        ChallengeMap challengeMap = a_table.GetComponentInChildren<ChallengeMap>(true);
        ChallengeMapLocations locations = challengeMap.gameObject.AddComponent<ChallengeMapLocations>();
        Set(locations, "m_locationsSelectableGroup", Child<UISelectableGroup>(challengeMap.gameObject, "Locations"));
        ChallengeMapLocation location = Child<ChallengeMapLocation>(challengeMap.gameObject, "Location_Second");
        AnimatedProp pin = Child<AnimatedProp>(location.gameObject, "Pin");
        Model pinModel = pin.gameObject.AddComponent<Model>();
        pin.gameObject.AddComponent<Animator>();
        pin.gameObject.AddComponent<AnimatorEvents>();
        ChallengeMapLocationModelSwitcher switcher = pinModel.gameObject.AddComponent<ChallengeMapLocationModelSwitcher>();
        Set(switcher, "m_renderer", pin.gameObject.AddComponent<MeshRenderer>());
        Set(switcher, "m_bindings", new ChallengeMapLocationModelSwitcher.Binding[0]);
        Set(location, "m_selectable", Child<UISelectable>(location.gameObject, "Selectable"));
        Set(location, "m_animatedProp", pin);
        Set(location, "m_light", Child<Light>(location.gameObject, "Light"));
        Set(location, "m_lightColours", new ChallengeMapLocation.LightBinding[0]);
        pin.gameObject.SetActive(false);
    }
}
