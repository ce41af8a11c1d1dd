using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of the game. Holds the game state components (on this object or its children), switches
/// between them and owns the game's time scale. The static instance is set in Awake and cleared in
/// OnDestroy.
/// </summary>
public class Game : MonoBehaviour
{
    /// <summary>
    /// The store platform the game runs on. None stands for a plain local install.
    /// </summary>
    public enum Platform
    {
        None,
        Steam,
        GOG
    }

    public delegate void GameStateDelegate(GameState a_gameState);

    /// <summary>
    /// Set in the scene for a level started on its own (no card table, no menu stack).
    /// </summary>
    [SerializeField]
    private bool m_isDevRun = false;

    private static Game s_instance = null;
    private static bool s_isDevRun = false;

    private GameState m_activeGameState = null;

    /// <summary>
    /// The first state entered; Restart returns to it.
    /// </summary>
    private GameState m_firstGameState = null;

    private float m_timeScale = 1.0f;
    private float? m_overrideTimeScale = null;

    /// <summary>
    /// Raised after a new game state has been entered.
    /// </summary>
    public GameStateDelegate OnGameStateEntered;

    /// <summary>
    /// Raised when the game is reset (Restart or ClearScene), so statics that point at objects of
    /// the old session are cleared.
    /// </summary>
    public static event Action OnStaticReset;

    public static Game Instance
    {
        get { return s_instance; }
    }

    public static bool IsDevRun
    {
        get { return s_isDevRun; }
    }

    /// <summary>
    /// Seconds since startup, unaffected by the time scale, so waits on it keep running while the
    /// game is paused or slowed.
    /// </summary>
    public static float RealTime
    {
        get { return Time.realtimeSinceStartup; }
    }

    public GameState ActiveGameState
    {
        get { return m_activeGameState; }
    }

    /// <summary>
    /// The game's time scale. It reaches the engine only while no override is set and no menu has
    /// paused the game.
    /// </summary>
    public float TimeScale
    {
        get { return m_timeScale; }
        set
        {
            m_timeScale = value;
            ApplyTimeScale();
        }
    }

    /// <summary>
    /// Replaces the time scale until ClearOverrideTimeScale is called.
    /// </summary>
    public float OverrideTimeScale
    {
        get { return m_overrideTimeScale.HasValue ? m_overrideTimeScale.Value : m_timeScale; }
        set
        {
            m_overrideTimeScale = value;
            ApplyTimeScale();
        }
    }

    /// <summary>
    /// The platform is Steam while the Steam platform is running, otherwise None.
    /// </summary>
    public static Platform GetPlatform()
    {
        if (Fentera.Platform.SteamPlatform.Instance)
        {
            return Platform.Steam;
        }

        return Platform.None;
    }

    private void Awake()
    {
        s_instance = this;
        s_isDevRun = m_isDevRun;

        // The game's text is in the language the platform runs the game in.
        if (LanguageManager.Instance != null)
        {
            LanguageManager.Instance.CurrentLanguage = LanguageManager.TextLanguageToCode(Fentera.Platform.PlatformLocator.GetCurrentPlatform().GetTextLanguage());
        }

        // The saved profiles are read before the first state runs. The most recently saved slot is
        // the one in play; with none saved, a new profile goes in the first slot.
        ProfileManager profileManager = ProfileManager.Instance;
        if (profileManager != null)
        {
            profileManager.LoadAsync();
            if (!profileManager.LoadMostRecentSave())
            {
                profileManager.SetPlayerProfile(-1);
            }
        }
    }

    private void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    /// <summary>
    /// Leaves the active state and enters the state of type T found on this object or its
    /// children. Asking for the state that is already active does nothing, so a state is never
    /// entered twice in a row.
    /// </summary>
    public void SetActiveGameState<T>() where T : GameState
    {
        T gameState = GetComponentInChildren<T>(true);
        if (gameState == null)
        {
            Debug.LogError("Game state " + typeof(T).Name + " not found under " + name);
            return;
        }

        SetActiveGameState(gameState);
    }

