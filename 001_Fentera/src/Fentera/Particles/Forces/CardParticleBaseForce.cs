using UnityEngine;

namespace Fentera.Particles.Forces
{
    /// <summary>
    /// A force that a card particle world applies to its particles every step. Forces are
    /// components, so they can be placed and moved in the scene.
    /// </summary>
    public abstract class CardParticleBaseForce : MonoBehaviour
    {
        /// <summary>
        /// Changes particle a_index (its velocity, and its rotation where the force turns it) for
        /// a step of a_deltaTime seconds; the world moves the particle by its velocity afterwards.
        /// </summary>
        public abstract void Apply(ref CardParticle a_particle, int a_index, float a_deltaTime);
    }
}
