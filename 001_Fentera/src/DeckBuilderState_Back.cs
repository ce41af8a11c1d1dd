/*
 * Backs out of the deck builder. The builder is closed on entry, and the state's own transition-in
 * starts only after the challenge description has finished hiding.
 */
using HutongGames.PlayMaker;
using System.Collections;
using UnityEngine;

public class DeckBuilderState_Back : DeckBuilderState
{
    [SerializeField] private Transition m_challengeDescriptionTransition;

    protected override void TransitionIn()
    {
        StartCoroutine(DoOnTransitionIn());
    }

    private IEnumerator DoOnTransitionIn()
    {
        m_challengeDescriptionTransition.SetAutoHide();

        // Polls once per frame until the hide transition ends.
        while (m_challengeDescriptionTransition.IsTransitioning)
            yield return null;

        base.TransitionIn();
    }

    protected override void OnEnter()
    {
        // The builder is closed before the base enter logic runs.
        DeckBuilder.Close(true);

        base.OnEnter();
    }
}
