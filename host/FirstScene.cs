// The engine's part of the first scene: the objects that the scene file would hold, made with the game's own components,
// and the [SerializeField] references between them that the scene would set.
using System;
using System.Reflection;
using Fentera;
using Fentera.Platform;
using Fentera.Settings;
using UnityEngine;

public static partial class FirstScene
{
    /// <summary>
    /// Makes the scene's objects and wakes them.
    /// </summary>
    public static void Create()
    {
        var root = new GameObject("Game");
        root.SetActive(false);

        // The platform first: the profile manager asks for it when it wakes.
        root.AddComponent<SteamManager>();
        root.AddComponent<SteamPlatform>();

        root.AddComponent<AssetBundleManager>();
        root.AddComponent<AssetManager>();
        root.AddComponent<SettingsManager>();
        root.AddComponent<GlobalStrings>();
        root.AddComponent<UIStrings>();
        root.AddComponent<Fentera.InputManager>();
        root.AddComponent<LanguageManager>();
        root.AddComponent<Fentera.EventManager>();
        root.AddComponent<MenuManager>();
        root.AddComponent<DebugManager>();
        root.AddComponent<ModManager>();
        ControllerAtlasManager atlasManager = root.AddComponent<ControllerAtlasManager>();
        Set(atlasManager, "m_atlasMappings", new System.Collections.Generic.List<ControllerAtlasManager.AtlasMapping>());

        root.AddComponent<ProfileManager>();
        root.AddComponent<ChallengeManager>();
        root.AddComponent<EquipmentStats>();
        root.AddComponent<TokenManager>();
        root.AddComponent<ShardManager>();
        root.AddComponent<AddonManager>();
        root.AddComponent<CardManager>();
        root.AddComponent<DeckManager>();
        root.AddComponent<Voice>();

        var player = new GameObject("Player");
        player.transform.SetParent(root.transform, false);
        Player playerComponent = player.AddComponent<Player>();
        Set(playerComponent, "m_health", player.AddComponent<PlayerHealthStat>());
        Set(playerComponent, "m_maxHealth", player.AddComponent<PlayerMaxHealthStat>());
        Set(playerComponent, "m_food", player.AddComponent<PlayerFoodStat>());
        Set(playerComponent, "m_gold", player.AddComponent<PlayerGoldStat>());
        Set(playerComponent, "m_fame", player.AddComponent<PlayerFameStat>());
        Set(playerComponent, "m_customisation", player.AddComponent<PlayerCustomisation>());

        // Every game state sits on the Game object, where Game finds them.
        var states = new GameObject("GameStates");
        states.transform.SetParent(root.transform, false);
        foreach (Type type in typeof(GameState).Assembly.GetTypes())
        {
            if (type.IsSubclassOf(typeof(GameState)) && !type.IsAbstract)
            {
                states.AddComponent(type);
            }
        }
        Set(states.GetComponent<GameState_Map>(), "m_skipSelectable", Child<UISelectable>(states, "Skip"));
        CreateMenus(root, states);
        CreateTable(root, states);
        CreateIntro(root, states);
        CreateAttract(root, states);
        CreatePause(root, states);
        CreateCustomisation(root, states);
        CreateSettings(root, states);
        CreateControls(root, states);
        CreateQuality(root, states);
        CreateDeckBuilder(root, states);
        CreateEncounter(root, states);
        CreatePlatform(root, states);
        CreateCredits(root, states);
        CreateDungeon(root, states);
        CreateShop(root, states);
        CreateMinigames(root, states);
        CreatePost(root, states);
        CreateCombat(root, states);
        CreateInventory(root, states);
        CreateSubtitle(root, states);
        CreateBoss(root, states);
        CreateHeroCustomisation(root, states);
        CreateDeal(root, states);
        CreateUnlock(root, states);
        CreateFilters(root, states);
        CreateLevel(root, states);
        CreateStartScreen(root, states);
        root.AddComponent<Game>();

        root.SetActive(true);
    }

    /// <summary>
    /// Once the content is loaded, as the loading scene would wait for it, loads the start scene and enters
    /// GameState_StartScreen through Game. Returns true when it has.
    /// </summary>
    public static bool TryStart()
    {
        if (AssetManager.Instance.IsLoading)
        {
            return false;
        }
        SetContentReferences();
        LoadStartScene();
        Game.Instance.OnGameStateEntered += ShowStartScreen;
        Game.Instance.SetActiveGameState<GameState_StartScreen>();
        return true;
    }

    /// <summary>
    /// An inactive object under a_root that holds a part's prefabs, as a scene keeps them out of play.
    /// </summary>
    private static GameObject PrefabHolder(GameObject a_root, string a_name)
    {
        var prefabs = new GameObject(a_name);
        prefabs.SetActive(false);
        prefabs.transform.SetParent(a_root.transform, false);
        return prefabs;
    }

    private static T Child<T>(GameObject a_parent, string a_name) where T : Component
    {
        var child = new GameObject(a_name);
        child.transform.SetParent(a_parent.transform, false);
        return child.AddComponent<T>();
    }

    /// <summary>
    /// Sets a serialized field, declared on the component's type or one of its bases.
    /// </summary>
    private static void Set(object a_target, string a_field, object a_value)
    {
        for (Type type = a_target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(a_field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(a_target, a_value);
                return;
            }
        }
        throw new MissingFieldException(a_target.GetType().Name, a_field);
    }
}
