// Stand-in for the engine's UnityEngine.AI.NavMeshObstacle: carves nothing; the enabled state is kept.
using UnityEngine;

namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour
    {
    }
}
