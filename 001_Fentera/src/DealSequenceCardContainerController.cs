using Fentera.Particles;
using Fentera.Particles.Forces;
using UnityEngine;

/// <summary>
/// The card ring of a deal sequence: every card dealt into the container joins the particle
/// world and is pulled by the orbit force onto its own place on the ring, TotalCards places in
/// all. AnimateToEnd opens the ring out from a bunch to its full spread; AddLoops sends the ring
/// round a few more times once the deal is done.
/// </summary>
public class DealSequenceCardContainerController : CardParticleContainerController
{
    [SerializeField] private CardParticleOrbitForce m_orbitForce;

    /// <summary>
    /// Seconds AnimateToEnd takes to open the ring out.
    /// </summary>
    [SerializeField] private float m_animateDuration = 2f;

    [SerializeField] private GoEaseType m_animateEase = GoEaseType.CubicInOut;

    /// <summary>
    /// Whole turns AddLoops adds, and the seconds they take.
    /// </summary>
    [SerializeField] private int m_loops = 1;
    [SerializeField] private float m_loopDuration = 2f;

    private int m_totalCards;
    private bool m_forceAdded;

    public CardParticleOrbitForce OrbitForce
    {
        get { return m_orbitForce; }
    }

    /// <summary>
    /// The number of cards the ring makes room for.
    /// </summary>
    public int TotalCards
    {
        get { return m_totalCards; }
        set
        {
            m_totalCards = value;
            if (m_orbitForce != null)
            {
                m_orbitForce.SlotCount = value;
            }
        }
    }

    private void Awake()
    {
        if (m_orbitForce != null && CardParticleWorld != null && !m_forceAdded)
        {
            CardParticleWorld.Add(m_orbitForce);
            m_forceAdded = true;
        }
    }

    private void OnEnable()
    {
        if (Container != null)
        {
            Container.CardTransitionInEvent += OnCardTransitionIn;
        }
    }

    private void OnDisable()
    {
        if (Container != null)
        {
            Container.CardTransitionInEvent -= OnCardTransitionIn;
        }
    }

    /// <summary>
    /// Opens the ring from a bunch to its full spread.
    /// </summary>
    public void AnimateToEnd()
    {
        if (m_orbitForce == null)
        {
            return;
        }
        CardParticleOrbitForce.TweenProperty(m_orbitForce, CardParticleOrbitForce.OrbitProperty.Spread, 0f, 1f, m_animateDuration, m_animateEase);
    }

    /// <summary>
    /// Sends the ring round m_loops more times on top of its own turning.
    /// </summary>
    public void AddLoops()
    {
        if (m_orbitForce == null || m_loops <= 0)
        {
            return;
        }
        float speed = m_orbitForce.GetProperty(CardParticleOrbitForce.OrbitProperty.Speed);
        // The extra speed falls off linearly, so starting at twice the average covers the turns.
        float extra = (m_loopDuration > 0f) ? 2f * 360f * m_loops / m_loopDuration : 0f;
        CardParticleOrbitForce.TweenProperty(m_orbitForce, CardParticleOrbitForce.OrbitProperty.Speed, speed + extra, speed, m_loopDuration, GoEaseType.Linear);
    }

    private void OnCardTransitionIn(Card a_card)
    {
        Add(a_card);
    }

    /// <summary>
    /// A dealt card starts from where it stands, facing the way it faces.
    /// </summary>
    protected override void OnCardAdded(ref CardParticle a_particle, Card a_card)
    {
        a_particle.Position = a_card.transform.position;
        a_particle.Rotation = a_card.transform.rotation;
        a_particle.Velocity = Vector3.zero;
        base.OnCardAdded(ref a_particle, a_card);
    }
}
