// Stand-in for Unity's UnityEngine.Time: scaled and unscaled frame time, fixed steps, frame count.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static double unscaledNow;
        internal static double fixedNow;
        private static bool inFixedStep;
        private static float frameDelta;
        private static float timeScaleField = 1f;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

        public static float time => (float)(inFixedStep ? fixedNow : now);

        public static float unscaledDeltaTime { get; private set; }

        public static float unscaledTime => (float)unscaledNow;

        public static float timeScale
        {
            get { return timeScaleField; }
            set { timeScaleField = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        internal static void BeginFrame(float frameTime)
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            // The frame time is used as given. This stub has no maximumDeltaTime, whereas Unity
            // caps deltaTime with it and so limits how many fixed steps one long frame can run.
            frameDelta = frameTime * timeScaleField;
            unscaledNow += frameTime;
            now += frameDelta;
        }

        // True (and inside the step, so deltaTime is fixedDeltaTime) while fixed time lags behind frame time.
        internal static bool NextFixedStep()
        {
            if (fixedNow + fixedDeltaTime > now + 1e-7)
            {
                return false;
            }
            fixedNow += fixedDeltaTime;
            inFixedStep = true;
            return true;
        }

        internal static void EndFixedStep() => inFixedStep = false;

        internal static void Reset()
        {
            now = unscaledNow = fixedNow = 0;
            inFixedStep = false;
            frameDelta = unscaledDeltaTime = 0f;
            timeScaleField = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
