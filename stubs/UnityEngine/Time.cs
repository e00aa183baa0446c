// Stand-in for UnityEngine's Time (the engine is absent here): a simulated clock advanced by Engine.RunFrame in fixed steps.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;          // scaled game time (double, so long runs stay exact enough)
        internal static double unscaledTimeD;
        static float m_DeltaTime;
        static float m_UnscaledDeltaTime;
        static float m_TimeScale = 1f;

        public static float time { get { return (float)timeD; } }
        public static float unscaledTime { get { return (float)unscaledTimeD; } }
        public static float deltaTime { get { return m_DeltaTime; } }
        public static float unscaledDeltaTime { get { return m_UnscaledDeltaTime; } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            frameCount++;
            m_UnscaledDeltaTime = dt;
            m_DeltaTime = dt * m_TimeScale;
            unscaledTimeD += dt;
            timeD += (double)dt * m_TimeScale;
        }

        internal static void ResetClock()
        {
            timeD = 0;
            unscaledTimeD = 0;
            frameCount = 0;
            m_TimeScale = 1f;
            m_DeltaTime = Engine.FrameDeltaTime;
            m_UnscaledDeltaTime = Engine.FrameDeltaTime;
            fixedDeltaTime = 0.02f;
        }

        static Time() { m_DeltaTime = m_UnscaledDeltaTime = 1f / 30f; }
    }
}
