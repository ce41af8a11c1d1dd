// Stand-in for RootMotion's PuppetMaster Muscle: reading the target pose does nothing, as no ragdoll is simulated.
using System;

namespace RootMotion.Dynamics
{
    [Serializable]
    public class Muscle
    {
        public void Read()
        {
        }
    }
}