    private void SetActiveGameState(GameState a_gameState)
    {
        if (a_gameState == m_activeGameState)
        {
            return;
        }

        GameState previous = m_activeGameState;
        m_activeGameState = a_gameState;

        if (previous != null)
        {
            previous.Exit();
        }

        if (m_firstGameState == null)
        {
            m_firstGameState = a_gameState;
        }

        Debug.Log("Game state: " + a_gameState.GetType().Name);

        a_gameState.Enter();

        // A state may switch again while entering; only the state still active is announced.
        if (OnGameStateEntered != null && m_activeGameState == a_gameState)
        {
            OnGameStateEntered(a_gameState);
        }
    }

    public void ClearOverrideTimeScale()
    {
        m_overrideTimeScale = null;
        ApplyTimeScale();
    }

    /// <summary>
    /// Ends the current run as a forfeit. On the map the player dies at once; in combat the
    /// encounter fails and the level-out reads the forfeit flag.
    /// </summary>
    public void Forfeit()
    {
        Player player = Player.Instance;
        player.Forfeit = true;

        if (m_activeGameState is GameState_Level_Play || m_activeGameState is GameState_Level_Pause)
        {
            if (m_activeGameState is GameState_Level_Pause)
            {
                SetActiveGameState<GameState_Level_Play>();
            }

            if (CombatEncounter.Instance != null && CombatEncounter.OnFailed != null)
            {
                CombatEncounter.OnFailed(CombatEncounter.Instance);
            }
        }
        else
        {
            if (Encounter.Instance != null)
            {
                Encounter.Instance.StopBehaviour();
            }

            player.Die(PlayerDeathType.Forfeit);
        }
    }

    /// <summary>
    /// Resets the session and returns to the first game state, keeping the loaded profile.
    /// </summary>
    public void Restart()
    {
        ResetSession();
        EnterFirstGameState();
    }

    /// <summary>
    /// Resets the session, unloads the profile and enters GameState_Profile, where another user
    /// picks a profile before the game starts again.
    /// </summary>
    public void ClearScene()
    {
        ResetSession();

        if (ProfileManager.Instance != null)
        {
            ProfileManager.Instance.UnloadProfile();
        }

        SetActiveGameState<GameState_Profile>();
    }

    /// <summary>
    /// Leaves the active state, stops every state's coroutines, empties the menu stacks, resets
    /// the time scale and raises OnStaticReset.
    /// </summary>
    private void ResetSession()
    {
        GameState previous = m_activeGameState;
        m_activeGameState = null;
        if (previous != null)
        {
            previous.Exit();
        }

        GameState[] gameStates = GetComponentsInChildren<GameState>(true);
        for (int i = 0; i < gameStates.Length; ++i)
        {
            gameStates[i].StopAllCoroutines();
        }

        if (MenuManager.Instance != null)
        {
            MenuManager.Instance.Clear();
        }

        if (Encounter.Instance != null)
        {
            Encounter.Instance.StopBehaviour();
        }

        m_overrideTimeScale = null;
        m_timeScale = 1.0f;
        ApplyTimeScale();

        if (OnStaticReset != null)
        {
            OnStaticReset();
        }
    }

    private void EnterFirstGameState()
    {
        if (m_firstGameState != null)
        {
            SetActiveGameState(m_firstGameState);
        }
        else
        {
            SetActiveGameState<GameState_Start>();
        }
    }

    /// <summary>
    /// A paused game keeps the engine at zero; MenuManager restores the scale when it unpauses.
    /// </summary>
    internal void ApplyTimeScale()
    {
        if (MenuManager.Instance != null && MenuManager.Instance.Paused)
        {
            return;
        }

        Time.timeScale = m_overrideTimeScale.HasValue ? m_overrideTimeScale.Value : m_timeScale;
    }
}
