/*
 * Shows the current screen size and lets the player step through Screen.resolutions with two arrow
 * buttons or left and right navigation. Start connects the UISelectable navigate event and both
 * button clicks to RotateLeft and RotateRight, and both of those go through Rotate. Update
 * recomputes the current list index every frame, which enables or disables the buttons and
 * refreshes the label. Rotate finds the current index and clamps the step into the list, then
 * Apply switches the resolution and stores it in PlayerPrefs.
 */
using UnityEngine;
// serialization
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class UIGraphicsSettingsResolution : MonoBehaviour {

   [SerializeField]
   private UILabel m_resolutionLabel;
  
   [SerializeField]
   private UIButton m_rotateLeft;
  
   [SerializeField]
   private UIButton m_rotateRight;

   /// <summary>
   /// Looks the component up on every access, so Start needs a UISelectable on the same GameObject.
   /// </summary>
   public UISelectable Selectable
   {
      get { return GetComponent<UISelectable>(); }
   }

   private void Start()
   {
      Selectable.OnNavigateEvent += Navigate;

      m_rotateLeft.onClick.Add(new EventDelegate(RotateLeft));
      m_rotateRight.onClick.Add(new EventDelegate(RotateRight));
   }

   private void Update()
   {
      var resolutionIndex = ResolutionIndex();
      UpdateButtons(resolutionIndex);
      UpdateResolutionText();
   }
   /// <summary>
   /// A negative index means there is no resolution list, so nothing changes. Otherwise the
   /// fullscreen flag is kept and the chosen width and height are saved to PlayerPrefs.
   /// </summary>
   private static void Apply(int resolutionIndex)
   {
      if (resolutionIndex >= 0)
      {
         var resolution = Screen.resolutions[resolutionIndex];
         Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
         PlayerPrefs.SetInt("Screenmanager Resolution Width", resolution.width);
         PlayerPrefs.SetInt("Screenmanager Resolution Height", resolution.height);
      }
   }
   /// <summary>
   /// An exact width-and-height match wins. Otherwise the first entry at least as tall as the
   /// screen is used: a 1366x768 screen with no exact entry picks the first entry of height 768 or
   /// more. With no tall-enough entry it returns Screen.resolutions.Length, and it returns -1 when
   /// the list is empty.
   /// </summary>
   private static int ResolutionIndex()
   {
      if (Screen.resolutions.Length > 0)
      {
         for (var i = 0; i < Screen.resolutions.Length; ++i)
         {
            var resolution = Screen.resolutions[i];
            if (resolution.width == Screen.width && resolution.height == Screen.height)
            {
               return i;
            }
         }

         for (var i = 0; i < Screen.resolutions.Length; ++i)
         {
            if (Screen.height <= Screen.resolutions[i].height)
            {
               return i;
            }
         }

         return Screen.resolutions.Length;
      }
      return -1;
   }

   private void UpdateResolutionText()
   {
      // Reads the live screen size rather than the list entry, so the label shows what is actually
      // applied.
      m_resolutionLabel.text = Screen.width + " x " + Screen.height;
   }

   private void UpdateButtons(int resolutionIndex)
   {
      m_rotateLeft.enabled = resolutionIndex > 0;
      m_rotateRight.enabled = resolutionIndex < Screen.resolutions.Length - 1;
   }

   private void Navigate(InputButton a_inputButton)
   {
      switch (a_inputButton)
      {
      case InputButton.Left:
         RotateLeft();
         break;
      case InputButton.Right:
         RotateRight();
         break;
      }
   }

   private void RotateRight()
   {
      Rotate(1);
   }

   private void RotateLeft()
   {
      Rotate(-1);
   }

   private void Rotate(int direction)
   {
      var resolutions = Screen.resolutions;
      var length = resolutions.Length;
      var currentIndex = ResolutionIndex();
      // Clamping keeps the step inside the list. With three entries at index 2, a step of +1 gives
      // 2 again, so nothing is applied and no click effect plays.
      var newIndex = Mathf.Clamp(currentIndex + direction, 0, length - 1);
      if (newIndex != currentIndex)
      {
         Apply(newIndex);
         UpdateButtons(newIndex);
         UIManager.Instance.TriggerEffect("pause_item_click");
      }
   }
}
