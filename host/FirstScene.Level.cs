// The first scene's part of a fight: the menus and objects the level-in, play and level-out states reach, the card
// table's wormhole (its lights are made by FirstScene.Boss), the player's camera prefab and the link to the player
// controller's bundle.
using Fentera.Cameras;
using Fentera.PostProcess;
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateLevel(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        GameObject ui = a_root.transform.Find("UI").gameObject;
        GameObject prefabs = PrefabHolder(a_root, "LevelPrefabs");
        CardContainerLayout layoutPrefab = a_root.transform.Find("TablePrefabs/CardContainerLayout").GetComponent<CardContainerLayout>();

        // The level-in state: its menu, the play menu it pushes at the end, the skip object, the wormhole's intro camera
        // and the card flights into the wormhole.
        GameState_Level_In levelIn = a_states.GetComponent<GameState_Level_In>();
        Menu levelInMenu = Child<Menu>(ui, "LevelInMenu");
        Menu playMenu = Child<Menu>(ui, "LevelPlayMenu");
        Set(levelIn, "m_levelInMenu", levelInMenu);
        Set(levelIn, "m_playMenu", playMenu);
        Set(levelIn, "m_skipObject", Child<UISelectable>(levelInMenu.gameObject, "Skip").transform);
        var introCameras = new GameState_Level_In.IntroCamData();
        introCameras.wormholeNormal = IntroCamera(prefabs, "WormholeIntroCamera", 2f);
        Set(levelIn, "m_introCameras", introCameras);
        Set(levelIn, "m_levelWormholeIntroCamera", introCameras.wormholeNormal);
        foreach (string path in new[] { "m_encounterFlightPath", "m_equipmentFlightPath", "m_leftShowcaseFlightPath", "m_rightShowcaseFlightPath", "m_leftFlightPath", "m_rightFlightPath" })
        {
            Set(levelIn, path, ScriptableObject.CreateInstance<FlightPath>());
        }
        Menu showcaseMenu = Child<Menu>(ui, "ShowcaseMenu");
        Set(levelIn, "m_showcaseMenu", showcaseMenu);
        UIShowcase showcase = showcaseMenu.gameObject.AddComponent<UIShowcase>();
        Set(showcase, "m_selectableGroup", showcaseMenu.gameObject.AddComponent<UISelectableGroup>());
        Set(showcase, "m_hintText", Label(showcaseMenu.gameObject, "Hint"));
        Set(showcase, "m_continue", Child<InputHintButton>(showcaseMenu.gameObject, "Continue"));
        Set(levelIn, "m_uiShowcase", showcase);
        Set(levelIn, "m_worldDarkenFadeIntensity", new GameState_Level_In.WorldDarkenFadeIntensity());
        Set(a_states.GetComponent<GameState_Level_Play>(), "m_playMenu", playMenu);

        // The level-out state: its menu, and the one a death in the fight or a forfeit shows over it.
        GameState_Level_Out levelOut = a_states.GetComponent<GameState_Level_Out>();
        Set(levelOut, "m_defaultMenu", Child<Menu>(ui, "LevelOutMenu"));
        Set(levelOut, "m_deathWoundsMenu", Child<Menu>(ui, "LevelOutDeathWoundsMenu"));
        Set(levelOut, "m_deathForfeitMenu", Child<Menu>(ui, "LevelOutDeathForfeitMenu"));

        // The card table's part: the cards gather in the combat intro container, the camera follows them into the
        // wormhole, the table's lights (FirstScene.Boss) give way to the combat ones.
        DeckManager deckManager = a_root.GetComponent<DeckManager>();
        Set(deckManager, "m_combatIntroContainer", TableContainer(table, "CombatIntroContainer", layoutPrefab));
        CardCamera cardCamera = table.GetComponentInChildren<CardCamera>(true);
        EnterCombatCamera enterCombatCamera = Child<EnterCombatCamera>(cardCamera.gameObject, "EnterCombatCamera");
        Set(enterCombatCamera, "m_camera", Child<Camera>(enterCombatCamera.gameObject, "Camera"));
        EnterCombatCameraInterpolator interpolator = Child<EnterCombatCameraInterpolator>(cardCamera.gameObject, "EnterCombatInterpolator");
        HermiteSpline spline = Child<HermiteSpline>(interpolator.gameObject, "Spline");
        Set(spline, "m_nodes", new[] { Child<Transform>(spline.gameObject, "Start"), Child<Transform>(spline.gameObject, "End") });
        Set(interpolator, "m_splines", new[] { spline });
        Set(enterCombatCamera, "m_interpolator", interpolator);
        Set(cardCamera, "m_enterCombatCamera", enterCombatCamera);
        Set(cardCamera, "m_exitCombatCamera", TableCamera(cardCamera.gameObject, "ExitCombatCamera"));
        UI3D ui3d = table.GetComponentInChildren<UI3D>(true);
        MeshWormhole wormhole = Child<MeshWormhole>(ui3d.gameObject, "MeshWormhole");
        wormhole.gameObject.SetActive(false);
        Set(ui3d, "m_meshWormhole", wormhole);
        Set(ui3d, "m_cameraFade", Child<CameraFade>(ui3d.gameObject, "UICameraFade"));

        // The card table's 3D UI camera gives way to combat's during the fight, where the boss battle's part made them.
        Transform cardTableCamera = table.transform.Find("CardTable3DUICamera");
        Transform combatCamera = table.transform.Find("Combat3DUICamera");
        if (cardTableCamera != null && combatCamera != null)
        {
            foreach (GameState state in new GameState[] { levelIn, levelOut })
            {
                Set(state, "m_cardTableAudioListener", cardTableCamera.GetComponent<AudioListener>());
                Set(state, "m_cardTable3DUICamera", cardTableCamera.GetComponent<Camera>());
                Set(state, "m_combat3DUICamera", combatCamera.GetComponent<Camera>());
            }
        }

        // The camera the player's fight is seen through, made from its prefab as the level loads, and the bundle the
        // player controller comes from.
        Player player = a_root.GetComponentInChildren<Player>(true);
        PlayerCamera playerCamera = Child<Camera>(prefabs, "PlayerCamera").gameObject.AddComponent<PlayerCamera>();
        Set(playerCamera, "m_effectSet", playerCamera.gameObject.AddComponent<EffectSet>());
        Set(playerCamera, "m_defaultCameraPrefab", Child<CameraDefinition>(prefabs, "DefaultCamera"));
        Set(playerCamera, "m_cameraFade", playerCamera.gameObject.AddComponent<CameraFade>());
        playerCamera.gameObject.AddComponent<WorldDarken>();
        Set(player, "m_playerCameraPrefab", playerCamera);
        Set(player, "m_playerControllerPrefab", "players:Player_Test");

        Child<EncounterMusicManager>(table, "EncounterMusicManager");

        // The floating numbers a stat card's change and a hit show: a small pool of texts, a config a category.
        FloatingText floatingTextPrefab = Child<FloatingText>(prefabs, "FloatingText");
        Set(floatingTextPrefab, "m_uiPanel", floatingTextPrefab.gameObject.AddComponent<UIPanel>());
        Set(floatingTextPrefab, "m_uiLabel", Child<UILabel>(floatingTextPrefab.gameObject, "Label"));
        Set(floatingTextPrefab, "m_uiLabelShadow", Child<UILabel>(floatingTextPrefab.gameObject, "Shadow"));
        var floatingTextConfig = new System.Collections.Generic.List<FloatingText.Configuration>();
        foreach (FloatingText.Category category in System.Enum.GetValues(typeof(FloatingText.Category)))
        {
            floatingTextConfig.Add(new FloatingText.Configuration { Category = category, Color = Color.white });
        }
        FloatingTextManager floatingTextManager = Child<FloatingTextManager>(ui, "FloatingTextManager");
        Set(floatingTextManager, "m_floatingTextConfig", floatingTextConfig.ToArray());
        Set(floatingTextManager, "m_floatingTextPrefab", floatingTextPrefab);
        Set(floatingTextManager, "m_poolSize", 4);
        UI2D ui2d = table.GetComponentInChildren<UI2D>(true);
        Set(ui2d, "m_uiCamera", Child<Camera>(ui2d.gameObject, "UICamera").gameObject.AddComponent<UICamera>());

        // The fight's HUD on the 2D UI: its timer, and no health bars.
        CombatHUD hud = Child<CombatHUD>(ui2d.gameObject, "CombatHUD");
        Set(hud, "m_transition", hud.gameObject.AddComponent<Transition>());
        UICombatTimer timer = Child<UICombatTimer>(hud.gameObject, "Timer");
        foreach (string label in new[] { "m_label", "m_barTimerLabel", "m_labelHidden" })
        {
            Set(timer, label, Child<UILabel>(timer.gameObject, label.Substring(2)));
        }
        foreach (string sprite in new[] { "m_hourGlass", "m_fillBG", "m_fill", "m_blurredBG" })
        {
            Set(timer, sprite, Child<UISprite>(timer.gameObject, sprite.Substring(2)));
        }
        Set(timer, "m_transition", timer.gameObject.AddComponent<Transition>());
        Set(hud, "m_timer", timer);
        Set(hud, "m_bossHealthBars", new BossHealthBar[0]);
        Set(hud, "m_friendlyHealthBars", new HealthBar[0]);
        Set(hud, "m_enemyHealthBars", new EnemyHealthBar[0]);
        Set(hud, "m_indicators", new CombatHUD.IndicatorData());
        Set(ui2d, "m_combatHud", hud);

        // The stat hand's health card, which the level-in state flies into the wormhole with the player's cards: the
        // scene points at it by its id, the cards bundle holds the card.
        HealthStatCard healthCard = Child<HealthStatCard>(prefabs, "StatCard_TestHealth");
        Set(healthCard, "m_cardData", new Fentera.Data.CardData { Id = healthCard.name });
        Set(deckManager.StatHand, "m_statCardPrefabs", new StatCard[] { healthCard });
    }

    /// <summary>
    /// A camera prefab whose animation plays a clip of a_length seconds.
    /// </summary>
    private static AnimatedCamera IntroCamera(GameObject a_prefabs, string a_name, float a_length)
    {
        AnimatedCamera camera = Child<AnimatedCamera>(a_prefabs, a_name);
        Set(camera, "m_camera", Child<Camera>(camera.gameObject, "Camera"));
        Animation animation = camera.gameObject.AddComponent<Animation>();
        AnimationClip clip = new AnimationClip();
        clip.name = a_name;
        clip.length = a_length;
        animation.clip = clip;
        return camera;
    }
}
