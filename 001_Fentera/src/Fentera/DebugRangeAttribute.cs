using System;

namespace Fentera
{
    /// <summary>
    /// Bounds an int or float debug value and sets the amount one step moves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class DebugRangeAttribute : Attribute
    {
        public DebugRangeAttribute(float a_min, float a_max, float a_step)
        {
            Min = a_min;
            Max = a_max;
            Step = a_step;
        }

        public float Min { get; private set; }
        public float Max { get; private set; }
        public float Step { get; private set; }
    }
}
