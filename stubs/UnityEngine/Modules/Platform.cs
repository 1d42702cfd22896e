// Stand-in for UnityEngine.Screen, Application (with LogType), QualitySettings, Cursor and ScreenCapture (Unity engine): a 1920x1080 screen whose settings are kept in memory.
using System;
using System.IO;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        // The display modes, smallest first as Unity lists them.
        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 }
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public enum SystemLanguage
    {
        English = 10
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // Set by RegisterLogCallback; Debug passes each message to it.
        internal static LogCallback logHandler;

        public static bool isEditor
        {
            get { return false; }
        }

        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        // UNITY_PERSISTENT_DATA_PATH if set, else .unitydata/persistent under the working directory.
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), ".unitydata", "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logHandler = handler;
        }

        // A player would close here; the stand-in only reports the request.
        public static void Quit()
        {
            Debug.Log("Application.Quit called");
        }
    }

    public static class QualitySettings
    {
        static int level = 5;

        public static string[] names
        {
            get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; }
        }

        public static int vSyncCount { get; set; } = 1;

        public static int GetQualityLevel()
        {
            return level;
        }

        // An index outside names is ignored.
        public static void SetQualityLevel(int index)
        {
            if (index >= 0 && index < names.Length)
                level = index;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        // Nothing is drawn, so the cursor image is not kept.
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public static class ScreenCapture
    {
        // Nothing is drawn, so there is nothing to save.
        public static void CaptureScreenshot(string filename)
        {
        }
    }
}
