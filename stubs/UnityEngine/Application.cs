// Stand-in for UnityEngine's Application (the engine is absent here): paths beside the build output, platform and Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        static string m_PersistentDataPath;

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }

        /// <summary>Settable in the stand-in only (default Android, a mobile player).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }

        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets"); } }

        /// <summary>Default `&lt;AppContext.BaseDirectory&gt;/PersistentData`; settable in the stand-in only (tests point it at a temp folder).</summary>
        public static string persistentDataPath
        {
            get { return m_PersistentDataPath ?? Path.Combine(AppContext.BaseDirectory, "PersistentData"); }
            set { m_PersistentDataPath = value; }
        }

        public static string temporaryCachePath { get { return Path.Combine(Path.GetTempPath(), "UnityStandIn"); } }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.standin.game";
        public static string productName { get; set; } = "Game";
        public static string unityVersion { get { return "2019.4.0f1"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Sends OnApplicationQuit to the scripts and sets Engine.QuitRequested; the host decides when to stop.</summary>
        public static void Quit() { Engine.Quit(); }
        public static void Quit(int exitCode) { Engine.Quit(); }
    }
}
