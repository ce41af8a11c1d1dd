// The first scene's platform services: the build stamp, achievements and leaderboards, the add-on menu for mods, the chat
// link with its gift vote panel and pop-up message, the bug report form, with the references the scene would set.
using System.Collections.Generic;
using System.Reflection;
using Fentera.Data;
using UnityEngine;

public static partial class FirstScene
{
    private static void CreatePlatform(GameObject a_root, GameObject a_states)
    {
        GameObject prefabs = PrefabHolder(a_root, "PlatformPrefabs");

        // The build's stamp, read from the resources as the scene wakes.
        a_root.AddComponent<BuildStampManager>();

        CreateAchievements(a_root, prefabs);
        CreateModConfig(a_root, prefabs);
        CreateNavBarInput(a_root);
        CreateTwitch(a_root, prefabs);
        CreateCardZoom(a_root, prefabs);

        // The bug report form, which fetches the list of known bugs as it wakes.
        var bugReporter = new GameObject("BugReporter");
        bugReporter.transform.SetParent(a_root.transform, false);
        bugReporter.AddComponent<Fentera.BugReporter.BugReporterGUI>();
    }

    /// <summary>
    /// The 3D UI's card zoom, where a gift card is shown before it acts: a container at the table's centre. Made here
    /// unless another part of the scene has made it.
    /// </summary>
    private static void CreateCardZoom(GameObject a_root, GameObject a_prefabs)
    {
        UI3D ui3d = a_root.GetComponentInChildren<UI3D>(true);
        if (ui3d.CardZoom != null)
        {
            return;
        }
        CardContainerLayout layoutPrefab = Child<CardContainerLayout>(a_prefabs, "ZoomLayout");
        CardZoom zoom = Child<CardZoom>(ui3d.gameObject, "CardZoom");
        Set(zoom, "m_container", TableContainer(zoom.gameObject, "Container", layoutPrefab));
        Set(zoom, "m_defaultLayoutPrefab", layoutPrefab);
        Set(zoom, "m_centreAnchor", Child<Transform>(zoom.gameObject, "CentreAnchor"));
        Set(zoom, "m_farLeftAnchor", Child<Transform>(zoom.gameObject, "FarLeftAnchor"));
        Set(ui3d, "m_cardZoom", zoom);
    }

    /// <summary>
    /// The achievements the scene lists, made by their loader once the game has started, and the leaderboard manager
    /// that reports a score to the platform's board of the same name.
    /// </summary>
    private static void CreateAchievements(GameObject a_root, GameObject a_prefabs)
    {
        var achievements = new GameObject("Achievements");
        achievements.transform.SetParent(a_root.transform, false);
        AchievementLoader loader = achievements.AddComponent<AchievementLoader>();
        loader.AchievementPrefabs = new[]
        {
            AchievementPrefab(a_prefabs, "FirstAchievement", "ACH_FIRST"),
            AchievementPrefab(a_prefabs, "SecondAchievement", "ACH_SECOND"),
        };
        achievements.AddComponent<AchievementManager>();

        LeaderboardManager_Steam leaderboards = a_root.AddComponent<LeaderboardManager_Steam>();
        Set(leaderboards, "m_mappings", new List<LeaderboardMapping>
        {
            new LeaderboardMapping { type = LeaderboardType.Endless, platformId = LeaderboardType.Endless.ToString() },
        });
    }

    private static Achievement AchievementPrefab(GameObject a_prefabs, string a_id, string a_steamId)
    {
        Achievement achievement = Child<Achievement>(a_prefabs, a_id);
        Set(achievement, "m_id", a_id);
        Set(achievement, "m_name", a_id);
        Set(achievement, "m_steamId", a_steamId);
        return achievement;
    }

