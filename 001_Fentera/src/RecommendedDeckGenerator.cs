using System.Collections.Generic;

/// <summary>
/// Recommends a deck: pinned cards first, then the challenge's recommended cards, a quota of new
/// cards, a quota of cards that can win tokens, and finally any cards that fit, deprecated ones
/// last.
/// </summary>
public class RecommendedDeckGenerator<T> : DeckGenerator<T> where T : Card
{
    private List<DeckGenerator<T>.Pass> m_passes = null;

    protected override IEnumerable<DeckGenerator<T>.Pass> AllPasses
    {
        get { return m_passes; }
    }

    public RecommendedDeckGenerator(DeckGenerator<T>.Data a_data)
        : base(a_data) { }

    protected override void InitPasses(DeckGenerator<T>.Data a_data)
    {
        m_passes = new List<DeckGenerator<T>.Pass>
        {
            new PinnedPass(),
            new RecommendedPass(),
            new NewCardPass(),
            new TokenCardPass(),
            new FillPass(),
        };
    }
}
