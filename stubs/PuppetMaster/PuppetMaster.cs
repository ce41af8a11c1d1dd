// Stand-in for RootMotion's PuppetMaster component: its muscles and initiated flag kept as plain state; no physics runs.
using UnityEngine;

namespace RootMotion.Dynamics
{
    public class PuppetMaster : MonoBehaviour
    {
        public Muscle[] muscles = new Muscle[0];

        public bool initiated { get; private set; }
    }
}
