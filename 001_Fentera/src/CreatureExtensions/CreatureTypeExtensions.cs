namespace CreatureExtensions
{
    /// <summary>
    /// Flag tests on creature types.
    /// </summary>
    public static class CreatureTypeExtensions
    {
        /// <summary>
        /// True when a_type shares any flag with a_flags; Invalid never matches.
        /// </summary>
        public static bool IsAny(this CreatureType a_type, CreatureType a_flags)
        {
            if (a_type == CreatureType.Invalid || a_flags == CreatureType.Invalid)
            {
                return false;
            }
            return (a_type & a_flags) != 0;
        }
    }
}
