/*
 * Turns input from Fentera.InputManager into UI events, published through the static delegates
 * OnNavigate, OnInputButton and OnScroll. Each frame Update first lets the ButtonConsumer process
 * earlier claims. It then sends at most one axis direction, throttled by GetDirection's repeat
 * timer, then any scroll value, then every recently pressed button. Awake sets the static Instance
 * and subscribes to device class changes so UpdateCursorState can show or hide the cursor;
 * OnDestroy unsubscribes.
 */
using UnityEngine;
// serialization
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Fentera.Settings;

public class UIInputManager : MonoBehaviour
{
   public delegate void InputButtonDelegate(InputButton a_inputButton);
   public delegate void ScrollDelegate(float a_delta);

   private static UIInputManager m_instance;
   public static UIInputManager Instance
   {
      get { return m_instance; }
   }

   private static bool m_disableCursor;
   public static bool DisableCursor
   {
      get { return m_disableCursor; }
      set
      {
         // Setting the flag applies the cursor state immediately.
         m_disableCursor = value;
         UpdateCursorState();
      }
   }

   /// <summary>
   /// A button counts as down while no more than this many seconds have passed since its press.
   /// </summary>
   private static float m_buttonPressTime = 0.5f;

   /// <summary>
   /// Axis magnitude a direction must reach to count, followed by the hold-repeat delays in
   /// seconds.
   /// </summary>
   private static readonly float m_directionThreshold = 0.25f;
   private static readonly float m_repeatDelay = 0.15f;
   private static readonly float m_initialRepeatDelay = 0.3f;

   /// <summary>
   /// Shared state of GetDirection: the time before which a repeat of the same direction is held
   /// back, and the last direction returned.
   /// </summary>
   private float m_nextDirectionEvent = 0;
   private Vector2 m_lastDirectionValue = Vector2.zero;

   public static InputButtonDelegate OnInputButton;
   public static InputButtonDelegate OnNavigate;
   public static ScrollDelegate OnScroll;

   private void Awake()
   {
      m_instance = this;
      Fentera.InputManager.OnInputDeviceClassChanged += OnInputDeviceClassChanged;
   }

   private void OnDestroy()
   {
      Fentera.InputManager.OnInputDeviceClassChanged -= OnInputDeviceClassChanged;
   }

   private void Update()
   {
      Fentera.InputManager.Instance.ButtonConsumer.Process(this);

      // Count means no axis direction was sent this frame; the loop below stops before Count, so
      // it matches no button there.
      InputButton foundDirectionButton = InputButton.Count;
      Vector2 direction = GetDirection(false);
      float yDirectionValue = direction.y;
      if (yDirectionValue != 0)
      {
         foundDirectionButton = yDirectionValue > 0 ? InputButton.Up : InputButton.Down;
         if (OnNavigate != null)
         {
            OnNavigate.Invoke(foundDirectionButton);
         }
      }

      // GetDirection zeroes the weaker axis, so at most one of these two branches fires.
      float xDirectionValue = direction.x;
      if (xDirectionValue != 0)
      {
         foundDirectionButton = xDirectionValue > 0 ? InputButton.Right : InputButton.Left;
         if (OnNavigate != null)
         {
            OnNavigate.Invoke(foundDirectionButton);
         }
      }

      float scrollAmount = Fentera.InputManager.Instance.GetFloat(InputFloat.Scroll);
      if (scrollAmount != 0 && OnScroll != null)
      {
          OnScroll.Invoke(scrollAmount);
      }
      
      for (int i = 0; i < (int)InputButton.Count; ++i )
      {
         InputButton button = (InputButton)i;

         // The button already sent as an axis direction is skipped, so a held direction that is
         // also a fresh press is not reported twice in one frame.
         if (foundDirectionButton == button)
         {
            continue;
         }
         if (GetButtonDown(button))
         {
            
            // Direction buttons go to both OnNavigate and OnInputButton; all other buttons go only
            // to OnInputButton.
            if (button == InputButton.Up || button == InputButton.Down || button == InputButton.Left || button == InputButton.Right)
            {
               if (OnNavigate != null)
               {
                  OnNavigate.Invoke(button);
               }
            }
            if (OnInputButton != null)
            {
               OnInputButton.Invoke(button);
            }
         }
      }
   }

