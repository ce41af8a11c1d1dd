using System.Collections.Generic;
using Fentera.Particles.Forces;
using UnityEngine;

namespace Fentera.Particles
{
    /// <summary>
    /// Simulates a set of card particles: each frame every force acts on every particle, then each
    /// particle moves by its velocity. Particles are interchangeable, so removing one takes the
    /// last. New and respawned particles start at random places inside the spawn radius.
    /// </summary>
    public class CardParticleWorld : MonoBehaviour
    {
        [SerializeField]
        private List<CardParticleBaseForce> m_forces = new List<CardParticleBaseForce>();

        [SerializeField]
        private float m_spawnRadius = 1f;

        [SerializeField]
        private float m_maxSpeed = 20f;

        private List<CardParticle> m_particles = new List<CardParticle>();

        public List<CardParticle> Particles
        {
            get { return m_particles; }
        }

        /// <summary>
        /// Adds a_force to the forces acting on every particle; a force is added once.
        /// </summary>
        public void Add(CardParticleBaseForce a_force)
        {
            if (a_force != null && !m_forces.Contains(a_force))
            {
                m_forces.Add(a_force);
            }
        }

        public void AddParticle()
        {
            m_particles.Add(Spawn());
        }

        /// <summary>
        /// Removes the last particle and returns it; with none left it returns a fresh one.
        /// </summary>
        public CardParticle RemoveParticle()
        {
            if (m_particles.Count == 0)
            {
                return Spawn();
            }

            int last = m_particles.Count - 1;
            CardParticle particle = m_particles[last];
            m_particles.RemoveAt(last);
            return particle;
        }

        /// <summary>
        /// Puts every particle back at a fresh spawn place, at rest.
        /// </summary>
        public void RespawnAllParticles()
        {
            for (int i = 0; i < m_particles.Count; i++)
            {
                m_particles[i] = Spawn();
            }
        }

        private CardParticle Spawn()
        {
            CardParticle particle = new CardParticle();
            particle.Position = transform.position + Random.insideUnitSphere * m_spawnRadius;
            particle.Rotation = transform.rotation;
            particle.Velocity = Vector3.zero;
            return particle;
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            if (deltaTime <= 0f)
            {
                return;
            }

            for (int i = 0; i < m_particles.Count; i++)
            {
                CardParticle particle = m_particles[i];
                for (int f = 0; f < m_forces.Count; f++)
                {
                    CardParticleBaseForce force = m_forces[f];
                    if (force != null && force.isActiveAndEnabled)
                    {
                        force.Apply(ref particle, i, deltaTime);
                    }
                }

                particle.Velocity = Vector3.ClampMagnitude(particle.Velocity, m_maxSpeed);
                particle.Position += particle.Velocity * deltaTime;
                m_particles[i] = particle;
            }
        }
    }
}
