/*
 * Drives the challenge-map unlock animation and turns its steps into callbacks for other map
 * components. Prepare stores the last challenge result and the map state. It also seeds two
 * animator integers, "numUnlocks" and "numNewLocked", which then serve as countdowns. NextUnlock
 * and NextLockedTier each use up one step per call and work out which card to reveal from how many
 * remain. The Completion_ methods and End forward the stored result or map state to whichever
 * handler is assigned. Prepare must run before any of the other steps, because they read the
 * fields it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChallengeMapUnlockSequence : MonoBehaviour
{
    /// <summary>
    /// Its Animator holds the unlock countdowns, so the remaining counts live in animator
    /// parameters and not in fields of this class.
    /// </summary>
    [SerializeField] private AnimatedProp   m_animatedProp  = null;

    public delegate void ChallengeResultDelegate( Fentera.Data.ChallengeResultData a_data );
    public delegate void ChallengeCardListDelegate( List<ChallengeCard> a_cards );
    public delegate void ChallengeCardDelegate( ChallengeCard a_card );
    public delegate ChallengeMapLocation LocationChallengeCardDelegate( ChallengeCard a_card );
    public delegate void Delegate();

    /// <summary>
    /// Handlers fired from Prepare in this order: token state, then unlocks, then the next locked
    /// tier. Each one is optional and is skipped when unassigned.
    /// </summary>
    public ChallengeResultDelegate  OnPrepareTokenState;
    public ChallengeMap.StateDataDelegate      OnPrepareUnlocks;
    public ChallengeCardListDelegate OnPrepareNextLocked;

    /// <summary>
    /// Handlers forwarded by the Completion_ methods and End. The nav and location handlers receive
    /// the last challenge result; the lighting and map handlers receive the map state.
    /// </summary>
    public ChallengeResultDelegate  OnComplete_NavStart;
    public ChallengeResultDelegate  OnComplete_NavEnd;
    public ChallengeResultDelegate  OnComplete_Location;
    public ChallengeMap.StateDataDelegate      OnComplete_Lighting;
    public ChallengeMap.StateDataDelegate      OnComplete_Map;

    /// <summary>
    /// Per-card handlers for the unlock steps. OnUnlock_Location returns the spawned location, or
    /// null, in which case the nav unlock runs at once.
    /// </summary>
    public LocationChallengeCardDelegate    OnUnlock_Location;
    public ChallengeCardDelegate            OnUnlock_Nav;
    public ChallengeCardDelegate            OnRevealNextLocked;
    public ChallengeResultDelegate          OnUnlockToken;

    //--------------------------------------------------------------------------

    private Fentera.Data.ChallengeResultData    m_lastChallengeResult   = null;
    private ChallengeMap.StateData              m_mapState              = null;

    //--------------------------------------------------------------------------

    public void Prepare( Fentera.Data.ChallengeResultData a_lastChallengeResult, ChallengeMap.StateData a_mapState )
    {
        m_lastChallengeResult   = a_lastChallengeResult;
        m_mapState              = a_mapState;

        // One unlock per new card; NextUnlock counts this down to zero.
        m_animatedProp.Animator.SetInteger( "numUnlocks", m_mapState.NewChallengeCards.Count );

        if( m_mapState.NextLockedTier != null )
        {
            m_animatedProp.Animator.SetInteger( "numNewLocked", m_mapState.NextLockedTier.ChallengeCardPrefabCount );
        }

        if( OnPrepareTokenState != null )
        {
            OnPrepareTokenState( m_lastChallengeResult );
        }

        if( OnPrepareUnlocks != null )
        {
            OnPrepareUnlocks( m_mapState );
        }
        
        if( m_mapState.NextLockedTier != null )
        {
            // ToList hands the handler its own list, built from the tier's card prefabs.
            List<ChallengeCard> cards = m_mapState.NextLockedTier.ChallengeCardPrefabs.ToList();
            if( OnPrepareNextLocked != null )
            {
                OnPrepareNextLocked( cards );
            }
        }

    }

    //--------------------------------------------------------------------------

    public void Completion_NavStart()
    {
        if( OnComplete_NavStart != null )
        {
            OnComplete_NavStart( m_lastChallengeResult );
        }
    }

    //--------------------------------------------------------------------------

    public void Completion_UnlockToken()
    {
        if( OnUnlockToken != null )
        {
            OnUnlockToken( m_lastChallengeResult );
        }
    }

    //--------------------------------------------------------------------------

    public void Completion_Location()
    {
        if( OnComplete_Location != null )
        {
            OnComplete_Location( m_lastChallengeResult );
        }
    }

    //--------------------------------------------------------------------------

    public void Completion_Lighting()
    {
        if( OnComplete_Lighting != null )
        {
            OnComplete_Lighting( m_mapState );
        }
    }

    //--------------------------------------------------------------------------

    public void Completion_Map()
    {
        if( OnComplete_Map != null )
        {
            OnComplete_Map( m_mapState );
        }
    }

    //--------------------------------------------------------------------------

    public void NextUnlock()
    {
        // The animator parameter is the remaining count, so the card index is derived from it.
        // With 3 new cards, the first call reads 3 and unlocks index 0, and the next reads 2 and
        // unlocks index 1. Once the count reaches 0, further calls do nothing.
        int numNewCards = m_animatedProp.Animator.GetInteger( "numUnlocks" );
        if( numNewCards > 0 )
        {
            int unlockIndex = m_mapState.NewChallengeCards.Count - numNewCards;
            ChallengeCard card = m_mapState.NewChallengeCards[ unlockIndex ];
            numNewCards--;
            // Written back before the location handler runs, so that handler already sees the
            // decremented count.
            m_animatedProp.Animator.SetInteger( "numUnlocks", numNewCards );

            // spawn location
            if( OnUnlock_Location != null )
            {
                // When a location is returned, the nav unlock waits until the location reports it
                // has landed; with no location it runs immediately. If OnUnlock_Location is
                // unassigned, neither happens for this card.
                ChallengeMapLocation location = OnUnlock_Location( card );
                if( location != null )
                {
                    location.OnUnlockedLanded += OnUnlockedLocationLanded;
                }
                else
                {
                    NextUnlock_Nav( card );
                }
            }

        }
    }

    //--------------------------------------------------------------------------

    private void OnUnlockedLocationLanded( ChallengeMapLocation a_location )
    {
        // Unsubscribes first so each location triggers its nav unlock only once, then passes on
        // the location's own card prefab.
        a_location.OnUnlockedLanded -= OnUnlockedLocationLanded;
        NextUnlock_Nav( a_location.CardPrefab );
    }

    //--------------------------------------------------------------------------

    private void NextUnlock_Nav( ChallengeCard a_card )
    {
        if( OnUnlock_Nav != null )
        {
            OnUnlock_Nav(a_card);
        }
    }

    //--------------------------------------------------------------------------

    public void NextLockedTier()
    {
        int numNewLocked = m_animatedProp.Animator.GetInteger( "numNewLocked" );
        if( numNewLocked > 0 )
        {
            // Same countdown as NextUnlock, but over the next locked tier's card prefabs. Here the
            // reveal handler runs before the count is decremented.
            int unlockIndex = m_mapState.NextLockedTier.ChallengeCardPrefabCount - numNewLocked;
            ChallengeCard card = m_mapState.NextLockedTier.ChallengeCardPrefabs.ElementAt( unlockIndex );
            if( OnRevealNextLocked != null )
            {
                OnRevealNextLocked( card );
            }
            numNewLocked--;
            m_animatedProp.Animator.SetInteger( "numNewLocked", numNewLocked );
        }
    }

    //--------------------------------------------------------------------------

    public void End()
    {
        if( OnComplete_NavEnd != null )
        {
            OnComplete_NavEnd( m_lastChallengeResult );
        }
    }

    //--------------------------------------------------------------------------

    public void StartSequence( Action a_callback )
    {
        // The callback runs through OnSequenceComplete when the "start" animation finishes; the
        // argument given to the completion lambda is ignored.
        m_animatedProp.PlayAnimation( "start", null, s => OnSequenceComplete( a_callback ) );
    }

    //--------------------------------------------------------------------------

    private void OnSequenceComplete( Action a_callback )
    {
        // A null callback is allowed and simply skipped.
        if( a_callback != null )
        {
            a_callback();
        }
    }

    //--------------------------------------------------------------------------
}
