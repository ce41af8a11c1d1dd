/*
 * Runs the start screen as a sequence of named states. SetSequence records the state and plays an
 * animation with the same name on m_sequence. That animation's events ("ready", "display_dlc",
 * "display_load", "done") come back through OnAnimationEvent, which fades the logo in, shows the
 * menu, opens addon content, runs save-slot selection or marks the sequence finished. Display
 * turns on the camera, environment and audio. OnProfileReady then either enters the first-run
 * vignette or loads the saved character before entering Ready. NewGame, LoadGame and OpenStore
 * fade the logo out and wait for MenuManager to stop transitioning before they change state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fentera;
using Fentera.Data;
using Fentera.EnvironmentalStates;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class StartScreenController : MonoBehaviour
{
	/// <summary>
	/// Delays and durations in seconds. TransitionLogo uses either the fade-in pair or the fade-out
	/// pair, and PreloadCardTable adds up the fade-in values.
	/// </summary>
	[System.Serializable]
	private struct FadeTimes
	{
		public float FadeInDelay;
		public float FadeInTime;
		public float FadeOutDelay;
		public float FadeOutTime;
	}

	/// <summary>
	/// One language version of the logo: a container object and the three tweens that
	/// TransitionLogo drives.
	/// </summary>
	[System.Serializable]
	private struct Logo
	{
		public GameObject LogoContainer;
		public ShaderPropertyTween m_logoTween;
		public ShaderPropertyTween m_logoTween2;
		public MaterialColourTween m_logoTween3;
	}

	/// <summary>
	/// SetSequence plays each member's ToString name as the animation, so renaming a member changes
	/// which animation is requested.
	/// </summary>
	public enum StartSequence
	{
		StartScreen_Loading = 0,
		StartScreen_Ready = 1,
		StartScreen_Ready_Out = 2,
		StartScreen_FoolVignette = 3,
		StartScreen_FoolVignette_Out = 4,
		StartScreen_LoadGame = 5,
		StartScreen_LoadGame_Out = 6,
		StartScreen_LoadGame_Back = 7,
		StartScreen_NewGame_Out = 8,
		StartScreen_DLC = 9
	}

	private static StartScreenController m_instance;

	/// <summary>
	/// Timing for the first logo tween. m_2FadeTime times the second tween and the colour tween.
	/// </summary>
	[Header("Logo Speeds")]
	[SerializeField]
	private FadeTimes m_logoFadeTime;

	[SerializeField]
	private FadeTimes m_2FadeTime;

	[Header("Components")]
	[SerializeField]
	private CustomisedModelDisplay m_customisedModelDisplay;

	[SerializeField]
	private Camera m_startScreenCamera;

	[SerializeField]
	private AnimatedProp m_sequence;

	[SerializeField]
	private CameraAnchor m_cameraAnchor;

	[SerializeField]
	private EnvironmentStateManager m_environmentStateManager;

	[Header("Containers")]
	[SerializeField]
	private Transform m_logoTargetPosition;

	[SerializeField]
	private Transform m_logoStartPosition;

	[Header("Objects")]
	[SerializeField]
	private Transform m_logoTransform;

	[SerializeField]
	private ShaderPropertyTween m_logoTween;

	[SerializeField]
	private ShaderPropertyTween m_logoTween2;

	[SerializeField]
	private MaterialColourTween m_logoTween3;

	/// <summary>
	/// Switched off in Awake and by OnLogoHide, and switched on whenever TransitionLogo shows the
	/// logo.
	/// </summary>
	[SerializeField]
	private Light[] m_logoLights;

	[SerializeField]
	private Logo m_defaultLogo;

	[SerializeField]
	private Logo m_chineseLogo;

	[SerializeField]
	private bool m_allowLanguageSwitching;

	[Header("Customisation")]
	[SerializeField]
	[AssetBundleLink(typeof(PlayerGenderSet), "player_gender_female", true)]
	private string m_femaleGenderSet;

	[SerializeField]
	[AssetBundleLink(typeof(PlayerGenderSet), "player_gender_male", true)]
	private string m_maleGenderSet;

	/// <summary>
	/// Relative camera offset for returning players. First runs use m_centreAnchor instead.
	/// </summary>
	[SerializeField]
	private Vector2 m_rightAnchor = new Vector2(0.75f, 0.5f);

	[SerializeField]
	private Vector2 m_centreAnchor = new Vector2(0.5f, 0.5f);

	[Header("Audio")]
	[SerializeField]
	private GameObject m_audioContainer;

	[SerializeField]
	private SceneMusic m_sceneMusic;

	/// <summary>
	/// Last state given to SetSequence. NewGame, StartGame and LateUpdate branch on it.
	/// </summary>
	private StartSequence m_sequencePosition;

	/// <summary>
	/// Set only by the "done" event or by StartGame's invalid-state path. IsWaiting returns its
	/// inverse.
	/// </summary>
	private bool m_sequenceComplete;

	private bool m_isFirstRun;

	/// <summary>
	/// While true, a "ready" event starts the game instead of showing the menu. It is cleared when
	/// addon content closes or slot selection is cancelled.
	/// </summary>
	private bool m_menuShown;

	private bool m_logoVisible;

	private Logo m_currentLogo;

	/// <summary>
	/// Set by the first logo hide. From then on, TransitionLogo halves every delay and duration.
	/// </summary>
	private bool m_logoDisplayed;

	public static StartScreenController Instance
	{
		get
		{
			return m_instance;
		}
	}

	public StartSequence Sequence
	{
		get
		{
			return m_sequencePosition;
		}
	}

	public bool IsFirstRun
	{
		get
		{
			return m_isFirstRun;
		}
	}

	private void Awake()
	{
		m_instance = this;
		m_sequenceComplete = false;
		m_menuShown = false;
		// Hiding the Chinese container first means only the default logo is visible until
		// UpdateLanguage picks one. SetLogo then does nothing if the default is chosen.
		m_chineseLogo.LogoContainer.SetActive(false);
		m_currentLogo = m_defaultLogo;
		UpdateLanguage();
		Light[] logoLights = m_logoLights;
		foreach (Light light in logoLights)
		{
			light.enabled = false;
		}
		if (StartScreenHelper.Instance != null)
		{
			StartScreenHelper.Instance.StartScreen.InitAnchors();
		}
	}

	private void OnDestroy()
	{
		m_instance = null;
	}

	private void LateUpdate()
	{
		// The camera anchor follows the logo only while the logo is shown and the state is
		// Loading, Ready or FoolVignette.
		if (m_logoVisible && (m_sequencePosition == StartSequence.StartScreen_Ready || m_sequencePosition == StartSequence.StartScreen_FoolVignette || m_sequencePosition == StartSequence.StartScreen_Loading))
		{
			m_cameraAnchor.UpdatePosition();
		}
	}

	public IEnumerator Preload()
	{
		// The male model is preloaded first and awaited, then the female one.
		yield return StartCoroutine(m_customisedModelDisplay.Preload(PlayerGender.Male, m_maleGenderSet, PlayerEthnicity.African, 1));
		yield return StartCoroutine(m_customisedModelDisplay.Preload(PlayerGender.Female, m_femaleGenderSet, PlayerEthnicity.African, 1));
	}

	private void UpdateLanguage()
	{
		// If there is no LanguageManager, the current logo stays.
		if (LanguageManager.Instance != null)
		{
			string currentLanguage = LanguageManager.Instance.CurrentLanguage;
			if (currentLanguage != null && currentLanguage == "zh")
			{
				SetLogo(m_chineseLogo);
				return;
			}
			SetLogo(m_defaultLogo);
		}
	}

	/// <summary>
	/// Does nothing when the container is already current. Otherwise it hides the old container, if
	/// there is one, and activates the new one, so a_logo.LogoContainer must be assigned.
	/// </summary>
	private void SetLogo(Logo a_logo)
	{
		if (!(m_currentLogo.LogoContainer == a_logo.LogoContainer))
		{
			if (m_currentLogo.LogoContainer != null)
			{
				m_currentLogo.LogoContainer.SetActive(false);
				m_currentLogo = a_logo;
				m_currentLogo.LogoContainer.SetActive(true);
			}
			else
			{
				m_currentLogo = a_logo;
				m_currentLogo.LogoContainer.SetActive(true);
			}
		}
	}

	public void Display()
	{
		UpdateLanguage();
		m_startScreenCamera.enabled = true;
		m_environmentStateManager.SetFirstState();
		m_audioContainer.gameObject.SetActive(true);
		UIManager.Instance.TriggerEffect("start_screen_display");
	}

	public void OnProfileReady()
	{
		// Returning players get the right-hand offset, and LoadCharacter ends in Ready. New
		// players get a centred camera, a hidden model and the vignette straight away.
		if (!ProfileUtils.IsNewGame(ProfileManager.Instance.ProfileCollection))
		{
			m_cameraAnchor.SetRelativeOffset(m_rightAnchor);
			m_isFirstRun = false;
			StartCoroutine(LoadCharacter());
			return;
		}
		m_cameraAnchor.SetRelativeOffset(m_centreAnchor);
		m_customisedModelDisplay.gameObject.SetActive(false);
		m_isFirstRun = true;
		UIManager.Instance.TriggerEffect("start_screen_profile_ready_first");
		SetSequence(StartSequence.StartScreen_FoolVignette);
	}

	private IEnumerator LoadCharacter()
	{
		float startTime = Time.realtimeSinceStartup;
		float endTime = Time.realtimeSinceStartup;
		// A run is in progress when the profile has save data. Only then is the player set up from
		// the saved challenge card and the visible gear equipped.
		bool runInProgress = ProfileManager.Instance.Profile.SaveData != null;
		startTime = Time.realtimeSinceStartup;
		if (runInProgress)
		{
			ChallengeCard card = CardManager.Instance.GetCardById(ProfileManager.Instance.Profile.SaveData.ChallengeCardData.Id) as ChallengeCard;
			if (card == null)
			{
				// Falls back to the first campaign challenge when the saved card id no longer
				// resolves.
				card = ChallengeManager.Instance.FirstCampaignChallengeCard;
			}
			Player.Instance.InitForCustomisation(card.ChallengePrefab);
			EquipVisibleGear();
		}
		endTime = Time.realtimeSinceStartup;
		Debug.Log("[TIME] Init Run in Progress: " + (endTime - startTime));
		startTime = Time.realtimeSinceStartup;
		Player.Instance.Customisation.Init();
		yield return StartCoroutine(Player.Instance.Customisation.WaitForCache());
		endTime = Time.realtimeSinceStartup;
		Debug.Log("[TIME] Customistion Cache: " + (endTime - startTime));
		startTime = Time.realtimeSinceStartup;
		m_customisedModelDisplay.gameObject.SetActive(true);
		// Inventory is passed only for a run in progress. Otherwise null is passed.
		yield return StartCoroutine(m_customisedModelDisplay.InitStartScreenModel(runInProgress ? Player.Instance.InventoryData : null));
		// The hood is attached only when there is no run and no ethnicity has been chosen yet.
		if (!runInProgress && !ProfileManager.Instance.Profile.CustomisationData.EthnicitySet)
		{
			m_customisedModelDisplay.AttachHood();
		}
		if (m_customisedModelDisplay.CurrentModel != null && m_customisedModelDisplay.CurrentModel.Animator != null)
		{
			// AlwaysAnimate keeps the animator updating even when the model is culled.
			m_customisedModelDisplay.CurrentModel.Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		}
		// Not awaited, so the idle animation starts alongside the remaining steps.
		StartCoroutine(m_customisedModelDisplay.SetIdleAnimation());
		if (!m_customisedModelDisplay.FoolDisguise)
		{
			m_customisedModelDisplay.CurrentModel.ToggleHeadMover(true);
		}
		endTime = Time.realtimeSinceStartup;
		Debug.Log("[TIME] Customised Model Display: " + (endTime - startTime));
		yield return new WaitForSeconds(0.5f);
		UIManager.Instance.TriggerEffect("start_screen_profile_ready");
		SetSequence(StartSequence.StartScreen_Ready);
	}

	/// <summary>
	/// Equips only armour and helm cards from the saved inventory, so the start-screen model shows
	/// them. Ids with no matching card are skipped.
	/// </summary>
	private void EquipVisibleGear()
	{
		if (ProfileManager.Instance.Profile.SaveData != null)
		{
			List<CardData> inventoryCardData = ProfileManager.Instance.Profile.SaveData.InventoryCardData;
			foreach (CardData item in inventoryCardData)
			{
				Card card = CardManager.Instance.GetCardById(item.Id);
				if (card == null)
				{
					continue;
				}
				EquipmentCard equipmentCard = card as EquipmentCard;
				if (equipmentCard != null && (equipmentCard.EquipmentCategory == Equipment.EquipmentType.Armour || equipmentCard.EquipmentCategory == Equipment.EquipmentType.Helm))
				{
					EquipmentCard card2 = CardManager.Instance.GetCardById(equipmentCard.CardData.Id) as EquipmentCard;
					Inventory.Equip(Player.Instance.InventoryData, card2.EquipmentCategory, card2.Equipment);
				}
			}
		}
	}

	public void SetLogoAnchors(ref WorldToScreenAnchor a_UIAnchor)
	{
		// Binds the UI anchor to the start camera and the logo target, so the UI can follow the
		// logo's screen position.
		a_UIAnchor.Set(m_startScreenCamera, m_logoTargetPosition.gameObject);
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_event)
	{
		// Event names not listed here are ignored.
		switch (a_event.stringParameter)
		{
		case "ready":
			if (m_menuShown)
			{
				StartGame();
				return;
			}
			UIManager.Instance.TriggerEffect("start_screen_ready");
			UpdateLanguage();
			// DisplayMenuUI runs as the completion callback of the second logo tween, so the menu
			// appears after the fade-in.
			TransitionLogo(true, DisplayMenuUI);
			break;
		case "display_dlc":
			StartScreenHelper.Instance.AddonContent.Open(HandleOnAddonContentClose);
			break;
		case "display_load":
			StartCoroutine(DoLoadGame());
			break;
		case "done":
			m_sequenceComplete = true;
			break;
		}
	}

	private void DisplayMenuUI()
	{
		StartScreenHelper.Instance.StartScreen.OnReady();
		// Started without waiting; the card table preload runs in the background.
		StartCoroutine(PreloadCardTable());
		m_menuShown = true;
	}

	public void SetSequence(StartSequence a_sequence)
	{
		Debug.Log("[StartScreenController] Setting sequence to " + a_sequence);
		m_sequencePosition = a_sequence;
		m_sequence.PlayAnimation(m_sequencePosition.ToString(), OnAnimationEvent);
	}

	public bool IsWaiting()
	{
		return !m_sequenceComplete;
	}

	/// <summary>
	/// From FoolVignette it waits for the menu transition and then calls StartGame, which plays
	/// FoolVignette_Out. From Ready or LoadGame_Back it plays NewGame_Out. In any other state only
	/// the logo fades.
	/// </summary>
	public void NewGame()
	{
		m_isFirstRun = true;
		TransitionLogo(false, OnLogoHide);
		if (m_sequencePosition == StartSequence.StartScreen_FoolVignette)
		{
			StartCoroutine(WaitForTransition(delegate
			{
				StartGame();
			}));
		}
		else if (m_sequencePosition == StartSequence.StartScreen_Ready || m_sequencePosition == StartSequence.StartScreen_LoadGame_Back)
		{
			StartCoroutine(WaitForTransition(delegate
			{
				SetSequence(StartSequence.StartScreen_NewGame_Out);
			}));
		}
	}

	public void StartGame()
	{
		UIManager.Instance.TriggerEffect("start_screen_exiting");
		m_sceneMusic.TriggerLevelOut();
		// Maps the current state to its exit animation. NewGame_Out keeps its current sequence.
		// Any other state logs an error, forces Ready_Out and marks the sequence complete so
		// IsWaiting stops blocking.
		switch (m_sequencePosition)
		{
		case StartSequence.StartScreen_LoadGame:
			SetSequence(StartSequence.StartScreen_LoadGame_Out);
			break;
		case StartSequence.StartScreen_FoolVignette:
			SetSequence(StartSequence.StartScreen_FoolVignette_Out);
			break;
		case StartSequence.StartScreen_Ready:
		case StartSequence.StartScreen_LoadGame_Back:
			SetSequence(StartSequence.StartScreen_Ready_Out);
			break;
		case StartSequence.StartScreen_NewGame_Out:
			break;
		default:
			Debug.LogError("Trying to start game from invalid state : " + m_sequencePosition);
			SetSequence(StartSequence.StartScreen_Ready_Out);
			m_sequenceComplete = true;
			break;
		}
	}

	public void LoadGame()
	{
		TransitionLogo(false, OnLogoHide);
		StartCoroutine(WaitForTransition(delegate
		{
			SetSequence(StartSequence.StartScreen_LoadGame);
		}));
	}

	public void OpenStore(System.Action a_postTransitionCallback)
	{
		TransitionLogo(false, OnLogoHide);
		StartCoroutine(WaitForTransition(delegate
		{
			// The caller's callback runs before the DLC state is set.
			a_postTransitionCallback();
			SetSequence(StartSequence.StartScreen_DLC);
		}));
	}

	private void HandleOnAddonContentClose()
	{
		// Clearing m_menuShown makes the next "ready" event fade the logo in and show the menu
		// again.
		m_menuShown = false;
		SetSequence(StartSequence.StartScreen_LoadGame_Back);
	}

	private IEnumerator PreloadCardTable()
	{
		// For example, delays of 0.5 and durations of 1 for both tweens give a 3-second wait. The
		// scene is loaded only when no mods are active and it is not already loaded.
		float totalWaitTime = m_logoFadeTime.FadeInTime + m_logoFadeTime.FadeInDelay + m_2FadeTime.FadeInDelay + m_2FadeTime.FadeInTime;
		yield return new WaitForSeconds(totalWaitTime);
		if (ModManager.Instance.Mods.Count == 0 && !SceneManager.GetSceneByName(CardTableLoader.Instance.CardTableScene.SceneName).isLoaded)
		{
			AssetBundleManager.Instance.LoadLevelAsync(CardTableLoader.Instance.CardTableScene.SceneReference, true, false);
		}
	}

	private IEnumerator WaitForTransition(System.Action a_callback)
	{
		// Checks once per frame and calls the callback as soon as no transition is running.
		while (MenuManager.Instance.IsTransitioning)
		{
			yield return null;
		}
		a_callback();
	}

	private IEnumerator DoLoadGame()
	{
		int currentSlot = ProfileManager.Instance.SaveSlot;
		UISaveSlotSelector.Instance.Init();
		yield return StartCoroutine(UISaveSlotSelector.Instance.ChooseSlot(false));
		// A negative slot after selection means the player cancelled. The previous slot is
		// restored and the sequence returns to the menu.
		if (ProfileManager.Instance.SaveSlot < 0)
		{
			m_menuShown = false;
			ProfileManager.Instance.SaveSlot = currentSlot;
			SetSequence(StartSequence.StartScreen_LoadGame_Back);
			yield break;
		}
		// A slot with no profile data counts as a first run and plays NewGame_Out. A filled slot
		// goes to StartGame.
		m_isFirstRun = ProfileManager.Instance.ProfileCollection.Slots[ProfileManager.Instance.SaveSlot].ProfileData == null;
		ProfileManager.Instance.SetPlayerProfile(ProfileManager.Instance.SaveSlot);
		if (m_isFirstRun)
		{
			SetSequence(StartSequence.StartScreen_NewGame_Out);
		}
		else
		{
			StartGame();
		}
	}

	public void TransitionLogo(bool a_show, System.Action a_callback = null)
	{
		m_logoVisible = a_show;
		if (a_show)
		{
			Light[] logoLights = m_logoLights;
			foreach (Light light in logoLights)
			{
				light.enabled = true;
			}
		}
		float num = (a_show ? m_logoFadeTime.FadeInDelay : m_logoFadeTime.FadeOutDelay);
		float num2 = (a_show ? m_2FadeTime.FadeInDelay : m_2FadeTime.FadeOutDelay);
		float num3 = (a_show ? m_logoFadeTime.FadeInTime : m_logoFadeTime.FadeOutTime);
		float num4 = (a_show ? m_2FadeTime.FadeInTime : m_2FadeTime.FadeOutTime);
		// Delay for the colour tween. For example, a second-tween delay of 1 and fade-in of 2 give
		// 3 seconds, or 1.5 seconds after the first hide. It is 0 on hide because Hide takes no
		// time.
		float num5 = (a_show ? (num2 + m_2FadeTime.FadeInTime) : 0f);
		if (m_logoDisplayed)
		{
			num /= 2f;
			num2 /= 2f;
			num3 /= 2f;
			num4 /= 2f;
			num5 /= 2f;
		}
		m_currentLogo.m_logoTween.LerpToValue(a_show ? 1f : 0f, num3, num);
		// Only this tween gets the callback, so a_callback fires when the second logo tween
		// finishes.
		m_currentLogo.m_logoTween2.LerpToValue(a_show ? 1f : 0f, num4, num2, a_callback);
		if (a_show)
		{
			m_currentLogo.m_logoTween3.Show(num5);
		}
		else
		{
			m_currentLogo.m_logoTween3.Hide();
		}
		StartCoroutine(TriggerEffect(a_show ? "start_screen_logo_show" : "start_screen_logo_hide", num));
		StartCoroutine(TriggerEffect(a_show ? "start_screen_logo_2_show" : "start_screen_logo_2_hide", num2));
		// Set after the hide has started, so the first hide runs at full length and only later
		// transitions are halved.
		if (!a_show)
		{
			m_logoDisplayed = true;
		}
	}

	/// <summary>
	/// Counts scaled frame time, so the time scale affects the delay. With a zero delay the effect
	/// fires immediately when the coroutine starts.
	/// </summary>
	private IEnumerator TriggerEffect(string a_effect, float a_delay)
	{
		float elapsedTime = 0f;
		while (elapsedTime < a_delay)
		{
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		UIManager.Instance.TriggerEffect(a_effect);
	}

	private void OnLogoHide()
	{
		Light[] logoLights = m_logoLights;
		foreach (Light light in logoLights)
		{
			light.enabled = false;
		}
	}
}
