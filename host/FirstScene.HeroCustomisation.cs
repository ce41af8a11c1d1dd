// The first scene's hero customisation from the challenge map: the map's customisation section and its tab, the map's
// location the camera looks at, the customisation manager with the hero's models, and the screen and camera prefabs it
// makes, with the references the scene would set. The customisation scene's objects are in this first scene: the
// helper lists no scene to load, and finds the manager here.
using System.Collections.Generic;
using Fentera;
using Fentera.Cameras;
using Fentera.Data;
using Fentera.Particles.Forces;
using UnityEngine;

public static partial class FirstScene
{
    /// <summary>
    /// The campaign's customisation cards the screen deals: the gender cards, two origins, the styles of each gender,
    /// a sigil and two colours.
    /// </summary>
    private static readonly string[] s_customisationCards =
    {
        "Customisation_GenderFemale", "Customisation_GenderMale", "Customisation_TestOriginA", "Customisation_TestOriginB",
        "Customisation_TestStyleFemale0", "Customisation_TestStyleFemale1", "Customisation_TestStyleFemale2",
        "Customisation_TestStyleMale0", "Customisation_TestStyleMale1", "Customisation_TestSigil0",
        "Customisation_TestColour0", "Customisation_TestColour1",
    };

    private static void CreateHeroCustomisation(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        GameObject ui = a_root.transform.Find("UI").gameObject;
        GameObject prefabs = PrefabHolder(a_root, "HeroCustomisationPrefabs");
        CardContainerLayout layoutPrefab = a_root.transform.Find("TablePrefabs/CardContainerLayout").GetComponent<CardContainerLayout>();

        // The hero's look comes from the campaign's gender sets.
        PlayerCustomisation playerCustomisation = a_root.GetComponentInChildren<Player>(true).Customisation;
        Set(playerCustomisation, "m_femaleGenderSet", "player:PlayerGender_TestFemale");
        Set(playerCustomisation, "m_maleGenderSet", "player:PlayerGender_TestMale");

        CustomisationHelper helper = table.GetComponentInChildren<CustomisationHelper>(true);
        Set(helper, "m_CustomisationScenes", new Scene[0]);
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

        CreateCustomisationManager(table, prefabs, layoutPrefab);
        CreateCustomisationSection(a_root, table, prefabs);
    }

    /// <summary>
    /// The customisation scene's manager: the model display with a model for each gender in the default armour, the
    /// screen prefab, the camera prefab and the place the screen is put.
    /// </summary>
    private static void CreateCustomisationManager(GameObject a_table, GameObject a_prefabs, CardContainerLayout a_layoutPrefab)
    {
        var scene = new GameObject("CustomisationScene");
        scene.transform.SetParent(a_table.transform, false);
        CustomisationManager manager = Child<CustomisationManager>(scene, "CustomisationManager");

        // The default armour, the campaign's model for each cut, on the body.
        Armour defaultArmour = Child<Armour>(a_prefabs, "Armour_TestDefault");
        Set(defaultArmour, "m_femaleModel", "player:PlayerArmour_Test");
        Set(defaultArmour, "m_maleModel", "player:PlayerArmour_Test");
        Set(defaultArmour, "m_modelAttach", "body");

        CustomisedModelDisplay display = Child<CustomisedModelDisplay>(manager.gameObject, "ModelDisplay");
        Set(display, "m_femaleModel", CustomisationModel(display.gameObject, "FemaleModel"));
        Set(display, "m_maleModel", CustomisationModel(display.gameObject, "MaleModel"));
        Set(display, "m_defaultArmour", defaultArmour);
        Set(display, "m_characterLights", new LightIntensityTween[0]);

        Set(manager, "m_customModelDisplay", display);
        Set(manager, "m_customisationPrefab", CustomisationScreen(a_prefabs, a_layoutPrefab));
        Set(manager, "m_customisationCameraPrefab", CustomisationCamera(a_prefabs));
        Set(manager, "m_cardContainer", Child<Transform>(manager.gameObject, "CardContainer"));
        Set(manager, "m_CompanionLocations", new CustomisationManager.CompanionSpawnLocation[0]);
        Set(manager, "m_companionAnimators", new CustomisationManager.CompanionAnimator[0]);
    }

