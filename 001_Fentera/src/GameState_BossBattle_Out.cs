/*
 * Returns from a boss battle to the card table. Startup pushes the default menu, reads the outcome
 * from player health and the forfeit flag, shows a fail menu and background transitions on defeat,
 * posts analytics, waits for level-out actions and runs the static OnCleanup coroutine. It then
 * fades to black and hands control to OnPostCleanup, whose handler has to call the supplied
 * callback for the return to continue; with no handler set, it continues directly.
 * OnPostCleanupComplete reloads the card table, restores lights, UI and cameras, pops menus,
 * unloads the combat scene and passes the death type to OnComplete.
 */
using Fentera.Cameras;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameState_BossBattle_Out : GameState, ITransition
{
	[UnityEngine.SerializeField] private Menu m_defaultMenu;
	[UnityEngine.SerializeField] private AudioListener m_cardTableAudioListener;
	[UnityEngine.SerializeField] private Camera m_cardTable3DUICamera;
	[UnityEngine.SerializeField] private Camera m_combat3DUICamera;
	[UnityEngine.SerializeField] private Menu m_deathWoundsMenu;
	[UnityEngine.SerializeField] private Menu m_deathForfeitMenu;
	[UnityEngine.SerializeField] private Transition m_blackBackgroundTransition;
	[UnityEngine.SerializeField] private Transition m_bleedTransition;

	public static DealerDefeatedDelegate OnDealerDefeated { get; set; }
	public static OnCleanupDelegate OnCleanup { get; set; }
	public static Action<Action> OnPostCleanup { get; set; }
	public static OnCompleteDelegate OnComplete { get; set; }

	private Menu m_failMenu;
	private PlayerDeathType m_deathType;
	/// <summary>
	/// Combat wins over Forfeit. Example: health 0 with the forfeit flag set gives Combat. This
	/// getter returns only Combat, Forfeit or None.
	/// </summary>
	private PlayerDeathType DeathType
	{
		get
		{
			if (Player.Instance.Health.Get() <= 0.0f)
			{
				return PlayerDeathType.Combat;
			}
			else if (Player.Instance.Forfeit)
			{
				return PlayerDeathType.Forfeit;
			}
			return PlayerDeathType.None;
		}
	}

	protected override void OnEnter()
	{
		Debug.Log("GameState_BossBattle_Out.OnEnter");
		UIInputManager.DisableCursor = true;
		StartCoroutine(Startup());
	}

	protected override void OnExit()
	{
		Debug.Log("GameState_BossBattle_Out.OnExit");
		UIInputManager.DisableCursor = false;
	}

	private IEnumerator Startup()
	{
		if (PerformanceAnalytics.Instance)
		{
			PerformanceAnalytics.Instance.StopProfiling();
		}

		while (!MenuManager.Instance.Push(m_defaultMenu))
		{
			yield return null;
		}

		m_failMenu = null;
		// Cached at the start and used for the waits and OnComplete. OnPostCleanupComplete also
		// reads the getter again to decide on the sunset state.
		m_deathType = DeathType;

		switch (m_deathType)
		{
			case PlayerDeathType.Combat:
			// Combat and Wounds share the wounds menu. None leaves m_failMenu null, which skips
			// the fail menu, the transitions and the extra fades.
			case PlayerDeathType.Wounds:
				m_failMenu = m_deathWoundsMenu;
				break;
			case PlayerDeathType.Forfeit:
				m_failMenu = m_deathForfeitMenu;
				break;
		}

		if (m_failMenu != null)
		{
			while (!MenuManager.Instance.Push(m_failMenu))
			{
				yield return null;
			}

			// Show the background clue transitions
			m_blackBackgroundTransition.SetAutoShow();
			m_bleedTransition.SetAutoShow();
		}

		if (m_deathType == PlayerDeathType.None)
		{
			Analytics.PostBossCombatSuccess();
		}
		else
		{
			Analytics.PostBossCombatFailure();
		}

		PlayerController playerController = PlayerController.Instance;
		if (playerController != null)
		{
			Actor playerActor = playerController.GetComponent<Actor>();
			// Waits while any IActionLevelOut action runs on the player's actor. This is skipped
			// when there is no player controller.
			while (playerActor.GetRunningAction<IActionLevelOut>() != null)
			{
				yield return null;
			}
		}

		if (OnCleanup != null)
		{
			// OnCleanup receives this object as its transition, and because Skip is false, its
			// WaitForSeconds calls always run in full.
			yield return StartCoroutine(OnCleanup.Invoke(this));
		}

		List<EquipmentCard> cards = BossBattleHelper.Instance.Cards;
		for (int i = 0; i < cards.Count; ++i)
		{
			cards[i].ClearScratchData();
		}

		// The card table camera goes black instantly. On defeat the player camera also fades to
		// black over 1 second before continuing.
		m_cardTable3DUICamera.GetComponent<CameraFade>().FadeToColor(Color.black, 0.0f);
		if (m_failMenu != null)
        {
			float fadeTime = 1.0f;
			float fadeEndTime = Time.time + 1.0f;
			PlayerCamera.Instance.CameraFadeComponent.FadeToColor(Color.black, fadeTime);
			while (Time.time < fadeEndTime)
			{
				yield return null;
			}
		}

		// The continuation runs only when DoOnPostCleanupComplete is invoked, either by the
		// handler or directly here.
		if (OnPostCleanup != null)
		{
			OnPostCleanup(DoOnPostCleanupComplete);
		}
		else
		{
			DoOnPostCleanupComplete();
		}
	}

	private void DoOnPostCleanupComplete()
	{
		StartCoroutine(OnPostCleanupComplete());
	}

	private IEnumerator OnPostCleanupComplete()
	{
		PlayerDeathType deathType = DeathType;

		DeckManager deckManager = DeckManager.Instance;

		yield return new WaitForSeconds(0.5f);

		// Switch back from player camera to card camera
		if (CardCamera.Instance)
		{
			CardCamera.Instance.UsePlayerCamera = false;
		}

		// Disable 3D UI
		if (m_cardTableAudioListener != null)
		{
			m_combat3DUICamera.gameObject.SetActive(false);
			m_cardTable3DUICamera.gameObject.SetActive(true);
		}

		// Unload scene
		yield return null;
		Resources.UnloadUnusedAssets();

		yield return null;
		InputHintsUI.StopActiveHint();
		InControl.InputManager.ActiveDevice.Vibrate(0.0f);
		// LoadRoutine is stepped by hand and each yielded value is passed on, so its nested waits
		// are honoured. A null routine is skipped.
		IEnumerator cardTableLoad = CardTableLoader.Instance.LoadRoutine();
		if (cardTableLoad != null)
		{
			while (cardTableLoad.MoveNext())
			{
				yield return cardTableLoad.Current;
			}
		}

		yield return null;
		
		Trap.LevelHasTraps = false;
		
		Game.Instance.TimeScale = 1.0f;

		LightGroup defaultLightGroup = UI3D.Instance.DefaultLights;
		LightGroup actionLightGroup = UI3D.Instance.ActionLights;

		if (defaultLightGroup != null)
		{
			defaultLightGroup.gameObject.SetActive(true);
		}

		actionLightGroup.gameObject.SetActive(false);

		yield return null;
		UIModels uiModels = UIModels.Instance;
		if (uiModels)
		{
			uiModels.Show();
		}

		yield return null;
		Dealer.Instance.PlayAnimation(Dealer.Animation.Idle);

		yield return null;
		if (Fentera.EnvironmentalStates.CaravanEnvironmentStateManager.Instance != null)
		{
			// The sunset state is set only after a successful battle, but the environment is shown
			// in every case.
			if(deathType == PlayerDeathType.None)
				Fentera.EnvironmentalStates.CaravanEnvironmentStateManager.Instance.SetState(Fentera.EnvironmentalStates.EnvironmentStateCaravanType.Sunset);
			Fentera.EnvironmentalStates.CaravanEnvironmentStateManager.Instance.Show();
		}

		LightingManager.Instance.Preset_CaravanOff.TriggerOff();
		yield return null;

		UI2D.Instance.UICamera.enabled = true;
		UI3D.Instance.UICamera.enabled = true;

		yield return null;
		// The card table camera fades back in over 1 second, and a defeat adds a 3 second wait on
		// top.
		m_cardTable3DUICamera.GetComponent<CameraFade>().FadeOut(1.0f);

		if (m_deathType != PlayerDeathType.None)
		{
			yield return new WaitForSeconds(3.0f);
		}

		// Hide the background clue transitions
		m_blackBackgroundTransition.SetAutoHide(false);
		m_bleedTransition.SetAutoHide(false);

		if (m_failMenu != null)
		{
			// Every menu at the fail menu's priority is popped, retrying each frame, followed by a
			// 1.5 second pause.
			while (!MenuManager.Instance.PopAll(m_failMenu.Priority))
			{
				yield return null;
			}

			yield return new WaitForSeconds(1.5f);
		}

		// Menus are popped only after the card camera has stopped blending and the encounter
		// container has finished its transition.
		while (CardCamera.Instance.IsActiveCameraBlending || deckManager.EncounterContainer.IsTransitioning())
		{
			yield return null;
		}

		while (!MenuManager.Instance.PopAll(m_defaultMenu.Priority))
		{
			yield return null;
		}

		yield return null;
		// The combat scene is unloaded by the last loaded name and polled until done, so
		// OnComplete fires only after the unload.
		AsyncOperation combat = SceneManager.UnloadSceneAsync(LevelManager.Instance.LastLoadedSceneName);
		while (!combat.isDone)
		{
			yield return null;
		}

		if (OnComplete != null)
		{
			OnComplete(m_deathType);
		}
	}

	public delegate void DealerDefeatedDelegate();

	public delegate IEnumerator LevelOutDelegate();
	public delegate IEnumerator OnCleanupDelegate(ITransition a_transition);
	public delegate void OnCompleteDelegate(PlayerDeathType a_deathType);

	/// <summary>
	/// Always false, so WaitForSeconds always runs for its full duration.
	/// </summary>
	public bool Skip { get { return false; } }

	public IEnumerator WaitForSeconds(float a_time)
	{
		float time = Time.time;
		while (!Skip && Time.time - time < a_time)
		{
			yield return null;
		}
	}

	public bool CanProceed { get { return true; } }
}