    /// <summary>
    /// The add-on menu that GameState_Profile shows for a save slot that uses mods: a row for each installed mod, which
    /// the player switches on or off and orders, between the active and the inactive markers.
    /// </summary>
    private static void CreateModConfig(GameObject a_root, GameObject a_prefabs)
    {
        UISelectable rowPrefab = Child<UISelectable>(a_prefabs, "ModRow");
        rowPrefab.gameObject.AddComponent<UIWidget>();
        UIMod row = rowPrefab.gameObject.AddComponent<UIMod>();
        Set(row, "m_title", Label(rowPrefab.gameObject, "Title"));
        Set(row, "m_on", Child<UISprite>(rowPrefab.gameObject, "On"));
        foreach (string move in new[] { "m_moveUp", "m_moveDown" })
        {
            UISelectable button = Child<UISelectable>(rowPrefab.gameObject, move.Substring(2));
            button.gameObject.AddComponent<BoxCollider>();
            Set(row, move, button);
        }
        Set(row, "m_selected", Child<Transform>(rowPrefab.gameObject, "Selected").gameObject);
        Set(row, "m_box1", Child<Transform>(rowPrefab.gameObject, "Box1").gameObject);
        Set(row, "m_box2", Child<Transform>(rowPrefab.gameObject, "Box2").gameObject);
        Set(row, "m_warning", Child<UISprite>(rowPrefab.gameObject, "Warning"));
        Set(row, "m_loading", Child<UISprite>(rowPrefab.gameObject, "Loading"));

        GameObject ui = a_root.transform.Find("UI").gameObject;
        var menuObject = new GameObject("ModConfigMenu");
        menuObject.transform.SetParent(ui.transform, false);
        Menu menu = menuObject.AddComponent<Menu>();
        UIModConfig config = menuObject.AddComponent<UIModConfig>();
        Set(config, "m_selectableGroup", menuObject.AddComponent<UISelectableGroup>());
        UIScrollView scrollView = Child<UIScrollView>(menuObject, "Contents");
        scrollView.gameObject.AddComponent<UIPanel>();
        Set(config, "m_modContentsScrollView", scrollView);
        UITable table = Child<UITable>(scrollView.gameObject, "Table");
        Set(config, "m_modContentsTable", table);
        Set(config, "m_modActive", Child<Transform>(table.gameObject, "Active"));
        Set(config, "m_modInactive", Child<Transform>(table.gameObject, "Inactive"));
        Set(config, "m_modPrefab", row);
        foreach (string text in new[] { "m_modOnString", "m_modOffString", "m_modInspectString", "m_continueString" })
        {
            Set(config, text, new StringLink());
        }
        Set(a_root.GetComponent<MenuManager>(), "m_modConfigMenu", menu);
    }

