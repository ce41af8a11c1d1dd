namespace Fentera.RNG
{
    /// <summary>
    /// A source of random numbers that can be seeded, so a sequence can be repeated.
    /// </summary>
    public interface IRNG
    {
        /// <summary>
        /// A whole number from a_min (inclusive) to a_max (exclusive).
        /// </summary>
        int NextInt(int a_min, int a_max);

        /// <summary>
        /// A number from a_min to a_max.
        /// </summary>
        float NextFloat(float a_min, float a_max);
    }
}
