// The first scene's end credits: the menu GameState_EndCredits pushes, a scrolling list of the credits content, with the
// references the scene would set.
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateCredits(GameObject a_root, GameObject a_states)
    {
        // Shown only while the credits state has it on its stack.
        GameObject ui = a_root.transform.Find("UI").gameObject;
        var menuObject = new GameObject("CreditsMenu");
        menuObject.transform.SetParent(ui.transform, false);
        menuObject.SetActive(false);
        Menu creditsMenu = menuObject.AddComponent<Menu>();
        Set(a_states.GetComponent<GameState_EndCredits>(), "m_creditsMenu", creditsMenu);

        // The list's text scrolls inside the clipping panel of the scroll view.
        UIPanel panel = Child<UIPanel>(menuObject, "Credits");
        UIScrollView scrollView = panel.gameObject.AddComponent<UIScrollView>();
        var contents = new GameObject("Contents");
        contents.transform.SetParent(panel.transform, false);
        CreditsList list = contents.AddComponent<CreditsList>();
        Set(list, "m_label", Label(contents, "Names"));
        Set(list, "m_title", Label(contents, "Title"));
        Set(list, "m_data", LoadCreditsData());

        Credits credits = panel.gameObject.AddComponent<Credits>();
        Set(credits, "m_creditsLists", new[] { list });
        Set(credits, "m_clippingPanel", panel);
        CreditsControls controls = panel.gameObject.AddComponent<CreditsControls>();
        Set(controls, "m_contents", contents.transform);
        Set(controls, "m_scrollView", scrollView);
        Set(controls, "m_autoScrollSpeed", 1f);
        Set(controls, "m_scrollSpeed", 4f);
        Set(controls, "m_autoScrollDelay", 1f);
    }

    /// <summary>
    /// The credits are content: the bundle "credits" of the assets folder, when it has one; else an empty list.
    /// </summary>
    private static CreditsData LoadCreditsData()
    {
        string path = System.IO.Path.Combine(Application.dataPath, "credits");
        if (!System.IO.File.Exists(path))
        {
            CreditsData empty = ScriptableObject.CreateInstance<CreditsData>();
            empty.Title = new StringLink();
            empty.Entries = new CreditsData.Entry[0];
            return empty;
        }
        return AssetBundle.LoadFromFile(path).LoadAsset<CreditsData>("Credits");
    }
}
