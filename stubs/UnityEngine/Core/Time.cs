// Stand-in for the Unity engine: Time (a virtual clock advanced by the host's frames).
namespace UnityEngine
{
    public static partial class Time
    {
        static double now, unscaled;
        static float scale = 1f;

        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        public static float unscaledTime => (float)unscaled;
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Here this is the unscaled frame clock and holds still within a frame, while Unity reads
        /// the real clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaled;
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }

        internal static void Advance()
        {
            unscaledDeltaTime = StandIn.Host.FrameTime;
            deltaTime = StandIn.Host.FrameTime * scale;
            unscaled += unscaledDeltaTime;
            now += deltaTime;
            frameCount++;
        }
        internal static void Reset()
        {
            now = unscaled = 0;
            scale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
