using UnityEngine;

namespace Fentera.Particles
{
    /// <summary>
    /// One simulated card in a card particle world: where it is, which way it faces and how fast
    /// it moves. A value type; whoever changes one writes it back into the world's list.
    /// </summary>
    public struct CardParticle
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Velocity;
    }
}
