// Stand-in for Vexe's Vexe.Runtime.Types namespace: the game only imports it, so the namespace holds just the [Show] attribute.
using System;

namespace Vexe.Runtime.Types
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class ShowAttribute : Attribute
    {
    }
}
