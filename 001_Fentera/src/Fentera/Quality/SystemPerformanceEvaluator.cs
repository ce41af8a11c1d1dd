using UnityEngine;

namespace Fentera.Quality
{
    /// <summary>
    /// Rates the machine from its processor, memory and graphics device. Each part is rated on its
    /// own and the machine gets the lowest rating, since the weakest part limits the game.
    /// </summary>
    public static class SystemPerformanceEvaluator
    {
        public enum SystemPerformance
        {
            Low,
            Medium,
            High
        }

        private const int k_mediumProcessorCount = 2;
        private const int k_highProcessorCount = 4;

        private const int k_mediumSystemMemoryMB = 4096;
        private const int k_highSystemMemoryMB = 8192;

        private const int k_mediumGraphicsMemoryMB = 1024;
        private const int k_highGraphicsMemoryMB = 2048;

        /// <summary>
        /// Shader model 4.5 and 5.0, reported as 45 and 50.
        /// </summary>
        private const int k_mediumShaderLevel = 45;
        private const int k_highShaderLevel = 50;

        public static SystemPerformance EvalulateSystemPerformance()
        {
            SystemPerformance performance = Rate(SystemInfo.processorCount, k_mediumProcessorCount, k_highProcessorCount);
            performance = Lowest(performance, Rate(SystemInfo.systemMemorySize, k_mediumSystemMemoryMB, k_highSystemMemoryMB));
            performance = Lowest(performance, Rate(SystemInfo.graphicsMemorySize, k_mediumGraphicsMemoryMB, k_highGraphicsMemoryMB));
            performance = Lowest(performance, Rate(SystemInfo.graphicsShaderLevel, k_mediumShaderLevel, k_highShaderLevel));

            // Without compute shaders the GPU is an older generation, whatever its memory.
            if (!SystemInfo.supportsComputeShaders)
            {
                performance = Lowest(performance, SystemPerformance.Medium);
            }

            return performance;
        }

        private static SystemPerformance Rate(int a_value, int a_medium, int a_high)
        {
            if (a_value >= a_high)
            {
                return SystemPerformance.High;
            }
            if (a_value >= a_medium)
            {
                return SystemPerformance.Medium;
            }

            return SystemPerformance.Low;
        }

        private static SystemPerformance Lowest(SystemPerformance a_left, SystemPerformance a_right)
        {
            return a_left < a_right ? a_left : a_right;
        }
    }
}
