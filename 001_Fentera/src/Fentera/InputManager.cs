/*
 * Turns InControl action sets into per-frame game input. A combat set and a menu set are created
 * lazily with default bindings, then overridden by any bindings saved in PlayerPrefs, and their
 * actions are mirrored into m_buttonActions by InputButton index. Update stamps press and release
 * times in unscaled seconds, copies last frame's axes before computing this frame's, and decides
 * whether a controller or the keyboard and mouse was used. It raises a static event only when that
 * class changes. Callers read through GetAxis and GetTimeSinceButtonPressed, and the Clear methods
 * consume presses by resetting their stamps.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;

namespace Fentera
{
    /// <summary>
    /// Reads the player's combat and menu actions from the active controller and the keyboard and
    /// mouse. Keeps when each button was last pressed and released, the axes of this frame and the
    /// last, and which kind of device the player used last.
    /// </summary>
    public class InputManager : MonoBehaviour, IGlobalSingleton
    {
        /// <summary>
        /// The signature of OnInputDeviceClassChanged handlers, which receive the class just
        /// switched to.
        /// </summary>
        public delegate void InputDeviceClassDelegate(InputDeviceClass a_deviceClass);

        /// <summary>
        /// The menu actions: confirm, back, page and tab buttons, the d-pad, navigation and scroll.
        /// </summary>
        public class MenuActionSet : PlayerActionSet
        {
            public PlayerAction Select;
            public PlayerAction Cancel;
            public PlayerAction F1;
            public PlayerAction F2;
            public PlayerAction F3;
            public PlayerAction Next;
            public PlayerAction Prev;
            public PlayerAction Next2;
            public PlayerAction Prev2;
            public PlayerAction Pause;
            public PlayerAction PendulumLeft;
            public PlayerAction PendulumRight;
            public PlayerAction DPadUp;
            public PlayerAction DPadDown;
            public PlayerAction DPadLeft;
            public PlayerAction DPadRight;
            public PlayerAction MouseSelect;
            public PlayerAction Navigate;
            public PlayerAction NavUp;
            public PlayerAction NavDown;
            public PlayerAction NavLeft;
            public PlayerAction NavRight;
            public PlayerAction ScrollUp;
            public PlayerAction ScrollDown;
            public PlayerAction Inspect;

            public PlayerTwoAxisAction Nav;

            public MenuActionSet() : base()
            {
                // Each action is named after its InputButton member, so renaming the member
                // renames the action.
                Select = CreatePlayerAction(InputButton.Select.ToString());
                Cancel = CreatePlayerAction(InputButton.Cancel.ToString());
                F1 = CreatePlayerAction(InputButton.F1.ToString());
                F2 = CreatePlayerAction(InputButton.F2.ToString());
                F3 = CreatePlayerAction(InputButton.F3.ToString());
                Next = CreatePlayerAction(InputButton.Next.ToString());
                Prev = CreatePlayerAction(InputButton.Prev.ToString());
                Next2 = CreatePlayerAction(InputButton.Next2.ToString());
                Prev2 = CreatePlayerAction(InputButton.Prev2.ToString());
                Pause = CreatePlayerAction(InputButton.Pause.ToString());
                PendulumLeft = CreatePlayerAction(InputButton.PendulumLeft.ToString());
                PendulumRight = CreatePlayerAction(InputButton.PendulumRight.ToString());
                DPadUp = CreatePlayerAction(InputButton.DPadUp.ToString());
                DPadDown = CreatePlayerAction(InputButton.DPadDown.ToString());
                DPadLeft = CreatePlayerAction(InputButton.DPadLeft.ToString());
                DPadRight = CreatePlayerAction(InputButton.DPadRight.ToString());
                MouseSelect = CreatePlayerAction(InputButton.MouseSelect.ToString());
                Navigate = CreatePlayerAction(InputButton.Navigate.ToString());
                NavUp = CreatePlayerAction(InputButton.NavUp.ToString());
                NavDown = CreatePlayerAction(InputButton.NavDown.ToString());
                NavLeft = CreatePlayerAction(InputButton.NavLeft.ToString());
                NavRight = CreatePlayerAction(InputButton.NavRight.ToString());
                ScrollUp = CreatePlayerAction(InputButton.ScrollUp.ToString());
                ScrollDown = CreatePlayerAction(InputButton.ScrollDown.ToString());
                Inspect = CreatePlayerAction(InputButton.Inspect.ToString());

                // Same argument order as the combat Move: left, right, down, up.
                Nav = CreateTwoAxisPlayerAction(NavLeft, NavRight, NavDown, NavUp);
            }

            /// <summary>
            /// Each menu action gets its keyboard or mouse default and its gamepad default.
            /// </summary>
            public static MenuActionSet CreateWithDefaultBindings()
            {
                var actionSet = new MenuActionSet();

                actionSet.Select.AddDefaultBinding(Key.Return);
                actionSet.Select.AddDefaultBinding(InputControlType.Action1); // A / Cross

                actionSet.Cancel.AddDefaultBinding(Key.Escape);
                actionSet.Cancel.AddDefaultBinding(InputControlType.Action2); // B / Circle

                actionSet.F1.AddDefaultBinding(Key.F);
                actionSet.F1.AddDefaultBinding(InputControlType.Action3); // X / Square

                actionSet.F2.AddDefaultBinding(Key.R);
                actionSet.F2.AddDefaultBinding(InputControlType.Action4); // Y / Triangle

                actionSet.F3.AddDefaultBinding(Key.T);
                actionSet.F3.AddDefaultBinding(InputControlType.Back);

                actionSet.Next.AddDefaultBinding(Key.E);
                actionSet.Next.AddDefaultBinding(InputControlType.RightBumper);
                actionSet.Prev.AddDefaultBinding(Key.Q);
                actionSet.Prev.AddDefaultBinding(InputControlType.LeftBumper);

                actionSet.Next2.AddDefaultBinding(Key.PageDown);
                actionSet.Next2.AddDefaultBinding(InputControlType.RightTrigger);
                actionSet.Prev2.AddDefaultBinding(Key.PageUp);
                actionSet.Prev2.AddDefaultBinding(InputControlType.LeftTrigger);

                // Escape is also bound to Cancel, so one Escape press fires both Cancel and Pause.
                actionSet.Pause.AddDefaultBinding(Key.Escape);
                actionSet.Pause.AddDefaultBinding(InputControlType.Start);
                actionSet.Pause.AddDefaultBinding(InputControlType.Menu);
                actionSet.Pause.AddDefaultBinding(InputControlType.Options);

                // The triggers are also bound to Next2 and Prev2, so one pull fires both the
                // pendulum action and the page action.
                actionSet.PendulumLeft.AddDefaultBinding(Key.Z);
                actionSet.PendulumLeft.AddDefaultBinding(InputControlType.LeftTrigger);
                actionSet.PendulumRight.AddDefaultBinding(Key.X);
                actionSet.PendulumRight.AddDefaultBinding(InputControlType.RightTrigger);

                // The arrows and d-pad drive both these DPad actions and the NavUp to NavRight
                // actions below, so each press fires both.
                actionSet.DPadUp.AddDefaultBinding(Key.UpArrow);
                actionSet.DPadUp.AddDefaultBinding(InputControlType.DPadUp);
                actionSet.DPadDown.AddDefaultBinding(Key.DownArrow);
                actionSet.DPadDown.AddDefaultBinding(InputControlType.DPadDown);
                actionSet.DPadLeft.AddDefaultBinding(Key.LeftArrow);
                actionSet.DPadLeft.AddDefaultBinding(InputControlType.DPadLeft);
                actionSet.DPadRight.AddDefaultBinding(Key.RightArrow);
                actionSet.DPadRight.AddDefaultBinding(InputControlType.DPadRight);

                // Only the left mouse button is bound; no gamepad control is.
                actionSet.MouseSelect.AddDefaultBinding(Mouse.LeftButton);

                actionSet.Navigate.AddDefaultBinding(Key.Tab);
                actionSet.Navigate.AddDefaultBinding(InputControlType.LeftStickButton);

                // Menu navigation takes the arrows and the d-pad; the combat Move adds W/A/S/D and
                // the left stick.
                actionSet.NavUp.AddDefaultBinding(Key.UpArrow);
                actionSet.NavUp.AddDefaultBinding(InputControlType.DPadUp);
                actionSet.NavDown.AddDefaultBinding(Key.DownArrow);
                actionSet.NavDown.AddDefaultBinding(InputControlType.DPadDown);
                actionSet.NavLeft.AddDefaultBinding(Key.LeftArrow);
                actionSet.NavLeft.AddDefaultBinding(InputControlType.DPadLeft);
                actionSet.NavRight.AddDefaultBinding(Key.RightArrow);
                actionSet.NavRight.AddDefaultBinding(InputControlType.DPadRight);

                // Scrolling has only gamepad defaults, the right stick pushed up or down; no key
                // scrolls by default.
                actionSet.ScrollUp.AddDefaultBinding(InputControlType.RightStickUp);
                actionSet.ScrollDown.AddDefaultBinding(InputControlType.RightStickDown);

                actionSet.Inspect.AddDefaultBinding(Key.V);
                actionSet.Inspect.AddDefaultBinding(InputControlType.RightStickButton);

                // Lets rebinding listen to controllers that InControl does not recognise.
                actionSet.ListenOptions.IncludeUnknownControllers = true;
                // When the player rebinds, each action keeps at most one binding of each source
                // type, such as key or controller.
                actionSet.ListenOptions.MaxAllowedBindingsPerType = 1;

                return actionSet;
            }
        }

        /// <summary>
        /// The PlayerPrefs keys for the saved bindings; if a key changes, the old save is no longer
        /// found and the defaults apply.
        /// </summary>
        private const string k_combatBindingsKey = "InputManager.CombatBindings";
        private const string k_uiBindingsKey = "InputManager.UIBindings";

        /// <summary>
        /// A stick or trigger has to pass this to count as the player using the controller.
        /// </summary>
        private const float k_controllerActivityThreshold = 0.5f;

        /// <summary>
        /// Static, so it outlives any instance and every reader shares it; it stays keyboard and
        /// mouse until a controller is used.
        /// </summary>
        private static InputDeviceClass s_activeDeviceClass = InputDeviceClass.KeyboardAndMouse;

        /// <summary>
        /// Because the event is static, handlers stay referenced until they unsubscribe, whichever
        /// instance is alive.
        /// </summary>
        public static event InputDeviceClassDelegate OnInputDeviceClassChanged;

        /// <summary>
        /// Set in Awake, and cleared in OnDestroy only by the instance it points to.
        /// </summary>
        public static InputManager Instance { get; private set; }

        private CombatActionSet m_combatActionSet;
        private MenuActionSet m_uiActionSet;
        /// <summary>
        /// One consumer for the manager's whole lifetime, exposed through the ButtonConsumer
        /// property.
        /// </summary>
        private readonly ButtonConsumer m_buttonConsumer = new ButtonConsumer();

        /// <summary>
        /// Indexed by InputButton. A slot stays null until EnsureActionSets fills it, and a button
        /// it does not map stays null for good; Update and GetPlayerAction allow for both.
        /// </summary>
        private readonly PlayerAction[] m_buttonActions = new PlayerAction[(int)InputButton.Count];
        /// <summary>
        /// The unscaled times of each button's last press and release; negative infinity means none
        /// is pending.
        /// </summary>
        private readonly float[] m_buttonPressedTime = new float[(int)InputButton.Count];
        private readonly float[] m_buttonReleasedTime = new float[(int)InputButton.Count];
        /// <summary>
        /// This frame's and last frame's axes, indexed by InputAxis; Update copies the first into
        /// the second before recomputing.
        /// </summary>
        private readonly Vector2[] m_axes = new Vector2[(int)InputAxis.Count];
        private readonly Vector2[] m_lastAxes = new Vector2[(int)InputAxis.Count];
        /// <summary>
        /// Scalar inputs indexed by InputFloat; Update writes only Scroll.
        /// </summary>
        private readonly float[] m_floats = new float[(int)InputFloat.Count];

        /// <summary>
        /// Starts at Awake's time, so the idle count begins when the manager wakes.
        /// </summary>
        private float m_anyButtonDownTime;

        public bool HasInstance
        {
            get { return Instance != null; }
        }

        /// <summary>
        /// Controller while the player last used a gamepad, otherwise keyboard and mouse.
        /// </summary>
        public static InputDeviceClass ActiveDeviceClass
        {
            get { return s_activeDeviceClass; }
        }

        /// <summary>
        /// The gamepad InControl reads; the null device while none is attached.
        /// </summary>
        public static InputDevice ActiveDevice
        {
            get { return InControl.InputManager.ActiveDevice; }
        }

        public CombatActionSet CombatActionSet
        {
            get
            {
                // Creating the sets on first access lets callers read them before the first
                // Update.
                EnsureActionSets();
                return m_combatActionSet;
            }
        }

        /// <summary>
        /// Typed as PlayerActionSet, so the MenuActionSet fields are not visible through this
        /// property.
        /// </summary>
        public PlayerActionSet UIActionSet
        {
            get
            {
                EnsureActionSets();
                return m_uiActionSet;
            }
        }

        public ButtonConsumer ButtonConsumer
        {
            get { return m_buttonConsumer; }
        }

        /// <summary>
        /// Real seconds since the player last pressed any button, used for idle checks.
        /// </summary>
        public float TimeSinceAnyButtonDown
        {
            get { return Now - m_anyButtonDownTime; }
        }

        private static float Now
        {
            // Unscaled, so pausing or slowing time with Time.timeScale does not stretch press
            // timings or the idle count.
            get { return Time.unscaledTime; }
        }

        private void Awake()
        {
            Instance = this;

            // Every stamp starts at negative infinity, so no press counts as pending at startup.
            ClearButtonTimes();
            m_anyButtonDownTime = Now;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }

            if (m_combatActionSet != null)
            {
                // Both sets are destroyed and nulled, so a later EnsureActionSets would build
                // fresh ones.
                m_combatActionSet.Destroy();
                m_combatActionSet = null;
            }

            if (m_uiActionSet != null)
            {
                m_uiActionSet.Destroy();
                m_uiActionSet = null;
            }
        }

        private void OnEnable()
        {
            // On the first enable the sets do not exist yet, so this does nothing;
            // EnsureActionSets applies the enabled state when it builds them.
            SetActionSetsEnabled(true);
        }

        /// <summary>
        /// While disabled nothing reaches the game: the axes read zero and no press is pending.
        /// </summary>
        private void OnDisable()
        {
            SetActionSetsEnabled(false);
            ClearButtonTimes();

            for (int i = 0; i < m_axes.Length; i++)
            {
                m_axes[i] = Vector2.zero;
                m_lastAxes[i] = Vector2.zero;
            }

            for (int i = 0; i < m_floats.Length; i++)
            {
                m_floats[i] = 0.0f;
            }
        }

        private void Update()
        {
            // The code below reads the sets' fields directly, so they must exist first.
            EnsureActionSets();

            float now = Now;
            bool keyboardOrMouseUsed = false;

            for (int i = 0; i < m_buttonActions.Length; i++)
            {
                PlayerAction action = m_buttonActions[i];
                if (action == null)
                {
                    continue;
                }

                // Every press restamps the button and the idle timer, whichever device caused it.
                if (action.WasPressed)
                {
                    m_buttonPressedTime[i] = now;
                    m_anyButtonDownTime = now;

                    // An action may have both key and pad bindings, so its bindings are checked to
                    // see whether a key or mouse button is what is held.
                    if (IsPressedOnKeyboardOrMouse(action))
                    {
                        keyboardOrMouseUsed = true;
                    }
                }

                if (action.WasReleased)
                {
                    m_buttonReleasedTime[i] = now;
                }
            }

            for (int i = 0; i < m_axes.Length; i++)
            {
                // Copied before any axis is rewritten, so GetLastAxis returns exactly last frame's
                // values.
                m_lastAxes[i] = m_axes[i];
            }

            // Example: Move (0.3, -0.8) with Nav (1, 0) gives (1, -0.8), keeping the larger
            // magnitude per component.
            m_axes[(int)InputAxis.Move] = Combine(m_combatActionSet.Move.Value, m_uiActionSet.Nav.Value);
            m_axes[(int)InputAxis.Orbit] = m_combatActionSet.Orbit.Value;
            // Pan is the menu navigation alone, without the combat Move.
            m_axes[(int)InputAxis.Pan] = m_uiActionSet.Nav.Value;

            // Example: right stick up at 0.7 and down at 0 gives Scroll 0.7, which is also stored
            // as the y of the Scroll axis.
            m_floats[(int)InputFloat.Scroll] = m_uiActionSet.ScrollUp.Value - m_uiActionSet.ScrollDown.Value;
            m_axes[(int)InputAxis.Scroll] = new Vector2(0.0f, m_floats[(int)InputFloat.Scroll]);
            // Next2 minus Prev2 goes on x: the right trigger or Page Down pushes it positive, the
            // left trigger or Page Up negative.
            m_axes[(int)InputAxis.TimeDilation] = new Vector2(m_uiActionSet.Next2.Value - m_uiActionSet.Prev2.Value, 0.0f);

            // Mouse movement alone marks keyboard and mouse use, even with no button pressed.
            if (Input.GetAxis("Mouse X") != 0.0f || Input.GetAxis("Mouse Y") != 0.0f)
            {
                keyboardOrMouseUsed = true;
            }

            // Controller use is checked first, so in a frame where both kinds of device are used
            // the controller wins.
            if (IsControllerUsed())
            {
                SetActiveDeviceClass(InputDeviceClass.Controller);
            }
            else if (keyboardOrMouseUsed)
            {
                SetActiveDeviceClass(InputDeviceClass.KeyboardAndMouse);
            }
        }

        /// <summary>
        /// This frame's value of the axis in input space: x right, y up (or forward).
        /// </summary>
        public Vector2 GetAxis(InputAxis a_axis)
        {
            // a_axis must be below InputAxis.Count; a larger value makes the array index throw
            // IndexOutOfRangeException.
            return m_axes[(int)a_axis];
        }

        /// <summary>
        /// Last frame's value of the axis.
        /// </summary>
        public Vector2 GetLastAxis(InputAxis a_axis)
        {
            return m_lastAxes[(int)a_axis];
        }

        /// <summary>
        /// The axis turned into the ground plane of the main camera: x is world x and y is world z.
        /// Without a camera the axis is returned as it is.
        /// </summary>
        public Vector2 GetRelativeAxis(InputAxis a_axis)
        {
            Vector2 axis = GetAxis(a_axis);

            Camera camera = Camera.main;
            if (camera == null)
            {
                return axis;
            }

            Transform cameraTransform = camera.transform;
            Vector3 forward = cameraTransform.forward;
            // Zeroing y keeps movement on the ground when the camera pitches.
            forward.y = 0.0f;
            Vector3 right = cameraTransform.right;
            right.y = 0.0f;

            // Looking straight down leaves no flat forward, so the camera's up stands in for it.
            if (forward.sqrMagnitude < 0.0001f)
            {
                forward = cameraTransform.up;
                forward.y = 0.0f;
            }

            // Normalizing restores the length lost by flattening, so the camera's pitch does not
            // weaken the input.
            forward.Normalize();
            right.Normalize();

            // Example: a camera facing +z and tilted 45 degrees down flattens to forward (0, 0, 1)
            // and right (1, 0, 0), so axis (0, 1) returns (0, 1) and axis (1, 0) returns (1, 0).
            Vector3 world = right * axis.x + forward * axis.y;
            return new Vector2(world.x, world.z);
        }

        public float GetFloat(InputFloat a_float)
        {
            // a_float must be below InputFloat.Count, or the array index throws.
            return m_floats[(int)a_float];
        }

        /// <summary>
        /// Real seconds since the button was last pressed; infinite when it never was or the press
        /// was cleared.
        /// </summary>
        public float GetTimeSinceButtonPressed(InputButton a_button)
        {
            // Example: a press at 10.0 s read at 10.25 s gives 0.25. After a clear, now minus
            // negative infinity gives positive infinity.
            return Now - m_buttonPressedTime[(int)a_button];
        }

        /// <summary>
        /// Consumes the last press, so nothing else sees it.
        /// </summary>
        public void ClearButtonPressed(InputButton a_button)
        {
            // Any caller that compares the time against a window then sees infinity and ignores
            // the press until the next one.
            m_buttonPressedTime[(int)a_button] = float.NegativeInfinity;
        }

        /// <summary>
        /// Consumes the last release, so nothing else sees it.
        /// </summary>
        public void ClearButtonReleased(InputButton a_button)
        {
            m_buttonReleasedTime[(int)a_button] = float.NegativeInfinity;
        }

        /// <summary>
        /// The action a button reads; null for Count.
        /// </summary>
        public PlayerAction GetPlayerAction(InputButton a_button)
        {
            // Both ends are checked because an integer cast to the enum can fall outside it.
            if (a_button < 0 || a_button >= InputButton.Count)
            {
                return null;
            }

            // The sets are built first, so the slot is filled even before the first Update.
            EnsureActionSets();
            return m_buttonActions[(int)a_button];
        }

        /// <summary>
        /// Puts every combat and menu action back on its default bindings.
        /// </summary>
        public void InitDefaultBindings()
        {
            EnsureActionSets();
            // Reset returns each set to its default bindings. Nothing here writes PlayerPrefs, so
            // call SaveBindings to keep the defaults on the next start.
            m_combatActionSet.Reset();
            m_uiActionSet.Reset();
        }

        /// <summary>
        /// Stores the current bindings of both action sets, to be loaded on the next start.
        /// </summary>
        public void SaveBindings()
        {
            EnsureActionSets();
            // Each set is stored under its own key as the string its Save returns, and
            // LoadBindings reads it back.
            PlayerPrefs.SetString(k_combatBindingsKey, m_combatActionSet.Save());
            PlayerPrefs.SetString(k_uiBindingsKey, m_uiActionSet.Save());
        }

        /// <summary>
        /// The action sets read their display names from GlobalStrings, so they are made on first
        /// use rather than in Awake.
        /// </summary>
        private void EnsureActionSets()
        {
            // Both sets are made together, so checking the combat set is enough.
            if (m_combatActionSet != null)
            {
                return;
            }

            m_combatActionSet = CombatActionSet.CreateWithDefaultBindings();
            m_uiActionSet = MenuActionSet.CreateWithDefaultBindings();

            // Saved bindings are loaded over the defaults before the binding handler is attached
            // below.
            LoadBindings();

            // A binding the player sets on the controls screen is kept for the next start.
            m_combatActionSet.ListenOptions.OnBindingAdded = OnBindingAdded;
            m_uiActionSet.ListenOptions.OnBindingAdded = OnBindingAdded;

            // Uses this component's enabled flag, so sets built while it is disabled start
            // disabled.
            SetActionSetsEnabled(enabled);

            // The combat Run action fills the KBMRun slot and ProneFinisher fills the Prone slot;
            // the names differ between the set and the enum.
            m_buttonActions[(int)InputButton.Attack] = m_combatActionSet.Attack;
            m_buttonActions[(int)InputButton.Stun] = m_combatActionSet.Stun;
            m_buttonActions[(int)InputButton.Weapon] = m_combatActionSet.Weapon;
            m_buttonActions[(int)InputButton.Artifact] = m_combatActionSet.Artifact;
            m_buttonActions[(int)InputButton.Prone] = m_combatActionSet.ProneFinisher;
            m_buttonActions[(int)InputButton.Counter] = m_combatActionSet.Counter;
            m_buttonActions[(int)InputButton.Dodge] = m_combatActionSet.Dodge;
            m_buttonActions[(int)InputButton.Companion] = m_combatActionSet.Companion;
            m_buttonActions[(int)InputButton.KBMRun] = m_combatActionSet.Run;
            m_buttonActions[(int)InputButton.Up] = m_combatActionSet.Up;
            m_buttonActions[(int)InputButton.Down] = m_combatActionSet.Down;
            m_buttonActions[(int)InputButton.Left] = m_combatActionSet.Left;
            m_buttonActions[(int)InputButton.Right] = m_combatActionSet.Right;
            m_buttonActions[(int)InputButton.OrbitUp] = m_combatActionSet.OrbitUp;
            m_buttonActions[(int)InputButton.OrbitDown] = m_combatActionSet.OrbitDown;
            m_buttonActions[(int)InputButton.OrbitLeft] = m_combatActionSet.OrbitLeft;
            m_buttonActions[(int)InputButton.OrbitRight] = m_combatActionSet.OrbitRight;

            m_buttonActions[(int)InputButton.Select] = m_uiActionSet.Select;
            m_buttonActions[(int)InputButton.Cancel] = m_uiActionSet.Cancel;
            m_buttonActions[(int)InputButton.F1] = m_uiActionSet.F1;
            m_buttonActions[(int)InputButton.F2] = m_uiActionSet.F2;
            m_buttonActions[(int)InputButton.F3] = m_uiActionSet.F3;
            m_buttonActions[(int)InputButton.Next] = m_uiActionSet.Next;
            m_buttonActions[(int)InputButton.Prev] = m_uiActionSet.Prev;
            m_buttonActions[(int)InputButton.Next2] = m_uiActionSet.Next2;
            m_buttonActions[(int)InputButton.Prev2] = m_uiActionSet.Prev2;
            m_buttonActions[(int)InputButton.Pause] = m_uiActionSet.Pause;
            m_buttonActions[(int)InputButton.PendulumLeft] = m_uiActionSet.PendulumLeft;
            m_buttonActions[(int)InputButton.PendulumRight] = m_uiActionSet.PendulumRight;
            m_buttonActions[(int)InputButton.DPadUp] = m_uiActionSet.DPadUp;
            m_buttonActions[(int)InputButton.DPadDown] = m_uiActionSet.DPadDown;
            m_buttonActions[(int)InputButton.DPadLeft] = m_uiActionSet.DPadLeft;
            m_buttonActions[(int)InputButton.DPadRight] = m_uiActionSet.DPadRight;
            m_buttonActions[(int)InputButton.MouseSelect] = m_uiActionSet.MouseSelect;
            m_buttonActions[(int)InputButton.Navigate] = m_uiActionSet.Navigate;
            m_buttonActions[(int)InputButton.NavUp] = m_uiActionSet.NavUp;
            m_buttonActions[(int)InputButton.NavDown] = m_uiActionSet.NavDown;
            m_buttonActions[(int)InputButton.NavLeft] = m_uiActionSet.NavLeft;
            m_buttonActions[(int)InputButton.NavRight] = m_uiActionSet.NavRight;
            m_buttonActions[(int)InputButton.ScrollUp] = m_uiActionSet.ScrollUp;
            m_buttonActions[(int)InputButton.ScrollDown] = m_uiActionSet.ScrollDown;
            m_buttonActions[(int)InputButton.Inspect] = m_uiActionSet.Inspect;
        }

        /// <summary>
        /// Saved bindings replace the defaults action by action; actions missing from the save keep
        /// their defaults.
        /// </summary>
        private void LoadBindings()
        {
            if (PlayerPrefs.HasKey(k_combatBindingsKey))
            {
                // Load takes the string that SaveBindings wrote.
                m_combatActionSet.Load(PlayerPrefs.GetString(k_combatBindingsKey));
            }

            if (PlayerPrefs.HasKey(k_uiBindingsKey))
            {
                m_uiActionSet.Load(PlayerPrefs.GetString(k_uiBindingsKey));
            }
        }

        private void OnBindingAdded(PlayerAction a_action, BindingSource a_binding)
        {
            // Any single new binding saves both sets in full.
            SaveBindings();
        }

        private void SetActionSetsEnabled(bool a_enabled)
        {
            // The null checks let OnEnable and OnDisable run before the sets exist.
            if (m_combatActionSet != null)
            {
                m_combatActionSet.Enabled = a_enabled;
            }

            if (m_uiActionSet != null)
            {
                m_uiActionSet.Enabled = a_enabled;
            }
        }

        private void ClearButtonTimes()
        {
            // The press and release arrays share one length, InputButton.Count.
            for (int i = 0; i < m_buttonPressedTime.Length; i++)
            {
                m_buttonPressedTime[i] = float.NegativeInfinity;
                m_buttonReleasedTime[i] = float.NegativeInfinity;
            }
        }

        /// <summary>
        /// Per component, the input pushed further wins, so a stick and a key together never go past
        /// one.
        /// </summary>
        private static Vector2 Combine(Vector2 a_first, Vector2 a_second)
        {
            // Example: (0.6, 0) with (-1, 0.2) gives (-1, 0.2); on a tie such as 0.5 against -0.5
            // the first value is kept.
            return new Vector2(
                Mathf.Abs(a_second.x) > Mathf.Abs(a_first.x) ? a_second.x : a_first.x,
                Mathf.Abs(a_second.y) > Mathf.Abs(a_first.y) ? a_second.y : a_first.y);
        }

        private static bool IsPressedOnKeyboardOrMouse(PlayerAction a_action)
        {
            IList<BindingSource> bindings = a_action.Bindings;
            for (int i = 0; i < bindings.Count; i++)
            {
                KeyBindingSource keyBinding = bindings[i] as KeyBindingSource;
                // A key counts only while it is held at this moment.
                if (keyBinding != null && keyBinding.Control.IsPressed)
                {
                    return true;
                }

                MouseBindingSource mouseBinding = bindings[i] as MouseBindingSource;
                // The Mouse value less one is used as Unity's mouse button index, so Mouse.None is
                // ruled out first.
                if (mouseBinding != null && mouseBinding.Control != Mouse.None && Input.GetMouseButton((int)mouseBinding.Control - 1))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsControllerUsed()
        {
            InputDevice device = InControl.InputManager.ActiveDevice;
            // The null device and any device not classed as a controller never count.
            if (device == null || device == InputDevice.Null || device.DeviceClass != InputDeviceClass.Controller)
            {
                return false;
            }

            // Any button pressed this frame counts at once.
            if (device.AnyButtonWasPressed)
            {
                return true;
            }

            // Sticks and the d-pad count every frame they are held past the threshold, but
            // triggers count only on the frame they cross it.
            return Moved(device.LeftStick) || Moved(device.RightStick) || Moved(device.DPad)
                || Pulled(device.LeftTrigger) || Pulled(device.RightTrigger);
        }

        private static bool Moved(TwoAxisInputControl a_stick)
        {
            // Example: with the 0.5 threshold, a stick at (0.3, 0.3), magnitude about 0.42, does
            // not count, while (0.4, 0.4), about 0.57, does.
            return a_stick.Value.magnitude >= k_controllerActivityThreshold;
        }

        private static bool Pulled(InputControl a_trigger)
        {
            // Example: last 0.4 and now 0.6 counts; the next frame at 0.7 with last 0.6 does not,
            // so a trigger held part-way stops claiming the controller.
            return a_trigger.Value >= k_controllerActivityThreshold && a_trigger.LastValue < k_controllerActivityThreshold;
        }

        private static void SetActiveDeviceClass(InputDeviceClass a_deviceClass)
        {
            // An unchanged class returns early, so the event fires only on a real switch.
            if (s_activeDeviceClass == a_deviceClass)
            {
                return;
            }

            s_activeDeviceClass = a_deviceClass;

            if (OnInputDeviceClassChanged != null)
            {
                OnInputDeviceClassChanged(a_deviceClass);
            }
        }
    }
}
