// Stand-in for UnityEngine (engine): Time, Input, Screen, Application, Debug and the enums they use; set by EngineHost.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double _time;
        internal static double _fixedTime;
        internal static double _realtime;
        internal static double _levelLoadTime;

        public static float time => (float)_time;
        public static float deltaTime { get; internal set; }
        public static float fixedTime => (float)_fixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => (float)_realtime;
        public static float timeSinceLevelLoad => (float)(_time - _levelLoadTime);
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
        WebGLPlayer = 17,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; }

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "EngineHost");
        /// <summary>
        /// Fixed here: never the editor and always LinuxPlayer, whatever the host runs on.
        /// </summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name)
        {
            EngineHost.ScheduleLoad(name);
        }

        public static void Quit()
        {
            // Only raises a flag for the host; Unity shuts the player down.
            EngineHost.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Records the URL instead of opening it, as Unity would.
            EngineHost.LastOpenedUrl = url;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }

        /// <summary>
        /// Draws nothing in this stub.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineHost.ScheduleLoad(sceneName);
    }
}
