// The first scene's encounters: the menu an encounter card pushes, the panel that shows its pages and choices, the zoom
// that shows a card the encounter gives, and the card events whose listeners the encounters set off, with the
// references the scene would set.
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateEncounter(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        GameObject ui = a_root.transform.Find("UI").gameObject;
        CardContainerLayout layoutPrefab = a_root.transform.Find("TablePrefabs/CardContainerLayout").GetComponent<CardContainerLayout>();

        GameObject prefabs = PrefabHolder(a_root, "EncounterPrefabs");

        // The menu a root encounter stays in while it runs.
        Set(a_root.GetComponent<MenuManager>(), "m_encounterMenu", Child<Menu>(ui, "EncounterMenu"));

        // The buttons a page's options are made from: an option with its text and number key, and the continue button.
        PageOptionButton optionButtonPrefab = PageOptionButtonPrefab(prefabs, "PageOptionButton");
        PageOptionButton nextButtonPrefab = PageOptionButtonPrefab(prefabs, "NextPageOptionButton");

        // The panel: the page text, the announcement line under it and the table of options.
        EncounterPanel panel = Child<EncounterPanel>(ui, "EncounterPanel");
        GameObject panelObject = panel.gameObject;
        UITable layoutTable = Child<UITable>(panelObject, "Layout");
        Set(panel, "m_layoutTable", layoutTable);
        Set(panel, "m_pageText", Label(layoutTable.gameObject, "PageText"));
        GameObject announcement = Child<Transform>(layoutTable.gameObject, "Announcement").gameObject;
        UILabel announcementText = Label(announcement, "Text");
        announcementText.gameObject.AddComponent<UILocalize>();
        Set(panel, "m_announcementText", announcementText);
        Set(panel, "m_announcementSprite", Child<UISprite>(announcement, "Icon"));
        Set(panel, "m_pageOptionTable", Child<UITable>(layoutTable.gameObject, "Options"));
        Set(panel, "m_selectedChoiceTransform", Child<Transform>(panelObject, "SelectedChoice"));
        Set(panel, "m_pageOptionButtonPrefab", optionButtonPrefab);
        Set(panel, "m_nextPageOptionButtonPrefab", nextButtonPrefab);
        Set(panel, "m_effectSet", panelObject.AddComponent<EffectSet>());
        Set(panel, "m_model", panelObject.AddComponent<Model>());
        Set(panel, "m_selectableGroup", panelObject.AddComponent<UISelectableGroup>());
        Set(table.GetComponentInChildren<CardTableManager>(true), "m_encounterPanel", panel);

        // The zoom a card the encounter gives is shown in until the player takes it.
        UI3D ui3d = table.GetComponentInChildren<UI3D>(true);
        CardZoom cardZoom = Child<CardZoom>(ui3d.gameObject, "CardZoom");
        CardContainer zoomContainer = TableContainer(cardZoom.gameObject, "Container", layoutPrefab);
        Set(zoomContainer, "m_cardsSelectable", true);
        Set(zoomContainer, "m_selectableGroup", zoomContainer.gameObject.AddComponent<UISelectableGroup>());
        Set(cardZoom, "m_container", zoomContainer);
        Set(cardZoom, "m_defaultLayoutPrefab", layoutPrefab);
        Set(cardZoom, "m_centreAnchor", Child<Transform>(cardZoom.gameObject, "CentreAnchor"));
        Set(cardZoom, "m_farLeftAnchor", Child<Transform>(cardZoom.gameObject, "FarLeftAnchor"));
        Set(cardZoom, "m_titleLabel", Label(cardZoom.gameObject, "Title"));
        Set(ui3d, "m_cardZoom", cardZoom);

        // The card events the event manager finds in the scene, each with where the cards whose listeners answer it
        // gather while they are processed.
        var events = new GameObject("CardEvents");
        events.transform.SetParent(a_root.transform, false);
        Fentera.CardEventConfig eventConfig = events.AddComponent<Fentera.CardEventConfig>();
        eventConfig.Node = Child<Transform>(table, "EventCardNode");
        eventConfig.Layout = layoutPrefab;
        foreach (System.Type type in typeof(Fentera.CardEvent).Assembly.GetTypes())
        {
            if (typeof(Fentera.CardEvent).IsAssignableFrom(type) && !type.IsAbstract)
            {
                Set(events.AddComponent(type), "m_config", eventConfig);
            }
        }
    }

    private static PageOptionButton PageOptionButtonPrefab(GameObject a_prefabs, string a_name)
    {
        PageOptionButton button = Child<UISelectable>(a_prefabs, a_name).gameObject.AddComponent<PageOptionButton>();
        Set(button, "m_label", Label(button.gameObject, "Label"));
        Set(button, "m_numberLabel", Label(button.gameObject, "Number"));
        return button;
    }
}
