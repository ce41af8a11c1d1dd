using System.Collections;
using UnityEngine;

/// <summary>
/// The dealer across the table. Game moments play his animations by name from the Animation enum,
/// whose member names are the animator's trigger names.
/// </summary>
public class Dealer : AnimatedProp
{
    public enum Animation
    {
        Idle,
        Intro,
        Attract,
        DealStart,
        DealEnd,
        DealTamper,
        DealTamperEnd,
        DealDisplayToken,
        CardsToTable,
        SelectEncounter,
        DeckChangesStart,
        DeckChangesNext,
        DeckChangesEnd,
        DeckChangesEndToIdle,
        CombatIntro,
        CombatOutro,
        GenderCardSelection,
        GenderCardSelectionComplete
    }

    private static Dealer m_instance;

    public static Dealer Instance { get { return m_instance; } }

    protected override void Awake()
    {
        m_instance = this;
        base.Awake();
    }

    private void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    /// <summary>
    /// Returns null when the dealer has no animator to play on.
    /// </summary>
    public AnimationMecanimHelper PlayAnimation(Animation a_animation, AnimatorEvents.AnimationEventDelegate a_onAnimationEvent = null)
    {
        return PlayAnimation(a_animation.ToString(), a_onAnimationEvent, null);
    }

    /// <summary>
    /// Yields once per frame until the animation has completed, so a caller can wait on it.
    /// </summary>
    public IEnumerator PlayAnimationAndWait(Animation a_animation, AnimatorEvents.AnimationEventDelegate a_onAnimationEvent)
    {
        AnimationMecanimHelper helper = PlayAnimation(a_animation, a_onAnimationEvent);
        if (helper == null)
        {
            yield break;
        }
        while (!helper.Completed)
        {
            yield return null;
        }
    }
}
