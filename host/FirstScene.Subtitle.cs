// The first scene's subtitles: the subtitle the voice's lines show their text through, on at the start, and its box in
// the activation menu, where a card the voice speaks about is taken, with the references the scene would set.
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateSubtitle(GameObject a_root, GameObject a_states)
    {
        UI2D ui2d = a_root.transform.Find("CardTable").GetComponentInChildren<UI2D>(true);
        Set(ui2d, "m_subtitle", Child<Subtitle>(ui2d.gameObject, "Subtitle"));
        // A voice line shows its subtitle while the settings' switch is on, as it is at the start.
        a_root.transform.Find("UI/UIManager").GetComponent<UIManager>().ShowSubs = true;

        // The box shows while its menu does and a subtitle plays; its label takes the text the subtitle gives.
        Menu activationMenu = a_root.GetComponent<MenuManager>().ActivationMenu;
        UISubtitle box = Child<UISubtitle>(activationMenu.gameObject, "Subtitle");
        Transition transition = box.gameObject.AddComponent<Transition>();
        Set(transition, "m_autoShow", false);
        Set(box, "m_transition", transition);
        Set(box, "m_label", Child<UILabel>(box.gameObject, "Label"));
    }
}
