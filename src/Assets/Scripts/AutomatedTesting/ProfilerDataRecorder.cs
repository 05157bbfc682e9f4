using System;
using System.Globalization;
using System.IO;
using log4net;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting
{
    /// <summary>
    /// Records per-frame performance data for one test at a time: each frame's number, real time,
    /// frame time, game time scale and managed memory, written as CSV to
    /// persistentDataPath/ProfilerData/NAME.csv.
    /// </summary>
    public class ProfilerDataRecorder : MonoBehaviour
    {
        protected static ILog logger = LogManager.GetLogger(typeof(ProfilerDataRecorder));

        public const string PROFILER_DATA_FOLDER = "ProfilerData";

        public bool IsRecording { get; protected set; }

        protected StreamWriter writer;
        protected string currentFilePath;
        protected int framesRecorded;

        /// <summary>
        /// Starts a new data file named after the test; a recording still running is ended first.
        /// </summary>
        public void StartRecordingProfilerData(string name)
        {
            if (IsRecording)
            {
                EndRecordingProfilerData();
            }

            string folder = Path.Combine(Application.persistentDataPath, PROFILER_DATA_FOLDER);
            Directory.CreateDirectory(folder);
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            currentFilePath = Path.Combine(folder, name + ".csv");

            writer = new StreamWriter(currentFilePath, false);
            writer.WriteLine("frame,realtime,unscaledDeltaTime,timeScale,managedMemoryBytes,gcCollections");
            framesRecorded = 0;
            IsRecording = true;
        }

        /// <summary>
        /// Closes the current data file. Nothing happens when no recording is running.
        /// </summary>
        public void EndRecordingProfilerData()
        {
            if (!IsRecording)
            {
                return;
            }
            IsRecording = false;
            writer.Close();
            writer = null;
            // Logging may be off while profiling, so this shows once it is restored or not at all.
            logger.InfoFormat("Profiler data ({0} frames) written to {1}", framesRecorded, currentFilePath);
        }

        protected void Update()
        {
            if (!IsRecording)
            {
                return;
            }
            writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0},{1:0.0000},{2:0.0000},{3},{4},{5}",
                Time.frameCount, Time.realtimeSinceStartup, Time.unscaledDeltaTime, Time.timeScale,
                GC.GetTotalMemory(false), GC.CollectionCount(0)));
            framesRecorded++;
        }

        protected void OnDestroy()
        {
            EndRecordingProfilerData();
        }
    }
}
