// Stand-in for UnityEngine.Application (engine core): paths, quitting and the log callback.
using System;
using System.IO;
using EngineStandIn;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        private static bool inLogCallback;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.PersistentDataPath);
                return Engine.PersistentDataPath;
            }
        }

        public static string dataPath
        {
            // The program's base directory, unlike a Unity player, which gives the game's data
            // folder.
            get { return AppContext.BaseDirectory; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(Engine.PersistentDataPath, "Temp"); }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static string unityVersion
        {
            // A fixed string, whereas Unity reports the version of the engine running the game.
            get { return "2017.4.0f1"; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static bool runInBackground { get; set; }

        public static ThreadPriority backgroundLoadingPriority { get; set; }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Does nothing, unlike Unity, which opens the URL with the system's default handler.
        /// </summary>
        public static void OpenURL(string url)
        {
        }

        /// <summary>
        /// Ignored here; in Unity this sets how much stack trace is logged for that log type.
        /// </summary>
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType)
        {
        }

        internal static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (logMessageReceived == null || inLogCallback)
            {
                // Without a listener (the game forwards the log to log4net), the log goes to standard output.
                Console.Out.WriteLine((type == LogType.Log ? string.Empty : type + ": ") + text);
            }
            else
            {
                inLogCallback = true;
                try
                {
                    logMessageReceived(text, message is Exception ? ((Exception)message).StackTrace ?? string.Empty : string.Empty, type);
                }
                finally
                {
                    inLogCallback = false;
                }
            }
        }

        internal static void ClearLogCallbacks()
        {
            logMessageReceived = null;
        }
    }
}
