// Stand-in for the engine's UnityEngine.Collision: contact data handed to OnCollision* messages.
namespace UnityEngine
{
    public class Collision
    {
        public Vector3 relativeVelocity { get; internal set; }
    }
}
