/*
 * Makes a card out of a Trial that is equipped into the player's trial deck on first activation
 * and later resolved as an encounter. On init the trial's encounter loads and its init encounter
 * begins, and activation waits until that init encounter is gone. Each encounter deals the card to
 * the encounter container, plays its sting, waits for loading, music and voice text, and then
 * hands the phase to the trial. The start phase returns the card to the trial deck, while the
 * resolve phase returns spawner cards and discards the card. Traits, keywords and holder proxies
 * are the base card's followed by the trial's.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fentera;
using Fentera.Data;
using UnityEngine;
using Action = System.Action;

public class TrialCard : Card, IEncounterSource
{
	#region Classes

	/// <summary>
	/// Adapts one of the card's encounter phases to ISequencable: Begin stores the callback and
	/// starts the phase, and the callback runs when the phase finishes, so Begin must be called
	/// before completion.
	/// </summary>
	public abstract class EncounterSequencable : ISequencable
	{
		private TrialCard m_trialCard;
		private Action m_callback;

		public EncounterSequencable( TrialCard a_card )
		{
			m_trialCard = a_card;
		}

		public void Begin( Action a_callback )
		{
			m_callback = a_callback;
			RunEncounter( m_trialCard, OnStartEncounterComplete );
		}

		protected abstract void RunEncounter( TrialCard a_card, Action a_callback );

		protected void OnStartEncounterComplete()
		{
			m_callback();
		}
	}

	public class StartEncounterSequencable : EncounterSequencable
	{
		public StartEncounterSequencable( TrialCard a_card ) : base( a_card ) { }

		protected override void RunEncounter( TrialCard a_card, Action a_callback )
		{
			a_card.RunStartEncounter( a_callback );
		}
	}

	public class TrialEncounterSequencable : EncounterSequencable
	{
		public TrialEncounterSequencable( TrialCard a_card ) : base( a_card ) { }

		protected override void RunEncounter( TrialCard a_card, Action a_callback )
		{
			a_card.RunTrialEncounter( a_callback );
		}
	}

	#endregion

    #region Fields

    [SerializeField] private Trial m_trial;
    [SerializeField] private CardData m_cardData;
    [SerializeField] private string m_musicTrigger;

    #endregion

    #region Properties

    public Trial Trial { get { return m_trial; } }

    /// <summary>
    /// True when the player's trial data already holds this card.
    /// </summary>
    public bool IsEquipped { get { return Trials.Contains( Player.Instance.TrialsData, this ); } }

    public override CardData CardData
    {
        get { return m_cardData; }
        protected set { m_cardData = value; }
    }

    public override CardType CardType
    {
        get { return global::CardType.Trial; }
    }

    public override IStringLibraryReader CardTypeString
    {
        get { return GlobalStrings.Instance.Trial; }
    }

    public override IEnumerable<CardTrait> CardTraits
    {
        get
        {
            foreach( var cardTrait in base.CardTraits )
            {
                yield return cardTrait;
            }

            if( Trial )
            {
                foreach( var cardTrait in Trial.CardTraits )
                {
                    yield return cardTrait;
                }
            }
        }
    }

    protected override IEnumerable<ITaskHolderProxy> EnumerateTaskHolderProxies()
    {
        foreach( var taskHolderProxy in base.EnumerateTaskHolderProxies() )
        {
            yield return taskHolderProxy;
        }

        if( Trial )
        {
            var encounterPrefab = Trial.EncounterPrefab;
            if( encounterPrefab )
            {
                // The encounter prefab is yielded both as a task holder proxy and as a card holder
                // proxy.
                yield return encounterPrefab;
            }
        }
    }

    protected override IEnumerable<ICardHolderProxy> EnumerateCardHolderProxies()
    {
        foreach( var cardHolderProxy in base.EnumerateCardHolderProxies() )
        {
            yield return cardHolderProxy;
        }

        if( Trial )
        {
            var encounterPrefab = Trial.EncounterPrefab;
            if( encounterPrefab )
            {
                yield return encounterPrefab;
            }
        }
    }

    #endregion

    #region ICard

    public override CardData Save()
    {
        // Wraps the base card data and adds the trial's own saved state.
        var data = new TrialCardData( base.Save() );

        data.TrialData = Trial.Save();

        return data;
    }

    public override void Load( CardData a_data )
    {
        base.Load( a_data );

        var data = a_data as TrialCardData;
        // Trial state is restored only when the data was saved as trial card data.
        if( data != null )
        {
            Trial.Load( data.TrialData );
        }
    }

    public override void UpdateTraitBBFields()
    {
        base.UpdateTraitBBFields();

        if( m_trial != null )
        {
            m_trial.UpdateTraitBBFields();
        }
    }

    #endregion

    #region Card

    protected override void Init()
    {
        base.Init();

        StartCoroutine( RunInit() );
    }

    private IEnumerator RunInit()
    {
        // Loading starts before the wait, and the init encounter begins only after the load
        // completes.
        Trial.StartEncounterLoad();

        yield return StartCoroutine( Trial.WaitForEncounterLoad() );

        Trial.BeginInitEncounter( this );
    }

    public override void ReleaseFromPlayer( CardContainer a_targetContainer, Action<Card> a_callback )
    {
        // An equipped card leaving for any container other than the trial deck goes through
        // unequipping; all other releases use the base behaviour.
        if( IsEquipped && a_targetContainer != DeckManager.Instance.PlayerTrialDeck )
        {
            PlayerTrials.Unequip( new PlayerTrials.EquipData { Card = this, TargetContainer = a_targetContainer, Callback = c => a_callback( c ) } );
        }
        else
        {
            base.ReleaseFromPlayer( a_targetContainer, a_callback );
        }
    }

    protected override void OnActivate( Action<Card> a_callback )
    {
        StartCoroutine( WaitAndActivate( a_callback ) );
    }

    private IEnumerator WaitAndActivate( Action<Card> a_callback)
    {
        // Activation waits frame by frame until the trial has no init encounter.
        while( Trial.InitEncounter != null )
        {
            yield return null;
        }

        if( !IsEquipped )
        {
            // First activation starts loading the encounter ahead of time and equips the card,
            // ending activation once it lands in the trial deck.
            Trial.StartEncounterLoad();

            OnActivate_Equip( a_callback );
        }
        else
        {
            // When the card is equipped and no encounter is on the stack, activation ends at once;
            // otherwise the resolve phase runs first.
            if( Encounter.EncounterStack.Count == 0 )
            {
                EndActivate( a_callback );
            }
            else
            {
                RunTrialEncounter( () =>
                {
                    EndActivate( a_callback );
                } );
            }
        }
    }

    #endregion

    #region Private Methods

    protected virtual void OnActivate_Equip( Action<Card> a_callback )
    {
        PlayerTrials.Equip( new PlayerTrials.EquipData { Card = this, TargetContainer = DeckManager.Instance.PlayerTrialDeck, Callback = c => EndActivate( a_callback ) } );
    }

    #endregion

    #region Encounter

    private void RunEncounter( Trial.PhaseType a_phase, Action a_callback )
    {
        // The sting and the rest of the start wait until the card reaches the encounter container.
        var dealData = new DealData { Card = this, ToContainer = DeckManager.Instance.EncounterContainer, Callback = (c, cc) => { TriggerSting( Sting ); StartCoroutine( WaitAndStartEncounter( a_phase, a_callback ) ); } };

        // Loading starts before the deal so it can progress while the card moves.
        m_trial.StartEncounterLoad();

        Deal( dealData );
    }

    private IEnumerator WaitAndStartEncounter( Trial.PhaseType a_phase, Action a_callback )
    {
        yield return StartCoroutine( m_trial.WaitForEncounterLoad() );

        if( !string.IsNullOrEmpty( m_musicTrigger ) )
        {
            TriggerEffect( m_musicTrigger );
        }

        // Holds the encounter back for as long as the voice reports a positive text delay.
        float delayEncounterForVoice = Voice.Instance.CalculateTextDelay();

        if( delayEncounterForVoice > 0f )
        {
            yield return new WaitForSeconds( delayEncounterForVoice );
        }

        m_trial.BeginEncounter( this, a_phase, a_callback );
    }

    private void RunStartEncounter( Action a_callback )
    {
        RunEncounter( Trial.PhaseType.Start, () => OnStartEncounterEnd( a_callback ) );
    }

    private void OnStartEncounterEnd( Action a_callback )
    {
        // After the start phase the card goes back to the trial deck; the callback is called right
        // after that deal is requested.
        Deal( new DealData { Card = this, ToContainer = DeckManager.Instance.PlayerTrialDeck } );
        a_callback();
    }

    private void RunTrialEncounter( Action a_callback )
    {
        RunEncounter( Trial.PhaseType.Resolve, () => OnTrialEncounterEnd( a_callback ) );
    }

    private void OnTrialEncounterEnd( Action a_callback )
    {
        // The stop effect fires only for trials that started music.
        if( !string.IsNullOrEmpty( m_musicTrigger ) )
        {
            TriggerEffect( "encounter_music_stop" );
        }

        // Spawner cards in both the enemy and friendly containers go back before the trial card is
        // discarded and the callback runs.
        DeckManager.Instance.ReturnSpawnerCards( DeckManager.Instance.EnemyContainer );
        DeckManager.Instance.ReturnSpawnerCards( DeckManager.Instance.FriendlyContainer );

        Discard( new DealData { Card = this } );
        a_callback();
    }

    #endregion

    #region Keywords

    public override IEnumerable<Keyword> Keywords
    {
        get
        {
            // Base keywords come first, then the trial's when one is set.
            foreach( var keyword in base.Keywords )
            {
                yield return keyword;
            }

            if( Trial )
            {
                foreach( var keyword in Trial.Keywords )
                {
                    yield return keyword;
                }
            }
        }
    }

    #endregion
}