    /// <summary>
    /// The add-on menu's continue is the navigation bar's F3 button. The bar shows and hides itself as its buttons are
    /// needed, within the 2D UI, which is always shown, and each of its buttons answers its own input button; set here
    /// unless another part of the scene has set them.
    /// </summary>
    private static void CreateNavBarInput(GameObject a_root)
    {
        Transition navBarTransition = UI2DNavBarTransition(a_root);
        if ((bool)typeof(Transition).GetField("m_autoShow", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(navBarTransition))
        {
            Set(navBarTransition, "m_autoShow", false);
            Set(navBarTransition, "m_menuShow", true);
        }
        foreach (SelectionNavBarControlSet controls in a_root.GetComponentsInChildren<SelectionNavBarControlSet>(true))
        {
            NavBarInput(controls.ConfirmButton, InputButton.Select);
            NavBarInput(controls.CancelButton, InputButton.Cancel);
            NavBarInput(controls.F1Button, InputButton.F1);
            NavBarInput(controls.F2Button, InputButton.F2);
            NavBarInput(controls.F3Button, InputButton.F3);
        }
    }

    private static Transition UI2DNavBarTransition(GameObject a_root)
    {
        SelectionNavBar navBar = a_root.GetComponentInChildren<UI2D>(true).GetComponentInChildren<SelectionNavBar>(true);
        return (Transition)typeof(NavBar).GetField("m_transition", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(navBar);
    }

    private static void NavBarInput(NavBarButton a_button, InputButton a_inputButton)
    {
        FieldInfo field = typeof(NavBarButton).GetField("m_inputButton", BindingFlags.Instance | BindingFlags.NonPublic);
        if ((InputButton)field.GetValue(a_button) == InputButton.Count)
        {
            field.SetValue(a_button, a_inputButton);
        }
    }

    /// <summary>
    /// The chat link sits on the Game object, so that its panels find it when they are enabled. Its gifts are the two
    /// fortune cards the scene names; chat votes for them by letter, and every tenth message of a gift vote brings the
    /// leading one.
    /// </summary>
    private static void CreateTwitch(GameObject a_root, GameObject a_prefabs)
    {
        TwitchGiftHandler giftHandler = a_root.AddComponent<TwitchGiftHandler>();
        Set(giftHandler, "m_options", new List<TwitchGiftHandler.Option>
        {
            new TwitchGiftHandler.Option { Card = GiftCard(a_prefabs, "Fortune_GiftGold", FortuneCard.FortuneType.Gain), Keyword = Keyword.Gold, Amount = 10 },
            new TwitchGiftHandler.Option { Card = GiftCard(a_prefabs, "Fortune_GiftFood", FortuneCard.FortuneType.Pain), Keyword = Keyword.Food, Amount = -2 },
        });
        Set(giftHandler, "m_giftInterval", 10);
        TwitchManager twitch = a_root.AddComponent<TwitchManager>();
        Set(twitch, "m_giftHandler", giftHandler);

        // A gift option: the letter chat types, its share of the votes and what the gift does.
        UITwitchGiftOption optionPrefab = Child<UITwitchGiftOption>(a_prefabs, "TwitchGiftOption");
        Set(optionPrefab, "m_name", Child<UILabel>(optionPrefab.gameObject, "Name"));
        Set(optionPrefab, "m_votes", Child<UILabel>(optionPrefab.gameObject, "Votes"));
        Set(optionPrefab, "m_typeLabel", Child<UILabel>(optionPrefab.gameObject, "Type"));
        Set(optionPrefab, "m_typeBackground", Child<UISprite>(optionPrefab.gameObject, "TypeBackground"));
        Set(optionPrefab, "m_typeIcon", Child<UISprite>(optionPrefab.gameObject, "TypeIcon"));
        Set(optionPrefab, "m_typeIconKeywordSprites", new[]
        {
            new UITwitchGiftOption.KeywordSprite { Keyword = Keyword.Gold, Sprite = "gui_icon_gold" },
            new UITwitchGiftOption.KeywordSprite { Keyword = Keyword.Food, Sprite = "gui_icon_food" },
        });

        GameObject ui = a_root.transform.Find("UI").gameObject;
        UITwitchGift gift = Child<UITwitchGift>(ui, "TwitchGift");
        Set(gift, "m_transition", gift.gameObject.AddComponent<Transition>());
        Set(gift, "m_info", Label(gift.gameObject, "Info"));
        Set(gift, "m_table", Child<UITable>(gift.gameObject, "Options"));
        Set(gift, "m_counter", Child<UILabel>(gift.gameObject, "Counter"));
        Set(gift, "m_optionPrefab", optionPrefab);

        UITwitchMessage message = Child<UITwitchMessage>(ui, "TwitchMessage");
        Set(message, "m_transition", message.gameObject.AddComponent<Transition>());
        Set(message, "m_label", Child<UILabel>(message.gameObject, "Label"));
    }

    /// <summary>
    /// The scene's reference to a gift card: the card is dealt from the card library by its id.
    /// </summary>
    private static FortuneCard GiftCard(GameObject a_prefabs, string a_id, FortuneCard.FortuneType a_type)
    {
        FortuneCard card = Child<FortuneCard>(a_prefabs, a_id);
        Set(card, "m_cardData", new CardData { Id = a_id });
        card.Type = a_type;
        return card;
    }
}
