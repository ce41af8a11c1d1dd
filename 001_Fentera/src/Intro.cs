/*
 * Runs the game's opening sequence: sunset, depth-of-field fade, voice line, intro camera and an
 * attract deal of challenge cards. Setup must run first, because it creates the sunset quad and
 * property block that FadeSun and SkipIntro use. Play then starts the timed effects as parallel
 * coroutines and waits only for the intro camera before switching to the map camera. EndAttract or
 * TrailerStartAttract later discard the dealt cards. IntroItem objects register themselves here,
 * are shown in Setup and are destroyed by Clean.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CinematicEffects;

public class Intro : MonoBehaviour, ITransition
{
	// Members
	[SerializeField] private float m_sunsetLerpTime = 30.0f;
	[SerializeField] private float m_dofLerpTime = 10.0f;
	[SerializeField] private float m_initialVoiceDelay = 7.0f;
	[SerializeField] private Model m_sunsetQuadPrefab = null;
	[SerializeField, ColorUsage(true, true, 0f, 10f, 0.125f, 3f)] private Color m_sunsetStartColour;
	[SerializeField, ColorUsage(true, true, 0f, 10f, 0.125f, 3f)] private Color m_sunsetEndColour;
	[SerializeField] private CardContainer m_introductionCardStartContainer = null;
	[SerializeField] private DealSequenceCardContainerController m_cardController = null;

	/// <summary>
	/// Filled by IntroItem.Start; Contains blocks duplicates.
	/// </summary>
	private List<IntroItem> m_introItems = new List<IntroItem>();
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so IntroItem can wait on it and check it for null.
	/// </summary>
	private static Intro m_instance = null;
	/// <summary>
	/// Stays null when the UI camera has no DepthOfField component. Play then skips the blur fade.
	/// </summary>
	private DepthOfField m_dofComponent = null;
	private Renderer m_sunsetQuad;
	private MaterialPropertyBlock m_propertyBlock;

	// Properties
	public static Intro Instance
	{
		get { return m_instance; }
	}

	// Methods
	private void Awake()
	{
		m_instance = this;
	}

	private void OnDestroy()
	{
		m_instance = null;
	}

	public void RegisterIntroItem( IntroItem a_item )
	{
		if ( !m_introItems.Contains( a_item ) )
		{
			m_introItems.Add( a_item );
		}
	}

	public void DeRegisterIntroItem( IntroItem a_item )
	{
		m_introItems.Remove( a_item );
	}

	public void Setup()
	{
		SetupDoF();

		if ( CaravanLantern.Instance != null )
		{
			CaravanLantern.Instance.ToIntro( 0.0f );
		}

		// The instantiated quad is destroyed either at the end of FadeSun or by SkipIntro.
		m_sunsetQuad = Instantiate( m_sunsetQuadPrefab ).GetComponentInChildren<Renderer>();
		m_propertyBlock = new MaterialPropertyBlock();
		m_propertyBlock.SetColor( "_EmissionColor", m_sunsetStartColour );
		m_sunsetQuad.SetPropertyBlock( m_propertyBlock );
		
		foreach( IntroItem item in m_introItems )
		{
			item.SetVisible( true );
		}
	}
	
	/// <summary>
	/// Destroys the quad created in Setup, so Setup must run first. It then moves the camera
	/// straight to the map without the fades.
	/// </summary>
	public void SkipIntro()
	{
		GameObject cameraObj = UI3D.Instance.UICamera.gameObject;
		m_dofComponent = cameraObj.GetComponent<DepthOfField>();

		if ( m_dofComponent != null )
		{
			m_dofComponent.enabled = false;
		}

		Destroy( m_sunsetQuad.gameObject );
		CardCamera.Instance.Add( CardCamera.Instance.MapCamera, 0.0f, 5.0f, false );
	}

	/// <summary>
	/// The voice, attract, sun and blur coroutines run independently. Only the intro camera's Play
	/// is awaited, so they may still be running when the map camera is added.
	/// </summary>
	public IEnumerator Play()
	{
		UIManager.Instance.TriggerEffect( "intro_start" );
		Dealer.Instance.PlayAnimation( Dealer.Animation.Intro );

		StartCoroutine( TriggerVoice() );

		var cardCamera = CardCamera.Instance;
		var introCamera = cardCamera.IntroCamera;
		cardCamera.Add( introCamera, 0.0f );

		StartCoroutine( StartAttract() );
		StartCoroutine( FadeSun() );
		if ( m_dofComponent != null )
		{
			StartCoroutine( FadeDoF() );
		}

		// Waits for the intro camera's coroutine to finish, then one extra frame, before the
		// camera is removed.
		yield return StartCoroutine( introCamera.Play( this ) );
		yield return null;
		
		cardCamera.Remove( introCamera, 0.0f );

		cardCamera.Add( CardCamera.Instance.MapCamera, 0.0f, 5.0f, false );

		if ( CaravanLantern.Instance != null )
		{
			CaravanLantern.Instance.ToDefault( 3.0f );
		}
	}

	private IEnumerator TriggerVoice()
	{
		yield return new WaitForSeconds( m_initialVoiceDelay );
		Voice.Instance.PostTrigger( Voice.Trigger.Intro );
	}

	/// <summary>
	/// Far blur goes from 27 to 0 over m_dofLerpTime; e.g. with 10 s, after 5 s the radius is 13.5.
	/// The first frame drops from SetupDoF's 35 to about 27.
	/// </summary>
	private IEnumerator FadeDoF()
	{
		float time = 0.0f;
		float totalTime = m_dofLerpTime;

		while ( time < totalTime )
		{
			time += Time.deltaTime;

			// On the last frame time/totalTime can pass 1; Mathf.Lerp clamps the value, so the
			// radius ends at exactly 0.
			float val = Mathf.Lerp( 27.0f, 0.0f, time / totalTime );
			m_dofComponent.blur.farRadius = val;
			yield return null;
		}

		m_dofComponent.enabled = false;
	}

	/// <summary>
	/// Blends the emission colour from start to end over m_sunsetLerpTime; e.g. at 15 s of 30 the
	/// colour is halfway. The quad is destroyed afterwards.
	/// </summary>
	private IEnumerator FadeSun()
	{
		float time = 0.0f;
		float totalTime = m_sunsetLerpTime;

		while ( time < totalTime )
		{
			time += Time.deltaTime;

			Color col = Color.Lerp( m_sunsetStartColour, m_sunsetEndColour, time / totalTime );
			// The property block changes the colour on this renderer without creating a new
			// material instance.
			m_propertyBlock.SetColor( "_EmissionColor", col );
			m_sunsetQuad.SetPropertyBlock( m_propertyBlock );
			yield return null;
		}
		Destroy( m_sunsetQuad.gameObject );
	}

	private void SetupDoF()
	{
		GameObject cameraObj = UI3D.Instance.UICamera.gameObject;
		m_dofComponent = cameraObj.GetComponent<DepthOfField>();

		if ( m_dofComponent != null )
		{
			m_dofComponent.enabled = true;
			m_dofComponent.blur.farRadius = 35.0f;
			m_dofComponent.blur.nearRadius = 0.0f;
			m_dofComponent.settings.quality = DepthOfField.QualityPreset.Medium;
		}
	}

	/// <summary>
	/// Discards every dealt card at once, since all durations are zero. The callback then removes
	/// the start-container cards and restarts the deal without StartAttract's 7 s wait.
	/// </summary>
	public void TrailerStartAttract()
	{
        CardBatchDeal.Data discardData = new CardBatchDeal.Data
        {
            Cards = new List<Card>( m_cardController.Container.Cards ),
            ToContainer = m_introductionCardStartContainer,
            MaxTotalDuration = 0.0f,
            AccelerationRate = 0.98f,
            Direction = CardBatchDeal.Direction.BackToFront,
            OnDealAction = ( card ) =>
            {
                m_cardController.RemoveCard( card );
            },
            Callback = CleanUpTrailerIntroCards,
            Interval = 0.0f,
            Duration = 0.0f,
        };

        // This stops every coroutine this behaviour started, such as a running StartAttract,
        // FadeSun or FadeDoF, before the discard.
        StopAllCoroutines();
        Card.Discard( discardData );
	}

    private void CleanUpTrailerIntroCards( CardBatchDeal.Data a_data )
    {
        CleanUpIntroductionCards( a_data );
        StartCoroutine( DoTrailerStartAttract() );
    }

    private IEnumerator DoTrailerStartAttract()
    {
        // The `as` cast yields null unless the container's layout is a LimitCardContainerLayout,
        // and the next line needs it.
        var cardLimitLayout = m_cardController.Container.Layout as LimitCardContainerLayout;
        int cardLimit       = cardLimitLayout.Limit;

        var cards    = ChallengeManager.Instance.ChallengeCardPrefabs.ToList();
        // Prefabs beyond the layout limit are shown as fake cards; e.g. 12 prefabs with limit 8
        // gives 4 fake cards and 8 real ones created below.
        int fakeCount = Mathf.Max( 0, cards.Count - cardLimit );
        cardLimitLayout.LayoutModel.SetFakeCardCount( fakeCount, m_cardController.Container.Cards );

        m_cardController.TotalCards = cards.Count;
        m_cardController.CardParticleWorld.RespawnAllParticles();

        List<Card> introCards = new List<Card>();
        for ( int i = 0; i < cards.Count && i < cardLimit; ++i )
        {
            Card card = Card.Create( cards[ i ], m_introductionCardStartContainer, true );
            introCards.Add( card );
        }

        m_cardController.AnimateToEnd();

        // Deals from the front of the list, one card every 0.5 s; e.g. 8 cards take about 4 s.
        while( introCards.Count > 0 )
        {
            Card card = introCards[ 0 ];
            Card.Deal( new Card.DealData
            {
                Card = card,
                Arrange = false,
                ToContainer = m_cardController.Container,
            } );

            yield return new WaitForSeconds( 0.5f );

            introCards.RemoveAt( 0 );
        }

        // Runs only after every real card has been dealt.
        m_cardController.AddLoops();
    }

	/// <summary>
	/// Plays the attract animation and sets up the same cards as DoTrailerStartAttract, but waits 7
	/// s before dealing them.
	/// </summary>
	public IEnumerator StartAttract()
	{
		Dealer.Instance.PlayAnimation( Dealer.Animation.Attract );

        var cardLimitLayout = m_cardController.Container.Layout as LimitCardContainerLayout;
        int cardLimit       = cardLimitLayout.Limit;

        var cards    = ChallengeManager.Instance.ChallengeCardPrefabs.ToList();
        int fakeCount = Mathf.Max( 0, cards.Count - cardLimit );
        cardLimitLayout.LayoutModel.SetFakeCardCount( fakeCount, m_cardController.Container.Cards );

        m_cardController.TotalCards = cards.Count;
        m_cardController.CardParticleWorld.RespawnAllParticles();

        List<Card> introCards = new List<Card>();
        for ( int i = 0; i < cards.Count && i < cardLimit; ++i )
        {
            Card card = Card.Create( cards[ i ], m_introductionCardStartContainer, true );
            introCards.Add( card );
        }

		yield return new WaitForSeconds( 7.0f );

		m_cardController.AnimateToEnd();
		
        while( introCards.Count > 0 )
        {
            Card card = introCards[ 0 ];
            Card.Deal( new Card.DealData
            {
                Card = card,
                Arrange = false,
                ToContainer = m_cardController.Container,
            } );

            yield return new WaitForSeconds( 0.5f );

            introCards.RemoveAt( 0 );
        }

        m_cardController.AddLoops();
	}

	/// <summary>
	/// Discards all dealt cards back to the start container over at most 2 s. Its callback then
	/// destroys those cards.
	/// </summary>
	public void EndAttract()
	{
		CardBatchDeal.Data discardData = new CardBatchDeal.Data
		{
			Cards = new List<Card>( m_cardController.Container.Cards ),
			ToContainer = m_introductionCardStartContainer,
			MaxTotalDuration = 2.0f,
			AccelerationRate = 0.98f,
			Direction = CardBatchDeal.Direction.BackToFront,
			OnDealAction = ( card ) =>
			{
				m_cardController.RemoveCard( card );
			},
			Callback = CleanUpIntroductionCards,
		};

		Card.Discard( discardData );
		Dealer.Instance.PlayAnimation( Dealer.Animation.CardsToTable );
	}

	public void Clean()
	{
		foreach( IntroItem item in m_introItems )
		{
			item.Remove();
		}

		m_introItems.Clear();
	}

	/// <summary>
	/// Always takes index 0 until the container is empty, so removal never skips cards as the list
	/// shrinks.
	/// </summary>
	private void CleanUpIntroductionCards( CardBatchDeal.Data a_data )
	{
		while( m_introductionCardStartContainer.Cards.Count > 0 )
		{
			Card card = m_introductionCardStartContainer.Cards[ 0 ];

			m_introductionCardStartContainer.RemoveCard( card, 0 );
			GameObject.Destroy( card.gameObject );
		}
	}

	/// <summary>
	/// Together with CanProceed, this tells the transition system that the intro cannot be skipped
	/// and may always proceed.
	/// </summary>
	public bool Skip
	{
		get { return false; }
	}

	public bool CanProceed
	{
		get { return true; }
	}

	/// <summary>
	/// Polls scaled Time.time each frame and ends on the first frame where elapsed time reaches
	/// a_time.
	/// </summary>
	public IEnumerator WaitForSeconds( float a_time )
	{
		float time = Time.time;

		while( Time.time - time < a_time )
		{
			yield return null;
		}
	}
}
