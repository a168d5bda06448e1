// Stand-in for the Unity engine: Screen, Cursor, CursorLockMode, SystemInfo.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;

        public static bool lockCursor
        {
            get => Cursor.lockState == CursorLockMode.Locked;
            set { Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None; Cursor.visible = !value; }
        }
    }

    public static class SystemInfo
    {
        // Stable per machine and data folder: a hash of both, hex as Unity's desktop players give it.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + (Host.DataPath ?? "")));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
    }
}
