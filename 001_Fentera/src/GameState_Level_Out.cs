/*
 * Runs the exit from a level back to the card table. Startup first stops profiling. Outside dev
 * runs it pushes the default menu and a death menu chosen from the player's state, and posts music
 * and analytics. It then waits for the player's level-out action, awaits the static OnCleanup
 * hook, and hands DoOnPostCleanupComplete to OnPostCleanup as a continuation.
 * OnPostCleanupComplete plays the wormhole, unloads the environment and combat scenes, loads the
 * card table, restores lights, cards and cameras, fades back and reports the death type through
 * OnComplete. The three static hooks are shared with other code and are cleared when this object
 * is destroyed.
 */
using System;
using System.Collections;
using Fentera.Cameras;
using Fentera.EnvironmentalStates;
using Fentera.Graphics;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameState_Level_Out : GameState, ITransition
{
    [SerializeField]
    private Menu m_defaultMenu;

    [SerializeField]
    private AudioListener m_cardTableAudioListener;

    [SerializeField]
    private Camera m_cardTable3DUICamera;

    [SerializeField]
    private Camera m_combat3DUICamera;

    [SerializeField]
    private Menu m_deathWoundsMenu;

    [SerializeField]
    private Menu m_deathForfeitMenu;

    private Menu m_failMenu;

    /// <summary>
    /// Derived fresh from the player on every read, so later reads can differ from the value
    /// Startup caches. Health at or below zero is checked before Forfeit, so a player with 0 health
    /// who also forfeited counts as Combat. Only when neither holds is the result None.
    /// </summary>
    private PlayerDeathType DeathType
    {
        get
        {
            if (Player.Instance.Health.Get() <= 0.0f)
            {
                return PlayerDeathType.Combat;
            }

            if (Player.Instance.Forfeit == true)
            {
                return PlayerDeathType.Forfeit;
            }

            return PlayerDeathType.None;
        }
    }

    /// <summary>
    /// These hooks are static, so a handler assigned before this state runs is picked up here.
    /// OnDestroy nulls all three so no handler stays attached after this object is gone.
    /// </summary>
    public static OnCleanupDelegate OnCleanup { get; set; }
    public static Action<Action> OnPostCleanup { get; set; }
    public static OnCompleteDelegate OnComplete { get; set; }

    public delegate void DealerDefeatedDelegate();

    public delegate IEnumerator LevelOutDelegate();

    public delegate IEnumerator OnCleanupDelegate(ITransition a_transition);

    public delegate void OnCompleteDelegate(PlayerDeathType a_deathType);

    private void OnDestroy()
    {
        OnCleanup = null;
        OnPostCleanup = null;
        OnComplete = null;
    }

    protected override void OnEnter()
    {
        Debug.Log("GameState_Level_Out.OnEnter");
        // The cursor stays disabled for the whole exit sequence and is re-enabled in OnExit.
        UIInputManager.DisableCursor = true;

        StartCoroutine(Startup());
    }

    protected override void OnExit()
    {
        Debug.Log("GameState_Level_Out.OnExit");
        UIInputManager.DisableCursor = false;
    }

    private IEnumerator Startup()
    {
        if (PerformanceAnalytics.Instance)
        {
            PerformanceAnalytics.Instance.StopProfiling();
        }

        if (Game.IsDevRun == false)
        {
            // Push returns false while the menu manager cannot take the menu, so this retries once
            // per frame until it succeeds.
            while (MenuManager.Instance.Push(m_defaultMenu) == false)
            {
                yield return null;
            }

            m_failMenu = null;
            // Cached once so the fail menu, music and analytics all use the same result even if
            // the player's state changes during the yields below.
            var deathType = DeathType;

            switch (deathType)
            {
                case PlayerDeathType.Combat:
                case PlayerDeathType.Wounds:
                {
                    m_failMenu = m_deathWoundsMenu;
                    break;
                }
                case PlayerDeathType.Forfeit:
                {
                    m_failMenu = m_deathForfeitMenu;
                    break;
                }
            }

            // With None no fail menu is set, and only the default menu is shown.
            if (m_failMenu != null)
            {
                while (MenuManager.Instance.Push(m_failMenu) == false)
                {
                    yield return null;
                }
            }
            // Passes true only when the player survived.
            EncounterMusicManager.Instance.PostCombat(deathType == PlayerDeathType.None);


            if (deathType == PlayerDeathType.None)
            {
                Analytics.PostCombatSuccess();
            }
            else
            {
                Analytics.PostCombatFailure();
            }
        }

        var playerController = PlayerController.Instance;

        if (playerController != null)
        {
            // Polls once per frame until the player's actor no longer runs an IActionLevelOut, so
            // cleanup starts only after that action has ended.
            var playerActor = playerController.GetComponent<Actor>();
            
            // wait for end of level out action
            while (playerActor.GetRunningAction<IActionLevelOut>() != null)
            {
                yield return null;
            }
        }

        if (OnCleanup != null)
        {
            // Runs the cleanup hook as a nested coroutine with this state as its ITransition; the
            // sequence resumes only when that coroutine finishes.
            yield return StartCoroutine(OnCleanup(this));
        }
        
        // The handler receives DoOnPostCleanupComplete as its continuation. The rest of the exit
        // runs only when the handler invokes it, so a handler that never calls it stalls the
        // transition here.
        if (OnPostCleanup != null)
        {
            OnPostCleanup(DoOnPostCleanupComplete);
        }
        else
        {
            // Without a post-cleanup hook the continuation is called directly.
            DoOnPostCleanupComplete();
        }
    }

    private void DoOnPostCleanupComplete()
    {
        StartCoroutine(OnPostCleanupComplete());
    }

    private IEnumerator OnPostCleanupComplete()
    {
        // Turned on for the whole transition and turned off again only at the end of this
        // coroutine.
        VsyncManager.SyncToRefreshOverrride = true;

        var deckManager = DeckManager.Instance;
        var postTrigger = Voice.Trigger.None;

        // A death switches the wormhole to its dark style before it is shown.
        if (DeathType != PlayerDeathType.None)
        {
            UI3D.Instance.Wormhole.SetStyle(MeshWormhole.WormholeStyle.Dark);
        }

        // The pre-wormhole mesh runs in parallel. The 0.5 second wait gives it a head start before
        // the wormhole transition itself is awaited.
        StartCoroutine(UI3D.Instance.Wormhole.DisplayPreWormholeMesh());
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(UI3D.Instance.BeginWormholeTransition(MeshWormhole.Direction.Out, PlayerCamera.Instance.CameraFadeComponent));
        yield return UI3D.Instance.FadeMeshWormholeIn();

        if (CardCamera.Instance)
        {
            CardCamera.Instance.UsePlayerCamera = false;
        }

        yield return null; // let camera update after setting UsePlayerCamera

        // prep card table for 3D voice if required
        if (!Game.IsDevRun && m_cardTableAudioListener != null)
        {
            m_combat3DUICamera.gameObject.SetActive(false);
            m_cardTable3DUICamera.gameObject.SetActive(true);
        }

        // Destroy Dungeon Stuff        
        var unload = EnvironmentStateManager.Instance.UnloadStateScene();

        // A null result means there is nothing to wait on; a non-null one is yielded so Unity
        // waits for it.
        if (unload != null)
        {
            yield return unload;
        }

        // Unloads the scene LevelManager recorded as last loaded and polls isDone once per frame.
        var combat = SceneManager.UnloadSceneAsync(LevelManager.Instance.LastLoadedSceneName);

        while (combat.isDone == false)
        {
            yield return null;
        }

        // The asset bundle is released only after its scene has finished unloading.
        AssetBundleManager.Instance.UnloadAssetBundle(LevelManager.Instance.LastLoadedSceneAssetBundle, false, true);
        yield return null;
        InputHintsUI.StopActiveHint();

        // Stops vibration on every InControl device, skipping null entries.
        foreach (var device in InControl.InputManager.Devices)
        {
            if (device != null)
                device.StopVibration();
        }

        // The loader's enumerator is stepped by hand and each yielded value is forwarded, so it
        // runs inside this coroutine rather than as a separately started one. A null enumerator
        // skips this step.
        var cardTableLoad = CardTableLoader.Instance.LoadRoutine();

        if (cardTableLoad != null)
        {
            while (cardTableLoad.MoveNext())
            {
                yield return cardTableLoad.Current;
            }
        }

        yield return null; // wait for BeginGame

        Trap.LevelHasTraps = false;
        Game.Instance.TimeScale = 1.0f;

        if (Game.IsDevRun == false)
        {
            var defaultLights = UI3D.Instance.DefaultLights;
            var actionLights = UI3D.Instance.ActionLights;

            if (defaultLights != null)
            {
                defaultLights.gameObject.SetActive(true);
            }

            actionLights.gameObject.SetActive(false);
        }

        yield return null; // wait for lights to be enabled first - player protection

        var uiModels = UIModels.Instance;

        if (uiModels)
        {
            uiModels.Show();
        }

        deckManager.HideDecksAndSpreads(false);

        yield return null; // wait for hide

        Dealer.Instance.PlayAnimation(Dealer.Animation.Idle);

        yield return null; // wait for animation to start

        if (CaravanEnvironmentStateManager.Instance != null)
        {
            CaravanEnvironmentStateManager.Instance.Show();
        }

        if (Game.IsDevRun == false)
        {
            LightingManager.Instance.Preset_CaravanOff.TriggerOff();

            if (DeathType == PlayerDeathType.None)
            {
                // On a survived level, each encounter card refreshes its revealed look and is
                // snapped with zero duration to the combat intro container's layout. The later
                // RepositionCards(1.5f) on the encounter container therefore starts from that
                // position.
                for (int i = 0; i < deckManager.EncounterContainer.Cards.Count; i++)
                {
                    var card = deckManager.EncounterContainer.Cards[i];
                    var encounterCard = card as EncounterCard;

                    if (encounterCard != null)
                    {
                        encounterCard.UpdateRevealedAppearance();
                    }

                    var a_data = new CardContainer.ArrangeData();
                    a_data.Card = card;
                    a_data.Cards = deckManager.EncounterContainer.Cards;
                    a_data.Parent = deckManager.CombatIntroContainer.transform;
                    a_data.Layout = deckManager.CombatIntroContainer.Layout;
                    a_data.Duration = 0.0f;
                    CardContainer.ArrangeCard(a_data);
                }
            }
            else
            {
                // After a death the cards go straight to their encounter container positions.
                deckManager.EncounterContainer.RepositionCards();
            }

            deckManager.FriendlyContainer.RepositionCards();
            deckManager.EnemyContainer.RepositionCards();
            deckManager.DisplayContainer.RepositionCards();
            deckManager.StatHand.ShowHand(false);
            deckManager.StatHand.Container.RepositionCards();
            deckManager.StatHand.RefreshStatHand();
            yield return null; // wait for destroy

            // Spawner cards are returned only after the one-frame wait that follows the
            // repositioning.
            deckManager.ReturnSpawnerCards(DeckManager.Instance.EnemyContainer);
            deckManager.ReturnSpawnerCards(DeckManager.Instance.FriendlyContainer);
        }

        // The exit-combat camera added here is removed, with arguments 2.0 and 0.0, after the
        // wormhole fades out below.
        CardCamera.Instance.Add(CardCamera.Instance.ExitCombatCamera);
        yield return null; // wait for camera to switch

        if (Game.IsDevRun == false)
        {
            UI2D.Instance.UICamera.enabled = true;
            UI3D.Instance.UICamera.enabled = true;

            if (Voice.Instance != null && postTrigger != Voice.Trigger.None)
            {
                Voice.Instance.PostTrigger(postTrigger);
            }
        }

        // clear out preload data from all ai refs
        foreach (var aiRef in AssetManager.Instance.AIRefs.Assets)
        {
            aiRef.ClearPreload();
        }

        yield return UI3D.Instance.FadeMeshWormholeOut(UI3D.Instance.UICameraFade);

        CardCamera.Instance.Remove(CardCamera.Instance.ExitCombatCamera, 2.0f, 0.0f);

        // Only a survived level triggers the portal effect, the dealer's outro and the 1.5
        // argument reposition of the encounter cards.
        if (DeathType == PlayerDeathType.None)
        {
            Encounter.Instance.Card.TriggerEffect("exit_combat_portal");

            Dealer.Instance.PlayAnimation(Dealer.Animation.CombatOutro);
            deckManager.EncounterContainer.RepositionCards(1.5f);
        }

        // wait for Combat buildup to trigger and move into view
        while (CardCamera.Instance.IsActiveCameraBlending || deckManager.EncounterContainer.IsTransitioning())
        {
            yield return null;
        }

        if (OnComplete != null)
        {
            // OnComplete receives the death type as it reads at this point.
            OnComplete(DeathType);
        }

        VsyncManager.SyncToRefreshOverrride = false;
       
    }

    #region Transition

    /// <summary>
    /// Always false, so WaitForSeconds below always waits the full time.
    /// </summary>
    public bool Skip
    {
        get { return false; }
    }

    /// <summary>
    /// Waits in scaled game time. For example, with a_time 2 and Time.time 10 at the start, it
    /// yields each frame until Time.time reaches 12.
    /// </summary>
    public IEnumerator WaitForSeconds(float a_time)
    {
        float time = Time.time;

        while (Skip == false && (Time.time - time) < a_time)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Always true, so this state never holds a transition back.
    /// </summary>
    public bool CanProceed
    {
        get { return true; }
    }
    #endregion
}
