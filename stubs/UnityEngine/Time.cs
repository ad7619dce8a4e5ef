// Stand-in for Unity's engine (UnityEngine): Time, advanced by the host one frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        static float scale = 1f;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * scale;
            now += deltaTime;
            // An average that follows deltaTime over a few frames.
            smoothDeltaTime = frameCount == 1 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
        }

        internal static void Reset()
        {
            now = 0;
            scale = 1f;
            deltaTime = smoothDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
