/*
 * Owns the lifetime of the Steamworks API. It checks the native library, relaunches through Steam
 * when Steam requires it, initialises the API, pumps Steam callbacks every frame and shuts the API
 * down only when the application quits. The static Initialised flag, which other code polls before
 * calling Steam, needs both a registered instance and a successful init. It also exposes overlay
 * helpers for web pages and the store, plus a settable overlay-activation handler.
 */
using System;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;


public class SteamManager : MonoBehaviour, IGlobalSingleton
{
    /// <summary>
    /// The Steam App ID of this game.
    /// </summary>
    private const uint SteamAppId = 0u;

    /// <summary>
    /// An Instance of the SteamManager
    /// </summary>
    public static SteamManager m_instance;

    /// <summary>
    /// Whether or not the manager has been initialized
    /// </summary>
    private static bool m_initialized = false;

    /// <summary>
    /// Whether or not we are currently quitting the application.
    /// </summary>
    private bool m_isQuitting = false;

    /// <summary>
    /// Responds to updates to the in-game Overlay.
    /// </summary>
    public delegate void OnOverlayActivatedHandler(bool a_active);

    /// <summary>
    /// Responds to updates to the in-game Overlay.
    /// </summary>
    private OnOverlayActivatedHandler m_onOverlayActivated; 

    /// <summary>
    /// Returns whether or not the SteamManager has been initiated.
    /// </summary>
    public static bool Initialised
    {
        get
        {
            // Both parts are needed because the init flag is static and outlives the instance, so
            // a destroyed manager stops reporting Steam as ready even though the API was
            // initialised.
            return m_instance != null && m_initialized;
        }
    }

    /// <summary>
    /// Callable from within OnOverlayActivated
    /// </summary>
    public OnOverlayActivatedHandler OnOverlayActivated
    {
        get { return m_onOverlayActivated; }
        set { m_onOverlayActivated = value; }
    }

    #region Unity Lifecycle
    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // Awake runs before any Start, so the instance is registered before Initialised can turn
        // true.
        m_instance = this;
    }

    /// <summary>
    /// Start
    /// </summary>
    private void Start()
    {
        // Once the API is up, any later manager skips the whole setup, since the flag is static.
        if(m_initialized)
        {
            return;
        }

        // Failed version checks are only logged; startup still continues to the restart check and
        // init.
        if(Packsize.Test() == false)
        {
            Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
        }

        if(DllCheck.Test() == false)
        {
            Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
        }


        // A missing native library surfaces as a DllNotFoundException from the first Steam call,
        // and the game quits.
        try
        {
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
            // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
            if(SteamAPI.RestartAppIfNecessary(new AppId_t(SteamAppId)))
            {
                Debug.LogError("[Steamworks.NET] Steam is not running or the game has not been started through steam. Restarting through steam\n", this);
                Application.Quit();
                return;
            }
        }
        catch(System.DllNotFoundException e)
        {
            Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);
            Application.Quit();
            return;
        }

        // Initializes the Steamworks API.
        // If this returns false then this indicates one of the following conditions:
        // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
        // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline language="plain"]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the steam_appid.txt file.
        // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
        // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
        // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
        // Valve's documentation for this is located here:
        // https://partner.steamgames.com/documentation/bootstrap_error
        m_initialized = SteamAPI.Init();
        // A failed init is logged both as an error and as an exception, then the application quits
        // with Initialised still false.
        if(!m_initialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);

            Exception ex = new Exception("[Steamworks.NET] SteamAPI_Init() failed.");
            Debug.LogException(ex);

            Application.Quit();
            return;
        }
    }

    /// <summary>
    /// OnEnable
    /// </summary>
    private void OnEnable()
    {
        // Re-registers this component if no instance is set, such as after the previous one was
        // destroyed.
        if(m_instance == null)
        {
            m_instance = this;
        }

        if(!m_initialized)
        {
            return;
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // Callbacks are only pumped after a successful init; without this per-frame call, Steam
        // callbacks are never delivered.
        if(!m_initialized)
        {
            return;
        }

        // Run Steam client callbacks
        SteamAPI.RunCallbacks();
    }

    /// <summary>
    /// OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        // Only the registered instance may clear the reference or shut Steam down, so destroying a
        // duplicate leaves the API running.
        if(m_instance != this)
        {
            return;
        }

        m_instance = null;

        // Shutdown happens only during application quit, which Unity signals through
        // OnApplicationQuit before destroying objects; destroying the manager mid-game leaves
        // Steam initialised.
        if(m_isQuitting == false)
        {
            return;
        }

        SteamAPI.Shutdown();
    }

	/// <summary>
	/// OnApplicationQuit
	/// </summary>
    private void OnApplicationQuit()
    {
        m_isQuitting = true;
    }
    #endregion

    /// <summary>
    /// Shows the provided URL in the Valve in-game overlay.
    /// </summary>
    public void ShowURLInOverlay(string a_url)
    {
        SteamFriends.ActivateGameOverlayToWebPage(a_url);
    }

    /// <summary>
    /// Shows the Valve in-game store, with the provided appID pre-fetched.
    /// </summary>
    public void OpenStore(int a_appId)
    {
        // The int app ID is reinterpreted as unsigned, and the overlay opens the store page with
        // the item added to the cart.
        SteamFriends.ActivateGameOverlayToStore(new AppId_t((uint)a_appId), EOverlayToStoreFlag.k_EOverlayToStoreFlag_AddToCartAndShow);
    }

	/// <summary>
	/// Called when the overlay is activated
	/// </summary>
    private void OverlayActivated(GameOverlayActivated_t callback)
    {
        if(OnOverlayActivated != null)
        {
            // Steam reports the overlay state as a number, and any nonzero value means active.
            OnOverlayActivated(callback.m_bActive != 0);
        }
    }

    /// <summary>
    /// True if the manager has an instance
    /// </summary>
    public bool HasInstance { get { return m_instance != null; } }
}
