// The first scene's part of a fight: the menus and objects the level-in, play and level-out states reach, the card
// table's wormhole and combat lights, the player's camera prefab and the link to the player controller's bundle.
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
        Set(levelIn, "m_uiShowcase", showcaseMenu.gameObject.AddComponent<UIShowcase>());
        Set(levelIn, "m_worldDarkenFadeIntensity", new GameState_Level_In.WorldDarkenFadeIntensity());
        Set(a_states.GetComponent<GameState_Level_Play>(), "m_playMenu", playMenu);

        // The card table's part: the cards gather in the combat intro container, the camera follows them into the
        // wormhole, the table's lights give way to the combat ones.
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
        UI3D ui3d = table.GetComponentInChildren<UI3D>(true);
        MeshWormhole wormhole = Child<MeshWormhole>(ui3d.gameObject, "MeshWormhole");
        wormhole.gameObject.SetActive(false);
        Set(ui3d, "m_meshWormhole", wormhole);
        Set(ui3d, "m_cameraFade", Child<CameraFade>(ui3d.gameObject, "UICameraFade"));
        Set(ui3d, "m_defaultLights", Child<LightGroup>(table, "DefaultLights"));
        LightGroup actionLights = Child<LightGroup>(table, "ActionLights");
        actionLights.gameObject.SetActive(false);
        Set(ui3d, "m_actionLights", actionLights);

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
        // The hero's look in the fight: the one gender set of the player bundle, for either gender.
        PlayerCustomisation customisation = player.GetComponent<PlayerCustomisation>();
        Set(customisation, "m_femaleGenderSet", "player:PlayerGender_Test");
        Set(customisation, "m_maleGenderSet", "player:PlayerGender_Test");

        Child<EncounterMusicManager>(table, "EncounterMusicManager");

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
