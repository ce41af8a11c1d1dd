/*
 * Drives character customisation and the first-run gender pick through one scene-wide instance,
 * which Awake registers and OnDestroy clears. Scene customisation runs in this order:
 * SetupSceneCustomisation builds the UI and camera, then StartSceneCustomisation starts and the
 * DoSceneCustomisation coroutine waits until the UI raises its completion event, then
 * TransitionSceneOut and finally CleanCustomisation. InitialGenderChoice spawns the gender card
 * set into a carousel, waits for a front-card selection, records the gender in the profile and
 * then rolls default appearance options. SetCustomisation copies the user-set choices into the
 * saved profile and rebuilds the player's customisation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fentera.Data;
using Fentera.Cameras;

public class CustomisationHelper : MonoBehaviour
{	
	public static CustomisationHelper Instance
	{
		get { return m_instance; }
	}

	[SerializeField] private Scene[]						m_CustomisationScenes = null;
	[SerializeField] private Menu							m_CustomisationMenu = null;
	[SerializeField] private Menu							m_StartOutMenu = null;
	[SerializeField] private Transform						m_dialog3DContainer = null;
	[SerializeField] private Transform						m_cameraContainer = null;

	[Header( "Initial Gender Choice" )]
	[SerializeField] private Menu							m_genderChoiceMenu = null;
	[SerializeField] private CardContainer					m_startingContainer;
	[SerializeField] private CarouselBrowser				m_carouselBrowser = null;
	[SerializeField] private CardSet						m_genderCardSet = null;
	[SerializeField] private FixedCamera					m_genderChoiceCamera = null;
	[SerializeField] private Transition						m_topBarTransition = null;
	[SerializeField] private Transition						m_bottomBarTransition = null;

	[Header( "Default Equipment Cards" )]
	[SerializeField] private EquipmentCard					m_hoodDisguise = null;
	[SerializeField] private EquipmentCard					m_armorDisguise = null;
	[SerializeField] private EquipmentCard					m_defaultArmor = null;

	[SerializeField] private float							m_genderLookTime = 1.5f;

	private static CustomisationHelper						m_instance;
	/// <summary>
	/// True from StartSceneCustomisation until the UI's completion event fires;
	/// DoSceneCustomisation checks it each frame.
	/// </summary>
	private bool											m_waitForCusomisation = false;
	private UICustomisation									m_customisationUI = null;
	/// <summary>
	/// Gender cards spawned for the initial choice; set to null once the chosen card has been
	/// discarded.
	/// </summary>
	private List< Card >									mCards;
	/// <summary>
	/// Set when the carousel becomes interactive and cleared by OnAcceptZoom, which lets
	/// InitialGenderChoice continue.
	/// </summary>
	private bool											mWaitingForGenderChoice;
	private PlayerCamera									m_customisationCamera;
	/// <summary>
	/// Handle of the running dealer look coroutine, kept so that a new look can stop the previous
	/// one.
	/// </summary>
	private Coroutine										m_dealerLookCoroutine;
	/// <summary>
	/// Target for the dealer's look blend parameter: -1 for the carousel's top card, 1 for any
	/// other card.
	/// </summary>
	private float											m_targetGenderLookDirection;
	private float											m_currentGenderLookDirection;

	public CardSet GenderCardSet
	{
		get { return m_genderCardSet; }
	}

	public EquipmentCard HoodDisguise
	{
		get { return m_hoodDisguise; }
	}

	public EquipmentCard ArmorDisguise
	{
		get { return m_armorDisguise; }
	}

	public EquipmentCard DefaultArmor
	{
		get { return m_defaultArmor; }
	}

	public PlayerCamera CustomisationCamera
	{
		get { return m_customisationCamera; }
	}

	public Scene[] CustomisationScenes
	{
		get { return m_CustomisationScenes; }
	}

	public Scene CurrentCustomisationScene { get; set; }
	/// <summary>
	/// Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can be
	/// picked; an empty array would throw.
	/// </summary>
	public Scene RandomCustomisationScene { get { return m_CustomisationScenes[ Random.Range( 0, m_CustomisationScenes.Length ) ]; } }
	public Menu CustomisationMenu { get { return m_CustomisationMenu; } }

	public FixedCamera GenderChoiceCamera
	{
		get { return m_genderChoiceCamera; }
	}
	
	void Awake()
	{
		m_instance = this;
	}

	void OnDestroy()
	{
		m_instance = null;
	}
	
	private void HandleOnCustomisationComplete()
	{
		m_waitForCusomisation = false;
	}
	
	public void SetupSceneCustomisation( UICustomisation.CustomisationSettings a_Settings )
	{
		UI3D.Instance.UICamera.enabled = false; // Disable the 3D camera

		// Must run before StartSceneCustomisation, which uses the UI built here; the UI is
		// parented under the manager's card container.
		m_customisationUI = ObjectUtils.Instantiate< UICustomisation >( CustomisationManager.Instance.UICustomisationPrefab, CustomisationManager.Instance.CardContainer, true );
		m_customisationCamera = Object.Instantiate< PlayerCamera >( CustomisationManager.Instance.CustomisationCameraPrefab );

		// Unsubscribed in DoSceneCustomisation once its wait ends.
		m_customisationUI.OnCustomisationComplete += HandleOnCustomisationComplete;
		
		m_customisationUI.InitFromSettings( a_Settings );
	}

	private IEnumerator WaitForCards()
	{
		// Waits for the UI's cards before head movement is enabled and customisation starts.
		yield return StartCoroutine( m_customisationUI.WaitForCards() );

		m_customisationUI.Model.ToggleHeadMover( true );

		// At this point the customisation UI must be ready to go!

		m_customisationUI.StartCustomisation();
	}
	
	public void StartSceneCustomisation()
	{
		// Set before the coroutine starts, so DoSceneCustomisation never reads a stale false.
		m_waitForCusomisation = true;

		StartCoroutine( DoTransitionIn() );
	}

	private IEnumerator DoTransitionIn()
	{
		// Do Offscreen Fool/Intro

		bool foolDisguise = !ProfileManager.Instance.Profile.CustomisationData.EthnicitySet; 

		// A profile with no saved ethnicity gets the fool disguise intro; otherwise the default
		// intro runs and the character is shown straight after it.
		if ( foolDisguise )
		{
			yield return StartCoroutine( m_customisationUI.DoFoolIntroduction() );
		}
		else
		{
			yield return StartCoroutine( m_customisationUI.DoDefaultIntroduction() );

			m_customisationUI.ShowCharacter( true );
		}
		
		// Cards are dealt only after the intro. WaitForCards is started but not awaited, so this
		// coroutine ends while customisation is still starting.
		m_customisationUI.DealCardsToStacks();

		StartCoroutine( WaitForCards() );
	}

	public IEnumerator DoSceneCustomisation()
	{
		// Push returns false while the menu cannot be pushed yet, so it is retried once per frame.
		while ( !MenuManager.Instance.Push( m_CustomisationMenu ) )
		{
			yield return null;
		}

		while ( m_waitForCusomisation )
		{
			yield return null;
		}

		m_customisationUI.OnCustomisationComplete -= HandleOnCustomisationComplete;
		
		// Holds the caller until any menu transition started by completion has finished.
		while ( MenuManager.Instance.IsTransitioning )
		{
			yield return null;
		}
	}
	
	public void TransitionSceneOut()
	{
		m_customisationUI.TransitionSceneOut();
	}
	
	public void CleanCustomisation()
	{
		// Cards are destroyed before their UI object; the manager object is destroyed only if it
		// still exists.
		m_customisationUI.DestroyCards();

		Destroy( m_customisationUI.gameObject );

		if ( CustomisationManager.Instance )
		{
			Destroy( CustomisationManager.Instance.gameObject );
		}

		// Clears the references so a later SetupSceneCustomisation starts from scratch.
		m_customisationCamera = null;
		CurrentCustomisationScene = null;
	}
	
	public static void SetCustomisation( UICustomisation.CustomisationSettings a_settings, CustomisationValues a_values )
	{
		CustomisationData customisationData = ProfileManager.Instance.Profile.CustomisationData;
		
		// Each option is written only when its settings flag marks it as chosen by the user.
		// Afterwards the profile is saved and the player's customisation is cleared and built
		// again.
		SetCustomisationOption( CustomisationCard.CustomisationType.Gender, a_settings.Gender, a_values.GetValue( CustomisationCard.CustomisationType.Gender ), ref customisationData.Gender, ref customisationData.GenderSet );		
		SetCustomisationOption( CustomisationCard.CustomisationType.Origin, a_settings.Origin, a_values.GetValue( CustomisationCard.CustomisationType.Origin ), ref customisationData.Ethnicity, ref customisationData.EthnicitySet );		
		SetCustomisationOption( CustomisationCard.CustomisationType.Style, a_settings.Style, a_values.GetValue( CustomisationCard.CustomisationType.Style ), ref customisationData.Style, ref customisationData.StyleSet );		
		SetCustomisationOption( CustomisationCard.CustomisationType.Sigil, a_settings.Sigil, a_values.GetValue( CustomisationCard.CustomisationType.Sigil ), ref customisationData.Sigil, ref customisationData.SigilSet );		
		SetCustomisationOption( CustomisationCard.CustomisationType.Colour, a_settings.Colour, a_values.GetValue( CustomisationCard.CustomisationType.Colour ), ref customisationData.Colour, ref customisationData.ColourSet );		
		SetCustomisationOption( CustomisationCard.CustomisationType.HairColour, a_settings.Style, a_values.GetValue( CustomisationCard.CustomisationType.HairColour ), ref customisationData.HairColour, ref customisationData.HairColourSet );		

		Debug.Log( "Saving Customisation" );

		ProfileManager.Instance.SaveAsync( true );

		Player.Instance.Customisation.Clear();
		Player.Instance.Customisation.Init();
	}

	/// <summary>
	/// Updates one profile option through its ref parameters. Example: profile gender 0, already
	/// set, user picks 0, and nothing happens. Profile gender unset, user picks 0: analytics is
	/// posted with first-time true, the set flag becomes true and the value is 0. Options the user
	/// did not set are left unchanged.
	/// </summary>
	public static void SetCustomisationOption( CustomisationCard.CustomisationType a_type, bool a_setByUser, int a_value, ref int a_profileValue, ref bool a_profileSet )
	{
		if ( a_setByUser )
		{
			// If the values are different then post analytics.
			if ( a_value != a_profileValue || !a_profileSet )
			{
				// This always gets set even if we're returning to the default value. 
				// This tells us if someone set a value to the default.
				Analytics.PostCustomisationChange( a_type, a_value, !a_profileSet );

				if ( !a_profileSet )
				{
					a_profileSet = true;
				}

				a_profileValue = a_value;
			}
		}
	}
	
	public IEnumerator InitialGenderChoice()
	{
		// Starts the dealer's selection animation with the look blend at 0, midway between the -1
		// and 1 look targets.
		Dealer.Instance.PlayAnimation( Dealer.Animation.GenderCardSelection );
		Dealer.Instance.Animator.SetFloat( "GenderCardSelectionValue", 0.0f );

		// Blends to the gender choice camera, which is removed again at the end of this coroutine.
		CardCamera.Instance.Add( m_genderChoiceCamera, 4.0f );
		
		while ( !MenuManager.Instance.Push( m_genderChoiceMenu ) )
		{
			yield return null;
		}

		// Cards are spawned into the table challenge container, then dealt from there to the
		// carousel.
		SpawnCards();
		
		yield return null; // This yield is needed before dealing
		DealCards();

		// The player can choose only after the cards have landed in both containers and voice
		// playback has ended.
		yield return StartCoroutine( m_carouselBrowser.Container.WaitForCardTransitions() );
		yield return StartCoroutine( DeckManager.Instance.TableChallengeContainer.WaitForCardTransitions() );

		while ( Voice.Instance.CurrentClip != null )
		{
			yield return null;
		}

		// Keeps the top and bottom bars shown while the choice is open.
		m_topBarTransition.SetAutoHide( false );
		m_bottomBarTransition.SetAutoHide( false );

		// The first dealt card becomes the default selectable; this needs at least one non-null
		// card in the gender set.
		m_carouselBrowser.Container.SelectableGroup.DefaultSelectable = m_carouselBrowser.Container.Cards[ 0 ].Selectable;

		SetupBrowser();

		mWaitingForGenderChoice = true;
		while ( mWaitingForGenderChoice )
		{
			yield return null;
		}

		yield return StartCoroutine( OnCardChosen() );

		Dealer.Instance.PlayAnimation( Dealer.Animation.GenderCardSelectionComplete );

		// Popping is retried each frame until the menu manager accepts it.
		while ( !MenuManager.Instance.PopAll( MenuManager.StackPriority.Primary ) )
		{
			yield return null;
		}

		Map.Instance.RefreshPlayerCounter();		

		SetDefaultCustomisationOptions(); // After the player has chosen their gender we can set up their default options.

		// Remove the Attract Mode and Intro correctly
		Intro.Instance.EndAttract();
		Intro.Instance.Clean();

		DeckManager.Instance.HidePlayerHand( false, false );
		CardCamera.Instance.Remove( m_genderChoiceCamera, 3.0f );

		// Ends only when the camera's blend back has finished.
		yield return StartCoroutine( CardCamera.Instance.WaitForBlend() );
	}

	private void SetDefaultCustomisationOptions()
	{
		// We could limit this if needed by ethnicity!
		int ethnicityCount = System.Enum.GetValues( typeof( PlayerEthnicity ) ).Length;
		
		// Integer Random.Range excludes the upper bound, so with, say, four ethnicities the result
		// is 0 to 3. Colour resets to 0 and style to 1, and the Clear calls all come before the
		// single Init at the end.
		ProfileManager.Instance.Profile.CustomisationData.Ethnicity = Random.Range( 0, ethnicityCount );
		ProfileManager.Instance.Profile.CustomisationData.Colour = 0;
		Player.Instance.Customisation.ClearEthnicity();

		if ( Player.Instance.Customisation.Gender == PlayerGender.Male )
		{
			ProfileManager.Instance.Profile.CustomisationData.Style = 1;
			Player.Instance.Customisation.ClearStyle();
		}
		else
		{
			ProfileManager.Instance.Profile.CustomisationData.Style = 1;
			Player.Instance.Customisation.ClearStyle();
		}

		Player.Instance.Customisation.Init();
	}

	private IEnumerator OnCardChosen()
	{
		// The carousel's front card at the moment of selection is taken as the choice.
		Card chosenCard = m_carouselBrowser.FrontCard;

		LookAtChosenCard( chosenCard );

		// Unchosen cards are discarded at once; the chosen card stays for one second before it is
		// discarded as well.
		foreach ( Card card in mCards )
		{
			if ( card != chosenCard )
			{
				Card.Discard( card );
			}
		}

		yield return new WaitForSeconds( 1.0f );

		Card.Discard( chosenCard );

		yield return new WaitForSeconds( 0.5f );

		mCards = null;
	}

	private void SpawnCards()
	{
		// Null entries in the card set are skipped, and the shuffle changes the deal order from
		// run to run.
		mCards = new List<Card>();
		foreach ( Card cardRef in m_genderCardSet.Cards )
		{
			if ( cardRef != null )
			{
				Card card = Card.Create( cardRef, DeckManager.Instance.TableChallengeContainer );
				mCards.Add( card );
			}
		}

		mCards.Shuffle();
	}

	private void DealCards()
	{
		// Deals every spawned card to the carousel with a Duration of 1.75.
		Card.Deal
		(
			new CardBatchDeal.Data
			{
				Cards = mCards,
				ToContainer = m_carouselBrowser.Container,
				Duration = 1.75f,
			}
		);
	}

	private void SetupBrowser()
	{
		// Input is attached and the selection handler subscribed here; OnAcceptZoom undoes both.
		m_carouselBrowser.AttachInput();
		m_carouselBrowser.OnFrontCardSelectedEvent += OnFrontCardSelected;

		UISelectableGroup group = m_carouselBrowser.Container.SelectableGroup;

		// The group is unlocked before TrySetGroup and locked again only when that call returns
		// true.
		UISelection.UnlockGroup( group );

		if ( UISelection.TrySetGroup( group ) )
		{
			UISelection.LockGroup( group );
		}
	}

	private void LookAtChosenCard( Card a_card )
	{
		if ( a_card == m_carouselBrowser.Container.TopCard )
		{
			m_targetGenderLookDirection = -1.0f;
		}
		else
		{
			m_targetGenderLookDirection = 1.0f;
		}

		// Only one look coroutine may drive the animator parameter, so a running one is stopped
		// first.
		if ( m_dealerLookCoroutine != null )
		{
			StopCoroutine( m_dealerLookCoroutine );
		}

		m_dealerLookCoroutine = StartCoroutine( LerpChoiceDealerLook() );
	}

	private IEnumerator LerpChoiceDealerLook()
	{
		// Starts from the animator's current value, so a look that was stopped carries on from
		// where it left off.
		m_currentGenderLookDirection = Dealer.Instance.Animator.GetFloat( "GenderCardSelectionValue" );
		
		float time = 0.0f;
		while ( time < m_genderLookTime )
		{
			// Each frame lerps from the value already moved, with t = elapsed / look time, so
			// progress compounds and the value gets close faster than a straight line would.
			// Example: with a look time of 1.5 and 0.75 elapsed, half of the remaining gap closes
			// in that frame.
			m_currentGenderLookDirection = Mathf.Lerp( m_currentGenderLookDirection, m_targetGenderLookDirection, time / m_genderLookTime );
			Dealer.Instance.Animator.SetFloat( "GenderCardSelectionValue", m_currentGenderLookDirection );

			time += Time.deltaTime;
			yield return null;
		}

		// Writes the exact target after the loop, because the last step uses t below 1 and stops
		// short.
		Dealer.Instance.Animator.SetFloat( "GenderCardSelectionValue", m_targetGenderLookDirection );
	}
	
	private void OnFrontCardSelected( Card a_card )
	{
		// Blocks further selection so that a second card cannot be accepted while this choice is
		// handled.
		UISelection.BlockSelection( m_carouselBrowser.Container.SelectableGroup );

		OnAcceptZoom( a_card );
	}

	private void OnAcceptZoom( Card a_card )
	{
		// The gender is applied as user-set, so analytics are posted when it differs from the
		// profile or was never set.
		CustomisationCard card = a_card as CustomisationCard;

		CustomisationData custData = ProfileManager.Instance.Profile.CustomisationData;
		SetCustomisationOption( CustomisationCard.CustomisationType.Gender, true, (int)card.Gender, ref custData.Gender, ref custData.GenderSet );
		Player.Instance.Customisation.ClearGender();
		Player.Instance.Customisation.Init();

		// Detaching input and unsubscribing make this run once per choice; clearing the flag
		// releases InitialGenderChoice.
		m_carouselBrowser.DetachInput();
		m_carouselBrowser.OnFrontCardSelectedEvent -= OnFrontCardSelected;
		
		mWaitingForGenderChoice = false;
	}
	
	// Editor functions and code
	public void TestCustomisation()
	{
		// Starts a customisation pass from the challenge map with default settings, and goes back
		// to the start state when the out state reports completion.
		MenuManager.Instance.PopAll( MenuManager.StackPriority.Primary );
		
		GameState_Customisation_In.Origin	= GameState_Customisation_In.CustomisationOrigin.ChallengeMap;
		GameState_Customisation_In.Target	= transform;
		GameState_Customisation_In.Settings = UICustomisation.DEFAULT_SETTINGS;
		
		GameState_Customisation_Out.OnComplete += HandleOnCustomisationTestComplete;

		Game.Instance.SetActiveGameState< GameState_Customisation_In >();
	}

	private void HandleOnCustomisationTestComplete()
	{
		// Unsubscribes first, so the handler runs for this one test only.
		GameState_Customisation_Out.OnComplete -= HandleOnCustomisationTestComplete;
		
		Game.Instance.SetActiveGameState< GameState_Start >();
	}
}
