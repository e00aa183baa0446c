// Stand-in for UnityEngine's Application (the engine is absent here): paths beside the build output, platform and Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }

        /// <summary>Settable in the stand-in only (default Android, a mobile player).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets"); } }

        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.standin.game";
    }
}
