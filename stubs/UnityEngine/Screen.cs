// Stand-in for UnityEngine's Screen (the engine is absent here): a settable display size, 1280x720 by default.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>Settable in the stand-in (no device here); Engine.Reset restores 1280x720.</summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 160f;

        internal static void ResetSize() { width = 1280; height = 720; dpi = 160f; }
    }
}
