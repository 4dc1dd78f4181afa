// Stand-in for the Unity engine, which is not rebuilt here: Time, Application, Input and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Frame time, advanced by EngineLoop.Step.</summary>
    public static class Time
    {
        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; private set; }

        /// <summary>Scaled seconds of the current frame.</summary>
        public static float deltaTime { get; private set; }

        /// <summary>Unscaled seconds since the start.</summary>
        public static float unscaledTime { get; private set; }

        /// <summary>Unscaled seconds of the current frame.</summary>
        public static float unscaledDeltaTime { get; private set; }

        /// <summary>Factor applied to deltaTime (0 pauses scaled time).</summary>
        public static float timeScale { get; set; } = 1f;

        /// <summary>Number of frames stepped.</summary>
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    /// <summary>Application paths and quitting.</summary>
    public static class Application
    {
        /// <summary>The StreamingAssets folder beside the program.</summary>
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>UNITY_PERSISTENT_DATA_PATH if set, else a folder under the system temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "Program", "PersistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Set by Quit (stand-in only: the host checks it and stops stepping).</summary>
        public static bool isQuitRequested { get; internal set; }

        /// <summary>Asks the application to quit (sets isQuitRequested).</summary>
        public static void Quit()
        {
            isQuitRequested = true;
        }
    }

    /// <summary>Input axes whose values the host sets (no devices are read).</summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Value of an axis, 0 unless the host set it.</summary>
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>Sets an axis value (stand-in only, for the host).</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        internal static void Clear()
        {
            axes.Clear();
        }
    }

    /// <summary>Logging to the console; every line is also kept in Logs.</summary>
    public static class Debug
    {
        /// <summary>Every logged line, oldest first (stand-in only, for the host and tests).</summary>
        public static List<string> Logs { get; } = new List<string>();

        /// <summary>Logs a message.</summary>
        public static void Log(object message) => Write("", message);

        /// <summary>Logs a warning.</summary>
        public static void LogWarning(object message) => Write("Warning: ", message);

        /// <summary>Logs an error.</summary>
        public static void LogError(object message) => Write("Error: ", message);

        /// <summary>Logs an exception.</summary>
        internal static void LogException(Exception exception) => Write("Exception: ", exception);

        private static void Write(string prefix, object message)
        {
            string line = prefix + message;
            Logs.Add(line);
            Console.WriteLine(line);
        }
    }
}
