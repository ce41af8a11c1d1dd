/*
 * Builds the debug menu once at startup. It scans this assembly for IDebugWindow types tagged with
 * DebugWindowAttribute, creates and initializes one of each, and sorts them into a
 * DebugWindowTabControl. Each frame Update checks the open/close chord and updates every window
 * with whether it is the one being shown. Only while the menu is open does it turn at most one
 * keyboard or controller press into a DebugGUIInputAction for HandleInput. Focus is one flag,
 * m_tabsSelected, passed between the tab bar and the current window, and OnGUI draws both inside
 * one screen-filling IMGUI window.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Fentera.UI;
using InControl;
using UnityEngine;

namespace Fentera
{
    /// <summary>
    /// Owns the debug menu: creates every IDebugWindow marked with DebugWindowAttribute, shows them
    /// as tabs, opens and closes the menu, turns keyboard and controller presses into
    /// DebugGUIInputActions and draws the menu in OnGUI. Windows are updated every frame, shown or
    /// not, so their hotkeys work while the menu is closed.
    /// </summary>
    public class DebugManager : MonoBehaviour, IGlobalSingleton
    {
        /// <summary>
        /// Opens and closes the menu from the keyboard. On a controller both stick buttons are held
        /// together.
        /// </summary>
        private const KeyCode k_toggleKey = KeyCode.BackQuote;

        /// <summary>
        /// The gap in pixels between the menu and each screen edge; the menu spans the screen less
        /// twice this on each axis.
        /// </summary>
        private const float k_windowMargin = 20.0f;
        /// <summary>
        /// IMGUI uses this id to tell this window apart from any other GUI.Window drawn in the same
        /// frame.
        /// </summary>
        private const int k_windowId = 0x0DEB;

        /// <summary>
        /// Set in Awake, so the last DebugManager to wake wins.
        /// </summary>
        public static DebugManager Instance { get; private set; }

        /// <summary>
        /// Reports the static Instance, not this object.
        /// </summary>
        public bool HasInstance
        {
            get { return Instance != null; }
        }

        /// <summary>
        /// The attribute of type T on the member, or null. Inherited attributes count.
        /// </summary>
        public static T GetAttribute<T>(MemberInfo a_member) where T : Attribute
        {
            // A null member gives null here, where Attribute.GetCustomAttribute would throw.
            if (a_member == null)
            {
                return null;
            }

            // Attribute.GetCustomAttribute throws AmbiguousMatchException if the member carries
            // more than one T.
            return (T)Attribute.GetCustomAttribute(a_member, typeof(T), true);
        }

        private void Awake()
        {
            Instance = this;
            // Given a component, Unity keeps its whole GameObject across scene loads, so the menu
            // and its windows survive them.
            DontDestroyOnLoad(this);

            // Windows exist from Awake onward, so they are updated and their hotkeys work even if
            // the menu is never opened.
            CreateWindows();
        }

        private void OnDestroy()
        {
            // Only the registered instance clears the static, so destroying a second copy leaves
            // the first one reachable.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Update()
        {
            // The toggle is checked before the windows update, so the shown window already gets
            // Update(true) on the frame the menu opens.
            if (ToggleWasPressed())
            {
                m_isOpen = !m_isOpen;
                if (m_isOpen)
                {
                    // The menu opens with the tab bar in focus, on the tab it was closed on.
                    m_tabsSelected = true;
                    IDebugWindow window = CurrentWindow;
                    if (window != null)
                    {
                        window.OnSelected();
                    }
                }
            }

            // While the menu is closed every window gets false; while it is open only the window
            // under the selected tab gets true.
            IDebugWindow currentWindow = m_isOpen ? CurrentWindow : null;
            for (int i = 0; i < m_windows.Count; i++)
            {
                IDebugWindow window = m_windows[i].Value;
                window.Update(window == currentWindow);
            }

            if (m_isOpen)
            {
                // Input is read after the toggle, so the frame that opens the menu can also
                // deliver an arrow press to it.
                DebugGUIInputAction inputAction = ReadInputAction();
                if (inputAction != DebugGUIInputAction.None)
                {
                    HandleInput(inputAction);
                }
            }
        }

        private void OnGUI()
        {
            if (!m_isOpen || m_tabControl == null)
            {
                return;
            }

            // Example: on a 1920 by 1080 screen the menu sits at (20, 20) and measures 1880 by
            // 1040.
            Rect area = new Rect(k_windowMargin, k_windowMargin, Screen.width - k_windowMargin*2.0f, Screen.height - k_windowMargin*2.0f);
            GUILayout.Window(k_windowId, area, DrawWindow, "Debug");
        }

        private void DrawWindow(int a_id)
        {
            // Both read the same flag with opposite sense, so exactly one of the tab bar and the
            // window draws as focused.
            m_tabControl.Draw(m_tabsSelected);

            IDebugWindow window = CurrentWindow;
            if (window != null)
            {
                window.Draw(!m_tabsSelected);
            }
        }

        /// <summary>
        /// Page presses always switch tabs. The tab bar takes Left and Right while it has focus and
        /// hands focus down to the window on Down; the window hands it back up when it cannot move
        /// further up.
        /// </summary>
        private void HandleInput(DebugGUIInputAction a_inputAction)
        {
            if (a_inputAction == DebugGUIInputAction.NextPage || a_inputAction == DebugGUIInputAction.PreviousPage)
            {
                m_tabControl.HandleInput(a_inputAction);
                return;
            }

            IDebugWindow window = CurrentWindow;

            if (m_tabsSelected)
            {
                // Down with no current window leaves focus on the tab bar, so focus never lands on
                // nothing.
                if (a_inputAction == DebugGUIInputAction.Down)
                {
                    if (window != null)
                    {
                        m_tabsSelected = false;
                    }
                }
                else
                {
                    m_tabControl.HandleInput(a_inputAction);
                }
                return;
            }

            // With no window to focus, focus returns to the tab bar and this press is used up.
            if (window == null)
            {
                m_tabsSelected = true;
                return;
            }

            // A window returns false for presses it did not use. Only an unused Up moves focus
            // back up; other unused presses are dropped.
            if (!window.HandleInput(a_inputAction) && a_inputAction == DebugGUIInputAction.Up)
            {
                m_tabsSelected = true;
            }
        }

        private void OnWindowChanged(int a_window)
        {
            // The newly selected window gets the same OnSelected call it gets when the menu opens
            // on it.
            IDebugWindow window = CurrentWindow;
            if (window != null)
            {
                window.OnSelected();
            }
        }

        /// <summary>
        /// The tab control indexes the available windows only, so the same filter is applied here.
        /// </summary>
        private IDebugWindow CurrentWindow
        {
            get
            {
                if (m_tabControl == null)
                {
                    return null;
                }

                // Example: with A available, B unavailable and C available, tab index 1 skips B
                // and returns C. An index past the available windows gives null.
                int index = 0;
                for (int i = 0; i < m_windows.Count; i++)
                {
                    if (!m_windows[i].Value.IsAvailable())
                    {
                        continue;
                    }
                    if (index == m_tabControl.CurrentWindow)
                    {
                        return m_windows[i].Value;
                    }
                    index++;
                }

                return null;
            }
        }

        private void CreateWindows()
        {
            // Clearing first keeps a repeated call from doubling the windows.
            m_windows.Clear();

            Type[] types;
            try
            {
                types = typeof(DebugManager).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                // When some types fail to load, the exception still carries the loadable ones,
                // with null in the failed slots, which the loop skips.
                types = exception.Types;
            }

            for (int i = 0; i < types.Length; i++)
            {
                Type type = types[i];
                if (type == null || type.IsAbstract || type.IsInterface || !typeof(IDebugWindow).IsAssignableFrom(type))
                {
                    continue;
                }

                // Since inherit is false, the attribute must sit on the class itself; a subclass
                // of a tagged window is skipped unless it is tagged too.
                DebugWindowAttribute attribute = (DebugWindowAttribute)Attribute.GetCustomAttribute(type, typeof(DebugWindowAttribute), false);
                if (attribute == null)
                {
                    continue;
                }

                // Activator.CreateInstance needs a public parameterless constructor; a type
                // without one is logged and left out instead of throwing.
                if (type.GetConstructor(Type.EmptyTypes) == null)
                {
                    Debug.LogWarning("Debug window " + type.Name + " needs a public parameterless constructor.");
                    continue;
                }

                IDebugWindow window = (IDebugWindow)Activator.CreateInstance(type);
                // Initialize runs once, right after construction, before the window is sorted or
                // first updated.
                window.Initialize();
                m_windows.Add(new KeyValuePair<DebugWindowAttribute, IDebugWindow>(attribute, window));
            }

            // Tabs are ordered by name so they keep one order from run to run.
            m_windows.Sort((a_left, a_right) => string.CompareOrdinal(a_left.Key.Name, a_right.Key.Name));

            // The tab control is built after sorting, so its indices follow the name order.
            m_tabControl = new DebugWindowTabControl(m_windows);
            m_tabControl.OnWindowChanged = OnWindowChanged;
        }

        private static bool ToggleWasPressed()
        {
            if (Input.GetKeyDown(k_toggleKey))
            {
                return true;
            }

            InputDevice device = InControl.InputManager.ActiveDevice;
            if (device == null)
            {
                return false;
            }

            InputControl left = device.GetControl(InputControlType.LeftStickButton);
            InputControl right = device.GetControl(InputControlType.RightStickButton);
            // Both buttons must be held and one of them pressed this frame, so the chord toggles
            // once rather than every frame it is held.
            return left.IsPressed && right.IsPressed && (left.WasPressed || right.WasPressed);
        }

        /// <summary>
        /// At most one action a frame; the keyboard is read before the controller.
        /// </summary>
        private static DebugGUIInputAction ReadInputAction()
        {
            // Checks run in a fixed order and the first hit wins, so Up beats Down when both are
            // pressed in one frame.
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                return DebugGUIInputAction.Up;
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                return DebugGUIInputAction.Down;
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                return DebugGUIInputAction.Left;
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                return DebugGUIInputAction.Right;
            }
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                return DebugGUIInputAction.Activate;
            }
            if (Input.GetKeyDown(KeyCode.PageDown))
            {
                return DebugGUIInputAction.NextPage;
            }
            if (Input.GetKeyDown(KeyCode.PageUp))
            {
                return DebugGUIInputAction.PreviousPage;
            }

            // With no active device, the keyboard is the only source.
            InputDevice device = InControl.InputManager.ActiveDevice;
            if (device == null)
            {
                return DebugGUIInputAction.None;
            }

            if (device.GetControl(InputControlType.DPadUp).WasPressed)
            {
                return DebugGUIInputAction.Up;
            }
            if (device.GetControl(InputControlType.DPadDown).WasPressed)
            {
                return DebugGUIInputAction.Down;
            }
            if (device.GetControl(InputControlType.DPadLeft).WasPressed)
            {
                return DebugGUIInputAction.Left;
            }
            if (device.GetControl(InputControlType.DPadRight).WasPressed)
            {
                return DebugGUIInputAction.Right;
            }
            if (device.Action1.WasPressed)
            {
                return DebugGUIInputAction.Activate;
            }
            if (device.RightBumper.WasPressed)
            {
                return DebugGUIInputAction.NextPage;
            }
            if (device.LeftBumper.WasPressed)
            {
                return DebugGUIInputAction.PreviousPage;
            }

            return DebugGUIInputAction.None;
        }

        /// <summary>
        /// Pairs each window with its attribute, whose Name orders the tabs; the order is fixed
        /// once CreateWindows has run.
        /// </summary>
        private readonly List<KeyValuePair<DebugWindowAttribute, IDebugWindow>> m_windows = new List<KeyValuePair<DebugWindowAttribute, IDebugWindow>>();
        /// <summary>
        /// Null until CreateWindows runs, and OnGUI and CurrentWindow both guard against that.
        /// </summary>
        private DebugWindowTabControl m_tabControl;
        private bool m_isOpen;
        /// <summary>
        /// True while the tab bar has focus; the menu starts with it true and sets it true again on
        /// every reopen.
        /// </summary>
        private bool m_tabsSelected = true;
    }
}