    /// <summary>
    /// A model of the hero: the body, with its animator, the skin its style pieces are grouped in and the node its
    /// armour goes on; hidden until the display shows it.
    /// </summary>
    private static CustomisationModel CustomisationModel(GameObject a_parent, string a_name)
    {
        CustomisationModel model = Child<CustomisationModel>(a_parent, a_name);
        Model body = Child<Model>(model.gameObject, "Body");
        body.gameObject.AddComponent<Animator>();
        body.gameObject.AddComponent<AnimatorEvents>();
        PlayerSkin skin = body.gameObject.AddComponent<PlayerSkin>();
        Set(skin, "m_helm", new PlayerSkin.SkinGroup { Renderers = new Renderer[0] });
        Child<Transform>(body.gameObject, "body");
        Child<Transform>(body.gameObject, "head");
        body.gameObject.SetActive(false);
        Set(model, "m_model", body);
        return model;
    }

    /// <summary>
    /// The customisation screen prefab: its states, a slot for each option in a column, the carousel a slot's cards are
    /// chosen from, and the containers the cards are made in and dealt away to.
    /// </summary>
    private static UICustomisation CustomisationScreen(GameObject a_prefabs, CardContainerLayout a_layoutPrefab)
    {
        UICustomisation screen = Child<UICustomisation>(a_prefabs, "UICustomisation");
        UICustomisationStateMachine stateMachine = screen.gameObject.AddComponent<UICustomisationStateMachine>();
        GameObject states = Child<Transform>(screen.gameObject, "States").gameObject;
        states.AddComponent<UICustomisationState_In>();
        Set(states.AddComponent<UICustomisationState_Summary>(), "m_playButtonText", new StringLink());
        UICustomisationState_ChooseCarousel choose = states.AddComponent<UICustomisationState_ChooseCarousel>();
        states.AddComponent<UICustomisationState_Out>();
        Set(screen, "m_stateMachine", stateMachine);

        // The options the screen deals: the campaign's customisation cards, resolved once the content has loaded.
        CardSet cardSet = Child<CardSet>(screen.gameObject, "CardSet_Customisation");
        Set(cardSet, "m_assetGuid", "cardset-customisation");
        var links = new List<CardLink>();
        foreach (string id in s_customisationCards)
        {
            links.Add(new CardLink { m_id = id });
        }
        Set(cardSet, "m_cards", links);
        Set(screen, "m_customisationCardSet", cardSet);

        // The slots, one under the other.
        UISelectableGroup group = Child<UISelectableGroup>(screen.gameObject, "Slots");
        UIGrid grid = group.gameObject.AddComponent<UIGrid>();
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.cellHeight = 60f;
        var selectables = new List<UISelectable>();
        foreach (CustomisationCard.CustomisationType type in new[]
        {
            CustomisationCard.CustomisationType.Gender, CustomisationCard.CustomisationType.Origin,
            CustomisationCard.CustomisationType.Style, CustomisationCard.CustomisationType.Sigil,
            CustomisationCard.CustomisationType.Colour,
        })
        {
            UICustomisationSlot slot = Child<UICustomisationSlot>(grid.gameObject, type + "Slot");
            UISelectable selectable = Child<UISelectable>(slot.gameObject, "Selectable");
            selectable.gameObject.AddComponent<BoxCollider>();
            Child<TweenPosition>(slot.gameObject, "HoverTween");
            Set(slot, "m_cardType", type);
            Set(slot, "m_container", TableContainer(slot.gameObject, "Container", a_layoutPrefab));
            Set(slot, "m_selectable", selectable);
            Set(slot, "m_promptText", new StringLink());
            Set(screen, "m_" + type.ToString().ToLowerInvariant() + "Slot", slot);
            selectables.Add(selectable);
        }
        Set(group, "m_selectables", selectables);
        Set(group, "m_fallthroughSelectable", Child<UISelectable>(group.gameObject, "Fallthrough"));
        Set(screen, "m_selectableGroup", group);
        Set(screen, "m_slotGrid", grid);

        // The carousel: the chosen slot's cards turn round it, the front one on top.
        CarouselLayout carouselLayout = Child<CarouselLayout>(a_prefabs, "CustomisationCarouselLayout");
        Set(carouselLayout, "m_radius", 5f);
        CarouselBrowser carousel = Child<CarouselBrowser>(screen.gameObject, "Carousel");
        CardContainer carouselContainer = Child<CardContainer>(carousel.gameObject, "Container");
        Set(carouselContainer, "m_layoutPrefab", carouselLayout);
        Set(carouselContainer, "m_cardsSelectable", true);
        Set(carouselContainer, "m_selectableGroup", carouselContainer.gameObject.AddComponent<UISelectableGroup>());
        Set(carousel, "m_container", carouselContainer);
        Set(carousel, "m_subContainer", TableContainer(carousel.gameObject, "SubContainer", a_layoutPrefab));
        Set(carousel, "m_subDiscardContainer", TableContainer(carousel.gameObject, "SubDiscardContainer", a_layoutPrefab));
        Set(screen, "m_carouselBrowser", carousel);
        Set(choose, "m_carouselBrowser", carousel);

        // The cards are made in the start container, and dealt into a ring as the screen closes.
        Set(screen, "m_cardStartContainer", TableContainer(screen.gameObject, "CardStartContainer", a_layoutPrefab));
        CardContainer endContainer = TableContainer(screen.gameObject, "CardEndContainer", a_layoutPrefab);
        DealSequenceCardContainerController endController = endContainer.gameObject.AddComponent<DealSequenceCardContainerController>();
        Set(endController, "m_container", endContainer);
        Set(endController, "m_cardParticleWorld", Child<Fentera.Particles.CardParticleWorld>(screen.gameObject, "CardParticleWorld"));
        Set(endController, "m_orbitForce", endContainer.gameObject.AddComponent<CardParticleOrbitForce>());
        Set(screen, "m_cardEndContainer", endController);
        return screen;
    }

