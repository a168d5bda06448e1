// Stand-in for the Unity engine: Application (a Linux player run by the host).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
        WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, TizenPlayer = 23, PS4 = 25, XboxOne = 27, tvOS = 31
    }

    public sealed partial class Application
    {
        public static string loadedLevelName => SceneTable.loaded >= 0 ? SceneTable.Name(SceneTable.loaded) : "";
        public static void LoadLevel(string name) => Engine.LoadScene(SceneTable.IndexOf(name));
        public static void LoadLevel(int index) => Engine.LoadScene(index);

        public static bool isPlaying => true;
        /// <summary>
        /// This is always LinuxPlayer, whatever machine runs it, whereas Unity reports the platform
        /// it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath => StandIn.Host.DataPath;
        public static string dataPath => StandIn.Host.ResourcesPath == null ? AppContext.BaseDirectory : Path.GetDirectoryName(Path.GetFullPath(StandIn.Host.ResourcesPath).TrimEnd('/'));
        public static string version { get; set; } = "1.0";
        public static bool genuineCheckAvailable => true;
        // This build is not a store-installed one: the genuine check answers no.
        public static bool genuine => false;

        /// <summary>
        /// Unity opens the URL in the system browser; this only prints it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void Quit() => StandIn.Host.QuitRequested = true;
        public static void CaptureScreenshot(string filename, int superSize) => Debug.Log("CaptureScreenshot: " + filename + " (nothing is rendered)");
    }
}
