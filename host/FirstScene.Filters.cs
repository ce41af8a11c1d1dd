// The first scene's filter bar of the deck builder: the bar the build state fills with the mode's filters, which the player
// opens (F1) and steps through (the shoulder buttons), with the references the scene would set; and, once the content has
// loaded, the trait categories the equipment deck's filters come from.
using System.Linq;
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateFilters(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        DeckBuilder deckBuilder = table.GetComponentInChildren<DeckBuilder>(true);

        // A filter's button on the bar: its name, and the mark it shows while its filter is active.
        GameObject prefabs = PrefabHolder(a_root, "FilterBarPrefabs");
        DeckBuilderFilterButton buttonPrefab = Child<DeckBuilderFilterButton>(prefabs, "FilterButton");
        Set(buttonPrefab, "m_label", Label(buttonPrefab.gameObject, "Label"));
        Set(buttonPrefab, "m_selectable", buttonPrefab.gameObject.AddComponent<UISelectable>());
        Set(buttonPrefab, "m_active", Child<Transform>(buttonPrefab.gameObject, "Active").gameObject);
        GameObject dividerPrefab = Child<Transform>(prefabs, "Divider").gameObject;

        // The bar, on the menu that is up while the builder is open: its buttons in a grid over the underline, and the
        // controller's left and right.
        GameObject menu = a_root.transform.Find("UI/DeckBuilderSelectModeMenu").gameObject;
        DeckBuilderFilterBar filterBar = Child<DeckBuilderFilterBar>(menu, "FilterBar");
        Set(filterBar, "m_title", Label(filterBar.gameObject, "Title"));
        Set(filterBar, "m_transition", filterBar.gameObject.AddComponent<Transition>());
        Set(filterBar, "m_buttonPrefab", buttonPrefab);
        Set(filterBar, "m_grid", Child<UIGrid>(filterBar.gameObject, "Grid"));
        Set(filterBar, "m_dividerPrefab", dividerPrefab);
        Set(filterBar, "m_selectableGroup", filterBar.gameObject.AddComponent<UISelectableGroup>());
        UISprite underline = Child<UISprite>(filterBar.gameObject, "Underline");
        underline.width = 600;
        Set(filterBar, "m_underline", underline);
        DeckBuilderFilterBarControlSet controls = Child<DeckBuilderFilterBarControlSet>(filterBar.gameObject, "Controls");
        Set(controls, "m_leftButton", FilterBarButton(controls.gameObject, "Left", InputButton.Prev));
        Set(controls, "m_rightButton", FilterBarButton(controls.gameObject, "Right", InputButton.Next));
        Set(filterBar, "m_controlSet", controls);

        Set(deckBuilder.GetComponentInChildren<DeckBuilderState_Build>(true), "m_filterBar", filterBar);
    }

    private static NavBarButton FilterBarButton(GameObject a_parent, string a_name, InputButton a_inputButton)
    {
        NavBarButton button = Child<UISelectable>(a_parent, a_name).gameObject.AddComponent<NavBarButton>();
        Set(button, "m_label", Label(button.gameObject, "Label"));
        Set(button, "m_inputButton", a_inputButton);
        return button;
    }

    /// <summary>
    /// The scene's references into the content, set once it has loaded: the challenge card of the map's location, and
    /// the trait categories of the equipment deck's filters, the same assets the traits' categories name.
    /// </summary>
    private static void SetContentReferences()
    {
        ChallengeMapLocation location = ChallengeMap.Instance.transform.Find("Location_Second").GetComponent<ChallengeMapLocation>();
        Set(location, "m_challengeCardPrefab", CardManager.Instance.GetCardById("Challenge_Second"));
        TraitCategory weapons = AssetManager.Instance.TraitCategories.GetById("TraitCategory_TestWeapons");
        if (weapons == null)
        {
            return;
        }
        foreach (EquipmentDeckBuilderMode mode in DeckBuilder.Instance.AllModes.OfType<EquipmentDeckBuilderMode>())
        {
            Set(mode, "m_traitCategories", new[] { weapons });
        }
    }
}
