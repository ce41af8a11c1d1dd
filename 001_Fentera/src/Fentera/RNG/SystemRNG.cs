namespace Fentera.RNG
{
    /// <summary>
    /// IRNG over System.Random: the same seed gives the same sequence.
    /// </summary>
    public class SystemRNG : IRNG
    {
        private readonly System.Random m_random;

        public SystemRNG(int a_seed)
        {
            m_random = new System.Random(a_seed);
        }

        /// <summary>
        /// An empty range (a_max not above a_min) gives a_min.
        /// </summary>
        public int NextInt(int a_min, int a_max)
        {
            if (a_max <= a_min)
            {
                return a_min;
            }
            return m_random.Next(a_min, a_max);
        }

        public float NextFloat(float a_min, float a_max)
        {
            return a_min + (float)m_random.NextDouble() * (a_max - a_min);
        }
    }
}
