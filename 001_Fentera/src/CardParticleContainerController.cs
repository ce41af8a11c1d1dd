using System.Collections.Generic;
using Fentera.Particles;
using UnityEngine;

/// <summary>
/// Lets a card particle world move the cards of a container: card i follows particle i while it
/// still sits in the container and is not flying anywhere. Pulses kick the particles.
/// </summary>
public class CardParticleContainerController : MonoBehaviour
{
    [SerializeField] private CardContainer m_container;
    [SerializeField] private CardParticleWorld m_cardParticleWorld;

    /// <summary>
    /// PulseSpeed multiplies every particle's velocity by this.
    /// </summary>
    [SerializeField] private float m_pulseSpeedMultiplier = 2.0f;

    /// <summary>
    /// PulseSize pushes every particle away from the controller by this speed.
    /// </summary>
    [SerializeField] private float m_pulseSizeImpulse = 1.0f;

    private List<Card> m_cards = new List<Card>();

    /// <summary>
    /// Particles this controller added to the world and has not removed; it can run ahead of the
    /// card list when a caller clears Cards, and those particles are then reused.
    /// </summary>
    private int m_particleCount;

    public CardContainer Container
    {
        get { return m_container; }
    }

    public CardParticleWorld CardParticleWorld
    {
        get { return m_cardParticleWorld; }
    }

    public List<Card> Cards
    {
        get { return m_cards; }
    }

    /// <summary>
    /// Puts a_card under the world's control with a particle of its own.
    /// </summary>
    public void Add(Card a_card)
    {
        if (a_card == null || m_cards.ContainsRef(a_card))
        {
            return;
        }

        m_cards.Add(a_card);
        int index = m_cards.Count - 1;
        if (m_particleCount < m_cards.Count)
        {
            m_cardParticleWorld.AddParticle();
            m_particleCount++;
        }

        CardParticle particle = m_cardParticleWorld.Particles[index];
        OnCardAdded(ref particle, a_card);
        // Written back so the hook's changes are kept in the world.
        m_cardParticleWorld.Particles[index] = particle;
    }

    /// <summary>
    /// Releases a_card from the world's control; where the card goes is up to the caller.
    /// </summary>
    public void RemoveCard(Card a_card)
    {
        int index = m_cards.IndexOfRef(a_card);
        if (index < 0)
        {
            return;
        }

        m_cards.RemoveAt(index);
        if (m_particleCount > 0)
        {
            // Later particles move down one place with their cards, so no card jumps.
            for (int i = index; i < m_particleCount - 1; i++)
            {
                m_cardParticleWorld.Particles[i] = m_cardParticleWorld.Particles[i + 1];
            }
            m_cardParticleWorld.RemoveParticle();
            m_particleCount--;
        }
    }

    /// <summary>
    /// Runs for each new card before its particle is written back, to set the particle up.
    /// </summary>
    protected virtual void OnCardAdded(ref CardParticle a_particle, Card a_card)
    {
    }

    /// <summary>
    /// Every particle briefly speeds up.
    /// </summary>
    public void PulseSpeed()
    {
        for (int i = 0; i < m_particleCount; i++)
        {
            CardParticle particle = m_cardParticleWorld.Particles[i];
            particle.Velocity *= m_pulseSpeedMultiplier;
            m_cardParticleWorld.Particles[i] = particle;
        }
    }

    /// <summary>
    /// Every particle is pushed outwards, so the cloud of cards swells.
    /// </summary>
    public void PulseSize()
    {
        Vector3 centre = transform.position;
        for (int i = 0; i < m_particleCount; i++)
        {
            CardParticle particle = m_cardParticleWorld.Particles[i];
            Vector3 outwards = particle.Position - centre;
            if (outwards.sqrMagnitude > 1e-8f)
            {
                particle.Velocity += outwards.normalized * m_pulseSizeImpulse;
            }
            m_cardParticleWorld.Particles[i] = particle;
        }
    }

    protected virtual void LateUpdate()
    {
        for (int i = 0; i < m_cards.Count && i < m_particleCount; i++)
        {
            Card card = m_cards[i];
            if (card == null || card.Container != m_container || card.MotionController.HasTarget)
            {
                continue;
            }

            CardParticle particle = m_cardParticleWorld.Particles[i];
            card.transform.SetPositionAndRotation(particle.Position, particle.Rotation);
        }
    }
}
