/*
 * Deck generator whose AllPasses yields only the PinnedPass that InitPasses creates, so it applies
 * that single pass and no other.
 */
using System.Collections.Generic;

public class ChallengeInitDeckGenerator<T> : DeckGenerator<T> where T : Card
{
    DeckGenerator<T>.PinnedPass m_pinnedPass = null;

    protected override IEnumerable<DeckGenerator<T>.Pass> AllPasses
    {
        get
        {
            yield return m_pinnedPass;
        }
    }

    public ChallengeInitDeckGenerator(DeckGenerator<T>.Data a_data)
        : base(a_data) { }

    protected override void InitPasses(DeckGenerator<T>.Data a_data)
    {
        m_pinnedPass = new PinnedPass();
    }
}
