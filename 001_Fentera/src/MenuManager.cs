using System;
using System.Collections.Generic;
using InControl;
using UnityEngine;

/// <summary>
/// Keeps one menu stack per priority and the menus that the game reaches by name. Push and pop
/// refuse while the menu involved is still transitioning, so callers retry once per frame until
/// they are accepted. The static instance is set in Awake and cleared in OnDestroy.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public enum StackPriority
    {
        Primary,
        Dialogue
    }

    /// <summary>
    /// The controller tutorial dialogue for one controller style.
    /// </summary>
    [Serializable]
    public class ControlTutorial
    {
        public InputDeviceStyle Style;
        public Dialogue Prefab;
    }

    [SerializeField]
    private Transform m_dialogueRoot = null;
    [SerializeField]
    private PauseMenuManager m_pauseMenuManager = null;

    [SerializeField]
    private Menu m_mapMenu = null;
    [SerializeField]
    private Menu m_mapViewMenu = null;
    [SerializeField]
    private Menu m_encounterMenu = null;
    [SerializeField]
    private Menu m_combatTaskMenu = null;
    [SerializeField]
    private Menu m_activationMenu = null;
    [SerializeField]
    private Menu m_scoreMenu = null;
    [SerializeField]
    private Menu m_bossBattleLoadoutMenu = null;
    [SerializeField]
    private Menu m_deckBuilderSelectModeMenu = null;
    [SerializeField]
    private Menu m_modConfigMenu = null;

    /// <summary>
    /// Tutorials for controllers, by style; the first entry stands in for styles not listed.
    /// </summary>
    [SerializeField]
    private ControlTutorial[] m_controllerTutorials = new ControlTutorial[0];
    [SerializeField]
    private Dialogue m_keyboardTutorial = null;

    private static MenuManager s_instance = null;

    private MenuStack[] m_stacks;
    private bool m_paused = false;

    public static MenuManager Instance
    {
        get { return s_instance; }
    }

    public Transform DialogueRoot
    {
        get { return m_dialogueRoot != null ? m_dialogueRoot : transform; }
    }

    public PauseMenuManager PauseMenuManager
    {
        get { return m_pauseMenuManager; }
    }

    public Menu MapMenu { get { return m_mapMenu; } }
    public Menu MapViewMenu { get { return m_mapViewMenu; } }
    public Menu EncounterMenu { get { return m_encounterMenu; } }
    public Menu CombatTaskMenu { get { return m_combatTaskMenu; } }
    public Menu ActivationMenu { get { return m_activationMenu; } }
    public Menu ScoreMenu { get { return m_scoreMenu; } }
    public Menu BossBattleLoadoutMenu { get { return m_bossBattleLoadoutMenu; } }
    public Menu DeckBuilderSelectModeMenu { get { return m_deckBuilderSelectModeMenu; } }
    public Menu ModConfigMenu { get { return m_modConfigMenu; } }

    /// <summary>
    /// True while any stack is transitioning.
    /// </summary>
    public bool IsTransitioning
    {
        get
        {
            for (int i = 0; i < m_stacks.Length; ++i)
            {
                if (m_stacks[i].IsTransitioning)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// True while a menu that pauses the game is on a stack.
    /// </summary>
    public bool Paused
    {
        get { return m_paused; }
    }

    private void Awake()
    {
        s_instance = this;

        int stackCount = Enum.GetValues(typeof(StackPriority)).Length;
        m_stacks = new MenuStack[stackCount];
        for (int i = 0; i < stackCount; ++i)
        {
            m_stacks[i] = new MenuStack();
        }
    }

    private void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    private void Update()
    {
        for (int i = 0; i < m_stacks.Length; ++i)
        {
            m_stacks[i].Update();
        }
    }

    public MenuStack GetStack(StackPriority a_priority)
    {
        return m_stacks[(int)a_priority];
    }

    /// <summary>
    /// The top menu of the stack, or null when it is empty.
    /// </summary>
    public Menu CurrentMenu(StackPriority a_priority)
    {
        return GetStack(a_priority).CurrentMenu();
    }

    public bool StackContains(Menu a_menu)
    {
        return a_menu != null && GetStack(a_menu.Priority).Contains(a_menu);
    }

    /// <summary>
    /// Pushes a_menu onto its stack and shows it. False when refused; a null menu is refused.
    /// </summary>
    public bool Push(Menu a_menu)
    {
        if (a_menu == null)
        {
            Debug.LogError("MenuManager.Push: no menu");
            return false;
        }

        bool accepted = GetStack(a_menu.Priority).Push(a_menu);
        UpdatePaused();
        return accepted;
    }

    /// <summary>
    /// Pops the top menu of the stack. False when refused.
    /// </summary>
    public bool Pop(StackPriority a_priority)
    {
        bool accepted = GetStack(a_priority).Pop();
        UpdatePaused();
        return accepted;
    }

    /// <summary>
    /// Pops every menu of the stack. False when refused.
    /// </summary>
    public bool PopAll(StackPriority a_priority)
    {
        bool accepted = GetStack(a_priority).PopAll();
        UpdatePaused();
        return accepted;
    }

    /// <summary>
    /// Pops every menu of every stack. False when any stack refuses; the others are still
    /// emptied.
    /// </summary>
    public bool PopAll()
    {
        bool accepted = true;
        for (int i = 0; i < m_stacks.Length; ++i)
        {
            accepted &= m_stacks[i].PopAll();
        }
        UpdatePaused();
        return accepted;
    }

    /// <summary>
    /// Replaces the top menu of a_menu's stack with a_menu. False when refused.
    /// </summary>
    public bool PopAndPush(Menu a_menu)
    {
        bool accepted = GetStack(a_menu.Priority).PopAndPush(a_menu);
        UpdatePaused();
        return accepted;
    }

    /// <summary>
    /// Empties every stack at once, without waiting for transitions.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < m_stacks.Length; ++i)
        {
            m_stacks[i].Clear();
        }
        UpdatePaused();
    }

    /// <summary>
    /// The controller tutorial for the device's style when a_isController, otherwise the keyboard
    /// tutorial; null when none is set.
    /// </summary>
    public Dialogue GetControlTutorialPrefab(InputDevice a_device, bool a_isController)
    {
        if (!a_isController)
        {
            return m_keyboardTutorial;
        }

        if (m_controllerTutorials == null || m_controllerTutorials.Length == 0)
        {
            return null;
        }

        InputDeviceStyle style = a_device != null ? a_device.DeviceStyle : InputDeviceStyle.Unknown;
        for (int i = 0; i < m_controllerTutorials.Length; ++i)
        {
            if (m_controllerTutorials[i].Style == style)
            {
                return m_controllerTutorials[i].Prefab;
            }
        }

        return m_controllerTutorials[0].Prefab;
    }

    /// <summary>
    /// Stops time and pauses the sound while a pausing menu is on a stack, and gives the game its
    /// time scale back when the last one is gone.
    /// </summary>
    private void UpdatePaused()
    {
        bool paused = false;
        for (int i = 0; i < m_stacks.Length && !paused; ++i)
        {
            List<Menu> menus = m_stacks[i].Stack;
            for (int j = 0; j < menus.Count; ++j)
            {
                if (menus[j] != null && menus[j].PausesGame)
                {
                    paused = true;
                    break;
                }
            }
        }

        if (paused == m_paused)
        {
            return;
        }

        m_paused = paused;

        if (m_paused)
        {
            Time.timeScale = 0.0f;
        }
        else if (Game.Instance != null)
        {
            Game.Instance.ApplyTimeScale();
        }
        else
        {
            Time.timeScale = 1.0f;
        }

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.Pause(m_paused);
        }
    }
}
