// Stand-in for Unity's player services: Debug, Application, Screen, Input, settings types and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always false here; Unity gives true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }
    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        public static string identifier => "com.example.puzzlebump";
        /// <summary>
        /// Fixed to Android here, whatever machine runs the host.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
        /// <summary>Ends the host's loop, which then calls OnApplicationQuit.</summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "headless-device-0001";
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>The device's own resolution, which every launch starts at (tests set it).</summary>
        internal static int deviceWidth = 1080, deviceHeight = 1920;
        public static int width { get; internal set; } = deviceWidth;
        public static int height { get; internal set; } = deviceHeight;
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// Sets both sizes at once and ignores fullscreen; Unity applies a resolution change at the
        /// end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum KeyCode { None, Escape, Space, Return }

    /// <summary>Touches and keys, set by the host for one frame.</summary>
    public static class Input
    {
        static bool mouseDown;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static void Touch(Vector3 screenPosition) { mousePosition = screenPosition; mouseDown = true; }
        public static void PressKey(KeyCode key) => keys.Add(key);
        internal static void Clear() { mouseDown = false; keys.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class AnimationCurve { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
