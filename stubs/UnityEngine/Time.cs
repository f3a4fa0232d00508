// Stand-in for UnityEngine's Time: simulated clocks, advanced by Engine.Frame (deterministic, not wall time).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static double s_realtime;
        internal static double s_fixedTime;
        internal static double s_fixedUnscaledTime;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static float s_unscaledTime;
        internal static int s_frameCount;
        internal static bool s_inFixedStep;

        public static float time
        {
            get { return (float)(s_inFixedStep ? s_fixedTime : s_time); }
        }

        public static float deltaTime
        {
            get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; }
        }

        /// <summary>
        /// Unlike Unity, which inside a fixed step returns fixedUnscaledTime here and
        /// fixedUnscaledDeltaTime from unscaledDeltaTime, this stub returns the frame's values in a
        /// fixed step as well.
        /// </summary>
        public static float unscaledTime
        {
            get { return s_unscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_unscaledDeltaTime; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime
        {
            get { return (float)s_fixedTime; }
        }

        public static float fixedUnscaledTime
        {
            get { return (float)s_fixedUnscaledTime; }
        }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount
        {
            get { return s_frameCount; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)s_realtime; }
        }

        internal static void Reset()
        {
            s_time = 0;
            s_realtime = 0;
            s_fixedTime = 0;
            s_fixedUnscaledTime = 0;
            s_deltaTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_unscaledTime = 0f;
            s_frameCount = 0;
            s_inFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }

        // Start of a frame: unscaledTime equals realtimeSinceStartup, as in Unity.
        internal static void BeginFrame(float step)
        {
            s_frameCount++;
            s_realtime += step;
            s_unscaledTime = (float)s_realtime;
            s_unscaledDeltaTime = step;
            // Unity caps deltaTime at maximumDeltaTime, but this stub passes a long step through
            // in full.
            s_deltaTime = step * timeScale;
            s_time += s_deltaTime;
        }

        // Moves the fixed clock one step if it lags behind the game clock.
        internal static bool BeginFixedStep()
        {
            if (fixedDeltaTime <= 0f || s_fixedTime + fixedDeltaTime > s_time + 1e-6)
            {
                return false;
            }
            s_fixedTime += fixedDeltaTime;
            s_fixedUnscaledTime = s_realtime;
            s_inFixedStep = true;
            return true;
        }
    }
}