   /// <summary>
   /// A true result also registers this object with ButtonConsumer for that button, and the Process
   /// call at the top of Update handles such claims.
   /// </summary>
   private bool GetButtonDown(InputButton a_inputButton)
   {
      Fentera.InputManager manager = Fentera.InputManager.Instance;

      bool pressed = manager.GetTimeSinceButtonPressed(a_inputButton) <= m_buttonPressTime;
      if (pressed)
      {
         manager.ButtonConsumer.SetObjectToConsumeButtonPress(a_inputButton, this);
      }
      return pressed;
   }

   /// <summary>
   /// Snaps the Move axis to one of the four unit directions or to zero: (0.6, 0.3) gives (1, 0),
   /// and a tie such as (0.5, 0.5) gives (0, 0). Holding the same direction returns zero until the
   /// repeat time passes. That is 0.3 s after a fresh push, and 0.15 s when the previous axis value
   /// was already past the threshold. With a_ignoreRepeat the timer is neither read nor moved, but
   /// the last direction is still updated.
   /// </summary>
   public Vector2 GetDirection(bool a_ignoreRepeat=false)
   {
      var input = Fentera.InputManager.Instance;

      // With no input manager there is no direction, and the repeat state is left untouched.
      if (input == null)
      {
         return Vector2.zero;
      }
      
      var time = RealTime.time;

      var lastAxis = input.GetLastAxis(InputAxis.Move);

      var lastMaxValue = Mathf.Max(Mathf.Abs(lastAxis.x), Mathf.Abs(lastAxis.y));

      var wasHolding = lastMaxValue >= m_directionThreshold;

      var delay = !wasHolding ? m_initialRepeatDelay : m_repeatDelay;

      Vector2 axisValue = input.GetAxis(InputAxis.Move);
      float xAbs = Mathf.Abs(axisValue.x);
      float yAbs = Mathf.Abs(axisValue.y);
      var maxValue = Mathf.Max(xAbs, yAbs);
      if (maxValue >= m_directionThreshold)
      {
         if (xAbs > yAbs && xAbs > m_directionThreshold)
         {
            axisValue.x = Mathf.Sign(axisValue.x);
         }
         else
         {
            axisValue.x = 0f;
         }

         if (yAbs > xAbs && yAbs > m_directionThreshold)
         {
            axisValue.y = Mathf.Sign(axisValue.y);
         }
         else
         {
            axisValue.y = 0f;
         }

         // if direction is same as last time, check if we ignore this direction for now
         if (m_lastDirectionValue == axisValue && !a_ignoreRepeat && m_nextDirectionEvent > time)
         {
            return Vector2.zero;
         }

         // direction is changed, ignore next directions for a while
         if (!a_ignoreRepeat)
         {
            m_nextDirectionEvent = time + delay;
         }

         m_lastDirectionValue = axisValue;
      }
      else
      {
         if (!a_ignoreRepeat)
         {
            // direction value is zero, so we accept new direction immediately
            m_nextDirectionEvent = time;
         }
         m_lastDirectionValue = Vector2.zero;
      }

      return m_lastDirectionValue;

   }

   /// <summary>
   /// Hides the cursor when DisableCursor is set or a controller is the active device. Whether a
   /// SettingsManager exists decides the lock mode. With one, a hidden cursor is confined and a
   /// visible one follows the ConfineCursorToWindow setting; without one, only a hidden cursor is
   /// confined.
   /// </summary>
   private static void UpdateCursorState()
   {
      bool cursorVisible = true;

      if (DisableCursor)
      {
         cursorVisible = false;
      }
      else if (Fentera.InputManager.ActiveDeviceClass == InControl.InputDeviceClass.Controller)
      {
         cursorVisible = false;
      }

      Cursor.visible = cursorVisible;

      if (Fentera.Settings.SettingsManager.Instance)
      {
         // We need to ensure that the cursor is confined when we're actively seeing it in the menu.
         if (cursorVisible)
         {
            Cursor.lockState = Fentera.Settings.SettingsManager.Instance.ControlSettings.ConfineCursorToWindow ? CursorLockMode.Confined : CursorLockMode.None;
         }
         else
         {
            Cursor.lockState = CursorLockMode.Confined;
         }
      }
      else
      {
         // In game...
         Cursor.lockState = cursorVisible ? CursorLockMode.None : CursorLockMode.Confined;
      }      
   }

   private void OnInputDeviceClassChanged(InControl.InputDeviceClass a_deviceClass)
   {
      UpdateCursorState();
   }
}