    /// <summary>
    /// The camera prefab that draws the hero while the screen is up.
    /// </summary>
    private static PlayerCamera CustomisationCamera(GameObject a_prefabs)
    {
        Camera camera = Child<Camera>(a_prefabs, "CustomisationCamera");
        PlayerCamera playerCamera = camera.gameObject.AddComponent<PlayerCamera>();
        Set(playerCamera, "m_effectSet", camera.gameObject.AddComponent<EffectSet>());
        Set(playerCamera, "m_defaultCameraPrefab", Child<CameraDefinition>(a_prefabs, "CustomisationCameraDefinition"));
        Set(playerCamera, "m_listener", camera.gameObject.AddComponent<AudioListener>());
        return playerCamera;
    }

    /// <summary>
    /// The challenge map's customisation section, below the game's, with its tab; and the map's location of the second
    /// challenge, where customisation is entered from.
    /// </summary>
    private static void CreateCustomisationSection(GameObject a_root, GameObject a_table, GameObject a_prefabs)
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

        // The second challenge's pin on the map, shown once its tier is open: the same card and challenge prefabs as the
        // campaign's.
        ChallengeMap challengeMap = a_table.GetComponentInChildren<ChallengeMap>(true);
        ChallengeMapLocations locations = challengeMap.gameObject.AddComponent<ChallengeMapLocations>();
        Set(locations, "m_locationsSelectableGroup", Child<UISelectableGroup>(challengeMap.gameObject, "Locations"));
        ChallengeMapLocation location = Child<ChallengeMapLocation>(challengeMap.gameObject, "Location_Second");
        Challenge challengePrefab = Child<Challenge>(a_prefabs, "ChallengePrefab_Second");
        Set(challengePrefab, "m_data", new ChallengeData { Id = "Challenge_Second", Story = true });
        ChallengeCard cardPrefab = Child<ChallengeCard>(a_prefabs, "Challenge_Second");
        Set(cardPrefab, "m_cardData", new CardData { Id = "Challenge_Second" });
        Set(cardPrefab, "m_challengePrefab", challengePrefab);
        AnimatedProp pin = Child<AnimatedProp>(location.gameObject, "Pin");
        Model pinModel = pin.gameObject.AddComponent<Model>();
        pin.gameObject.AddComponent<Animator>();
        pin.gameObject.AddComponent<AnimatorEvents>();
        ChallengeMapLocationModelSwitcher switcher = pinModel.gameObject.AddComponent<ChallengeMapLocationModelSwitcher>();
        Set(switcher, "m_renderer", pin.gameObject.AddComponent<MeshRenderer>());
        Set(switcher, "m_bindings", new ChallengeMapLocationModelSwitcher.Binding[0]);
        Set(location, "m_challengeCardPrefab", cardPrefab);
        Set(location, "m_selectable", Child<UISelectable>(location.gameObject, "Selectable"));
        Set(location, "m_animatedProp", pin);
        Set(location, "m_light", Child<Light>(location.gameObject, "Light"));
        Set(location, "m_lightColours", new ChallengeMapLocation.LightBinding[0]);
    }
}
