/*
 * Voice condition that passes when the game is in the idle context chosen by m_state, read from
 * Game's active state. Deck builder and challenge map share GameState_ChallengeMap and are told
 * apart by whether DeckBuilder is active.
 */
using System;
using UnityEngine;

public class ConditionVoiceIdle : Condition
{
    public enum State
    {
        Attract,
        ChallengeMap,
        DeckBuilder,
        Play,
    }

    [SerializeField] private State m_state;

    public override bool Check()
    {
        switch (m_state)
        {
            case State.Attract:
                return this.CheckAttract();
            case State.ChallengeMap:
                return this.CheckChallengeMap();
            case State.DeckBuilder:
                return this.CheckDeckBuilder();
            case State.Play:
                return this.CheckPlay();
            default:
                // A state value outside the four names throws instead of failing.
                throw new NotSupportedException();
        }
    }

    private bool CheckAttract()
    {
        return Game.Instance.ActiveGameState is GameState_Attract;
    }

    private bool CheckChallengeMap()
    {
        // Excludes the deck builder, so ChallengeMap and DeckBuilder never pass together.
        return Game.Instance.ActiveGameState is GameState_ChallengeMap && !this.CheckDeckBuilder();
    }

    private bool CheckDeckBuilder()
    {
        return Game.Instance.ActiveGameState is GameState_ChallengeMap && DeckBuilder.Instance.IsActive;
    }

    private bool CheckPlay()
    {
        return Game.Instance.ActiveGameState is GameState_Map;
    }
}
