/*
 * Moves the game from the card table into a boss battle scene. Startup pushes the boss menu and
 * runs LoadLevel, which fades out and unloads the card table, loads the boss scene and player
 * controller, builds singletons and equips the helper's cards. The helper's InitLevel then calls
 * back into OnCombatEncounterInit, which posts a spawn stimulus to the player and runs
 * LevelTransition before entering combat. LevelTransition plays the intro camera, spawns the
 * player, fades in, swaps the boss menu for the play menu and only then reports StartSpawn as
 * true. The cursor is disabled from entry until exit.
 */
using Fentera.Cameras;
using Fentera.EnvironmentalStates;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameState_BossBattle_In : GameState, ITransition, IUISelectionObject, ISpawnDelay
{
	[UnityEngine.SerializeField] private Menu m_bossMenu;
	[UnityEngine.SerializeField] private Menu m_playMenu;
	[UnityEngine.SerializeField] private BossBattleHelper m_bossBattleHelper;
	[UnityEngine.SerializeField] private Scene m_bossBattleScene;
	[UnityEngine.SerializeField] private AudioListener m_cardTableAudioListener;
	[UnityEngine.SerializeField] private Camera m_cardTable3DUICamera;
	[UnityEngine.SerializeField] private Camera m_combat3DUICamera;
	[UnityEngine.SerializeField] private DummyData m_dummyData;
	[UnityEngine.SerializeField] private Transition m_loadingIconTransition;

	public delegate List<CompanionCard> CompanionDelegate();

	/// <summary>
	/// Exposed through StartSpawn. It is false from the start of Startup until the end of
	/// LevelTransition.
	/// </summary>
	private bool m_startSpawn;

	protected override void OnEnter()
	{
		Debug.Log("GameState_BossBattle_In.OnEnter");
		UIInputManager.DisableCursor = true;
		StartCoroutine(Startup());
	}

	protected override void OnExit()
	{
		Debug.Log("GameState_BossBattle_In.OnExit");
		UIInputManager.DisableCursor = false;
	}
	
	private IEnumerator Startup()
	{
		DeckBuilder.Instance.gameObject.SetActive(false);

		// Push boss UI
		while (!MenuManager.Instance.Push(m_bossMenu))
		{
			yield return null;
		}


		// Reset before loading so that a repeated entry reports false again while the level loads.
		m_startSpawn = false;
		yield return StartCoroutine(LoadLevel());
		PlayerCamera.Instance.InstantBlend = true;


		// Control resumes in OnCombatEncounterInit once the helper invokes the callback.
		m_bossBattleHelper.InitLevel(OnCombatEncounterInit);
	}

	private void OnCombatEncounterInit()
	{
		StartCoroutine(PostCombatInit());
	}

	private IEnumerator PostCombatInit()
	{
		Actor playerActor = PlayerController.Instance.GetComponent<Actor>();
		// Posted before LevelTransition runs, because LevelTransition_Player waits until an
		// ActionSpawn is running on this actor.
		playerActor.PostStimulus(new StimulusSpawn(null));

		yield return StartCoroutine(LevelTransition());

		m_bossBattleHelper.EnterCombat();
	}

	private IEnumerator LevelTransition()
	{
		PlayerCamera playerCamera = PlayerCamera.Instance;
		BossBattleManager bossBattle = BossBattleManager.Instance;
		LightingManager.Instance.Preset_CaravanOff.TriggerOff();

		// Fade out
		playerCamera.CameraFadeComponent.FadeToColor(Color.black, 0.0f);

		// The player camera was turned black instantly just above. The card table UI camera has
		// its fade cleared and is switched off.
		m_cardTable3DUICamera.GetComponent<CameraFade>().ClearFade();
		m_cardTable3DUICamera.gameObject.SetActive(false);

		//I`m locking the selectable group independent of the camera set-up which prevents selection being lost during camera blending.
		UISelectableGroup selectableGroup = GetComponent<UISelectableGroup>();
		// The group is locked only if it could be set. UnlockGroup near the end runs in either
		// case.
		if (UISelection.TrySetGroup(selectableGroup))
		{
			UISelection.LockGroup(selectableGroup);
		}

		yield return StartCoroutine(bossBattle.Init());

		EnvironmentStateManager.Instance.SetFirstState();

		EncounterMusicManager.Instance.LoadMusic(m_bossBattleHelper.MusicConfig);

		// The intro camera is placed at zero local position and rotation under the manager's
		// parent. Play receives this object as its ITransition, so its waits go through
		// WaitForSeconds below and are cut short when Skip is set.
		AnimatedCamera camera = UnityEngine.Object.Instantiate(bossBattle.IntroCamera);
		camera.transform.SetParent(bossBattle.IntroCameraParent, false);
		camera.transform.localPosition = Vector3.zero;
		camera.transform.localRotation = Quaternion.identity;

		bossBattle.StartCaravanSwitch();
		StartCoroutine(camera.Play(this));
		playerCamera.SetBlendFrom(camera);
		playerCamera.InstantBlend = true;

		yield return StartCoroutine(LevelTransition_Player());
		bossBattle.TriggerEffect("caravan_out_start");
		m_loadingIconTransition.SetAutoHide(false);

		// Example: a fade started at Time.time 10 blocks until 11, then one more frame passes
		// before instant blending is turned off.
		float fadeTime = 1.0f;
		float fadeEndTime = Time.time + fadeTime;
		playerCamera.CameraFadeComponent.FadeOut(fadeTime);

		while (Time.time < fadeEndTime)
		{
			yield return null;
		}

		yield return null;
		playerCamera.InstantBlend = false;
		// The previous ease duration is stored on the boss battle manager before it is overridden
		// with 0.5 seconds.
		bossBattle.OldCameraEaseDuration = playerCamera.EaseDuration;
		playerCamera.EaseDuration = 0.5f;

		// The menus are swapped only after the intro camera has finished animating.
		while (camera.IsAnimating)
		{
			yield return null;
		}

		// Swap over menus
		while (!MenuManager.Instance.Pop(MenuManager.StackPriority.Primary))
		{
			yield return null;
		}

		while (!MenuManager.Instance.Push(m_playMenu))
		{
			yield return null;
		}

		UI2D.Instance.CombatHUD.ManualCleanUp();

		PlayerCamera.Instance.FocalPointTransformOverride = null;

		// From here StartSpawn reports true, after the menu swap and just before input is allowed.
		m_startSpawn = true;
		Fentera.Environment.TransitionOnlyGeometry.SetActive(false);

		CombatEncounter.Instance.AllowInput = true;

		UISelection.UnlockGroup(selectableGroup);
		UISelection.TryClearHover(selectableGroup);

		// Selection is blocked with this object as the IUISelectionObject, and it always reports
		// the Main category.
		UISelection.BlockSelection(this);
	}

	private IEnumerator LevelTransition_Player()
	{
		Actor playerActor = PlayerController.Instance.GetComponent<Actor>();

		// Polls every frame until the stimulus has started a spawn action, then SpawnAll is called
		// on it.
		while (playerActor.GetRunningAction<ActionSpawn>() == null)
		{
			yield return null;
		}

		ActionSpawn playerSpawnAction = playerActor.GetRunningAction<ActionSpawn>();
		playerSpawnAction.SpawnAll();
		yield return null;
	}

	private IEnumerator LoadLevel()
	{
		// The vsync override stays set for the whole load and is cleared at the end of LoadLevel.
		Fentera.Graphics.VsyncManager.SyncToRefreshOverrride = true;

		CombatEffect.CanProcess = true;

		CardCamera cardCamera = CardCamera.Instance;
		CardCamera.Instance.Add(CardCamera.Instance.ChallengeMapCamera);

		float fadeTime = 1.0f;
		// The end time uses the same 1 second as fadeTime, so the wait lasts exactly as long as
		// the fade.
		float fadeEndTime = Time.time + 1.0f;
		m_cardTable3DUICamera.GetComponent<CameraFade>().FadeToColor(Color.black, fadeTime);
		while (Time.time < fadeEndTime)
		{
			yield return null;
		}

		// Unused assets are not released here. Resources.UnloadUnusedAssets is called after the
		// player controller load has been started.
		yield return CardTableLoader.Instance.UnLoad(unloadUnusedAssets: false);

		// The player controller load runs alongside the scene load and is only awaited near the
		// end of LoadLevel.
		AssetBundleLoadAssetOperation playerControllerLoadOp = Player.Instance.LoadPlayerControllerAsync();
		Resources.UnloadUnusedAssets();
		AssetBundleLoadLevelOperation loadOperation = LevelManager.Instance.PreLoadLevelAsync(m_bossBattleScene);
		UIModels uiModels = UIModels.Instance;
		if (uiModels)
		{
			uiModels.Hide();
		}

		if (CaravanEnvironmentStateManager.Instance != null)
		{
			CaravanEnvironmentStateManager.Instance.gameObject.SetActive(false);
		}

		if (loadOperation != null)
		{
			// A null load operation is still yielded, which only waits one frame.
			loadOperation.AllowSceneActivation = true;
		}
		yield return loadOperation;

		// The scene whose name matches the last loaded scene is made active. If no scene matches,
		// the active scene stays as it was.
		for (int i = 0; i < SceneManager.sceneCount; ++i)
		{
			UnityEngine.SceneManagement.Scene levelScene = SceneManager.GetSceneAt(i);
			if (levelScene.name == LevelManager.Instance.LastLoadedSceneName)
			{
				SceneManager.SetActiveScene(levelScene);
				break;
			}
		}

		UISelection.TryClearHover(this);

		LightGroup defaultLightGroup = UI3D.Instance.DefaultLights;
		LightGroup actionLightGroup = UI3D.Instance.ActionLights;

		actionLightGroup.gameObject.SetActive(true);

		if (defaultLightGroup != null)
		{
			defaultLightGroup.gameObject.SetActive(false);
		}

		if (m_cardTableAudioListener != null)
		{
			m_cardTable3DUICamera.gameObject.SetActive(false);
			m_combat3DUICamera.gameObject.SetActive(true);
		}

		Player.Instance.InstantiatePlayerCamera();

		// Switch from card camera to player camera
		if (CardCamera.Instance)
		{
			CardCamera.Instance.UsePlayerCamera = true;
		}

		PlayerCamera.Instance.CameraFadeComponent.FadeToColor(Color.black, 0.0f);

		// Setup singletons
		yield return null;
		LevelSettings levelSettings = LevelManager.Instance.CurrentLevel.LevelSettings;
		levelSettings.InstantiateSingletons();
		levelSettings.InstantiateGlobalSingletons();

		// Setup player additive levels
		yield return null;
		levelSettings.LoadAdditiveLevels();

		// Setup player inventory
		yield return null;
		Player player = Player.Instance;
		BossBattleHelper bossHelper = BossBattleHelper.Instance;

		List<EquipmentCard> cards = bossHelper.Cards;
		// Scratch data on every helper card is cleared before the four slots are equipped.
		for (int i = 0; i < cards.Count; ++i)
		{
			cards[i].ClearScratchData();
		}

		Inventory.Equip(player.InventoryData, bossHelper.Weapon2H);
		Inventory.Equip(player.InventoryData, bossHelper.Armour);
		Inventory.Equip(player.InventoryData, bossHelper.Helm);
		Inventory.Equip(player.InventoryData, bossHelper.Artifact);
		player.Customisation.OnBossBattleDummyEquip();

		// The controller is instantiated only after both its asset load and the customisation
		// cache have finished.
		yield return playerControllerLoadOp;
		PlayerController playerControllerPrefab = playerControllerLoadOp.GetAsset<GameObject>().GetComponent<PlayerController>();
		yield return StartCoroutine(Player.Instance.Customisation.WaitForCache());
		Player.Instance.InstantiatePlayerController(playerControllerPrefab);

		Fentera.Graphics.VsyncManager.SyncToRefreshOverrride = false;
	}

	private void SetupLevelEnvironment()
	{
		Debug.Log("SetupLevelEnvironment");
		if (CustomisationManager.Instance != null)
		{
			EnvironmentStateManager manager = CustomisationManager.Instance.CustomisationEnvironment;
			manager.SetFirstState();
		}
	}

	/// <summary>
	/// Comes from a debug cheat flag, and when it is set WaitForSeconds returns at once.
	/// </summary>
	public bool Skip { get { return DebugMenu_Cheats.SkipKallasCaravanOutCamera; } }

    /// <summary>
    /// Checks Time.time every frame. Example: with a_time 2 started at 10, it ends on the first
    /// frame at or after 12.
    /// </summary>
    public IEnumerator WaitForSeconds(float a_time)
	{
		float time = Time.time;
		while (!Skip && Time.time - time < a_time)
		{
			yield return null;
		}
	}

	public bool CanProceed { get { return true; } }

	/// <summary>
	/// The setter ignores its value.
	/// </summary>
	public SelectionCategory SelectionCategory { get { return global::SelectionCategory.Main; } set { } }
	public bool StartSpawn { get { return m_startSpawn; } }
    public bool StartShowCaseSpawn { get { return true; } }

	[System.Serializable]
	public struct DummyData
	{
		public Weapon.Data weapon;
		public Shield.Data shield;
		public Armour.Data armour;
		public Helm.Data helm;
		public Artifact.Data artifact;
	}
}
