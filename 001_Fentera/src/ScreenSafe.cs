/*
 * Draws a debug overlay over the central part of the screen, leaving a 5% margin on each side.
 * During play it shows only while the keypad plus key or the active device's right stick button is
 * held. Update decides whether it is visible each frame. OnGUI then stretches the texture over
 * that rectangle and adds a caption and the percentage.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenSafe : MonoBehaviour
{

    [SerializeField]
    private Texture2D m_texture;

    [SerializeField]
    private bool m_show = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Application.isPlaying)
        {

            // The flag is reset every frame, so the overlay shows only while the input is held.
            // Outside play mode this branch is skipped, so in the editor the serialized value set
            // in the inspector decides visibility.
            m_show = false;
            if (Input.GetKey(KeyCode.KeypadPlus) || InControl.InputManager.ActiveDevice.RightStickButton)
            {
                m_show = true;
            }
        }
    }

    void OnGUI()
    {
        if (m_show)
        {

            float testPercentage = 0.9f;

            GUILayout.Label(testPercentage.ToString());

            //// Title
            float percentageDecrease = (1f - testPercentage) / 2f;
            // With 0.9 the margin fraction is (1 - 0.9) / 2 = 0.05. On a 1920x1080 screen xPos is
            // 96 and yPos is 54, so the rectangle is 1728 by 972.
            float yPos = Screen.height * percentageDecrease;
            float xPos = Screen.width * percentageDecrease;
            float width = Screen.width - (xPos * 2);
            float height = Screen.height - (yPos * 2);
            Rect titleSafeArea = new Rect(xPos, yPos, width, height);

            //// Label
            Rect labelArea = new Rect(xPos, yPos, 200, 200);
            // The caption uses a fixed 200 by 200 box anchored at the safe area's top-left corner.
            GUI.Label(labelArea, "Title Safe Area");

            //// Over lay Texture
            GUI.DrawTexture(titleSafeArea, m_texture, ScaleMode.StretchToFill);
        }
    }
}
