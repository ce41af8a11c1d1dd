// The first scene's shop: the strip of cards a shop offers, the shop's menus and price labels, and the panels the strip
// darkens and informs, with the references the scene would set.
using UnityEngine;

public static partial class FirstScene
{
    /// <summary>
    /// Price labels over the strip's cards: one a card of a page.
    /// </summary>
    private const int k_shopValueLabels = 5;

    private static void CreateShop(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        GameObject ui = a_root.transform.Find("UI").gameObject;

        GameObject prefabs = PrefabHolder(a_root, "ShopPrefabs");
        AltCardBrowserLayout stripLayoutPrefab = Child<AltCardBrowserLayout>(prefabs, "CardChoiceLayout");
        Set(stripLayoutPrefab, "m_cardSpacing", new Vector3(1.2f, 0.0f, 0.0f));

        // The strip a choice of cards is dealt into, browsed a page at a time, its cards side by side, so that the
        // controller moves along them.
        UI3D ui3d = table.GetComponentInChildren<UI3D>(true);
        CardChoice cardChoice = Child<CardChoice>(ui3d.gameObject, "CardChoice");
        AltCardBrowser browser = Child<AltCardBrowser>(cardChoice.gameObject, "Browser");
        CardContainer strip = Child<CardContainer>(browser.gameObject, "Container");
        Set(strip, "m_layoutPrefab", stripLayoutPrefab);
        Set(strip, "m_cardsSelectable", true);
        Set(strip, "m_selectableGroup", strip.gameObject.AddComponent<UISelectableGroup>());
        Set(browser, "m_container", strip);
        Set(cardChoice, "m_browser", browser);
        Set(cardChoice, "m_defaultLayoutPrefab", stripLayoutPrefab);
        Set(ui3d, "m_cardChoice", cardChoice);

        // The strip darkens behind a card taken out to be examined.
        TransitionCounter darkenStrip = Child<TransitionCounter>(ui3d.gameObject, "DarkenStrip");
        Set(darkenStrip, "m_transition", darkenStrip.gameObject.AddComponent<Transition>());
        Set(ui3d, "m_darkenStrip", darkenStrip);

        // The panel that tells about an examined card.
        UI2D ui2d = table.GetComponentInChildren<UI2D>(true);
        CardInfoPanel infoPanel = Child<CardInfoPanel>(ui2d.gameObject, "NewCardInfoPanel");
        Set(infoPanel, "m_transition", infoPanel.gameObject.AddComponent<Transition>());
        Set(ui2d, "m_newCardInfoPanel", infoPanel);

        // The shop's menus and the price shown over each card of the strip.
        UIShop uiShop = Child<UIShop>(ui, "Shop");
        Set(uiShop, "m_menu", Child<Menu>(uiShop.gameObject, "ShopMenu"));
        Set(uiShop, "m_examineMenu", Child<Menu>(uiShop.gameObject, "ExamineMenu"));
        var valueLabels = new UILabel[k_shopValueLabels];
        for (int i = 0; i < valueLabels.Length; ++i)
        {
            valueLabels[i] = Label(uiShop.gameObject, "Value" + i);
        }
        Set(uiShop, "m_valueLabels", valueLabels);
    }
}
