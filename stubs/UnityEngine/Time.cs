// Stand-in for the engine's UnityEngine.Time: simulated clock, one fixed 1/60 s step per frame scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        private const float k_frameStep = 1f / 60f;
        private static float s_deltaTime;
        private static float s_unscaledDeltaTime;
        private static bool s_inFixed;
        private static float s_levelLoadTime;

        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float realtimeSinceStartup
        {
            // Simulated clock advanced by BeginFrame, unlike Unity, where this reads real elapsed
            // time.
            get { return unscaledTime; }
        }

        public static float fixedTime { get; private set; }

        public static float timeSinceLevelLoad
        {
            get { return time - s_levelLoadTime; }
        }

        public static float deltaTime
        {
            get { return s_inFixed ? fixedDeltaTime : s_deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_unscaledDeltaTime; }
        }

        public static float smoothDeltaTime
        {
            // Unsmoothed raw frame step in this stub, unlike Unity, which averages recent frame
            // times.
            get { return s_deltaTime; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static int captureFramerate { get; set; }

        internal static void BeginFrame()
        {
            frameCount++;
            s_unscaledDeltaTime = captureFramerate > 0 ? 1f / captureFramerate : k_frameStep;
            s_deltaTime = s_unscaledDeltaTime * timeScale;
            unscaledTime += s_unscaledDeltaTime;
            time += s_deltaTime;
        }

        internal static bool StepFixed()
        {
            if (fixedDeltaTime <= 0f || fixedTime + fixedDeltaTime > time)
            {
                return false;
            }
            fixedTime += fixedDeltaTime;
            s_inFixed = true;
            return true;
        }

        internal static void EndFixed()
        {
            s_inFixed = false;
        }

        internal static void LevelLoaded()
        {
            s_levelLoadTime = time;
        }

        internal static void Reset()
        {
            time = 0f;
            unscaledTime = 0f;
            fixedTime = 0f;
            s_deltaTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_levelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            captureFramerate = 0;
        }
    }
}
