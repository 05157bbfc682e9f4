using System;
using System.IO;
using Assets.Scripts.Utility;
using log4net;
using log4net.Config;
using UnityEngine;

namespace Assets.Scripts.Logging
{
    /// <summary>
    /// Encapsulates how we setup and manage Unity's Logging to Console and our logging via log4net.
    /// </summary>
    public class LogMan
    {
        public const string DEFAULT_LOG_CONFIG = "logConfig.xml";

        protected static ILog Logger = LogManager.GetLogger("Logging");
        protected static bool isLoggingConfiguredFromExternalFile = false;
        protected static bool isLoggingConfiguredFromEmbeddedFile = false;

        /// <summary>
        /// Helper function to setup initial logging. Only used when using AbstractModSetup
        /// and in Launcher Constructor. Other modders should not use this.
        /// </summary>
        public static void SetupInitialLogging()
        {
            // log4net setup sequence

            // Unity Logger controls all of our messages.
            // We cannot use 'BasicConfigurator', b/c it would write to the console.
            // So we have to turn off Unity's Console Logging.
            // Unity logging seems to support only this, hence the hackery.
            Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);

            // Setting up a 'Level.Debug' and 'Console' only log4net Logging.
            // This looks for logConfig and loads it via resources; Otherwise setup as console on debug.
            // This is to see error messages from log config stuff.
            // Console is never seen on release if embedded logConfig exists.
            SetupLoggingFromEmbeddedConfig();

            // setup conversion for unity messages to go to log4net.
            Application.logMessageReceived += UnityLogHandler.HandleUnityLogMessage;
            Logger.Info("Logging start.");
        }

        /// <summary>
        /// Grab the logConfig out of our main assembly, parse it, and configure logging based off of this.
        /// </summary>
        public static void SetupLoggingFromEmbeddedConfig(bool consoleOnly = false)
        {
            Debug.Log("Configuring logging from embedded logConfig asset.");
            try
            {
                using (MemoryStream str = new MemoryStream())
                {
                    string resourceLogConfig = consoleOnly ? "consoleOnlyLogConfig" : "logConfig";
                    TextAsset resource = Resources.Load(resourceLogConfig) as TextAsset;
                    // The writer is not disposed; closing it would also close the stream before
                    // the configurator reads it.
                    StreamWriter writer = new StreamWriter(str);
                    writer.Write(resource.text);
                    writer.Flush();
                    // Rewinds so the configurator reads from the start rather than the end just
                    // written.
                    str.Position = 0;
                    XmlConfigurator.Configure(str);
                    isLoggingConfiguredFromEmbeddedFile = true;
                    Logger.Info("Logging successfully configured from embedded logConfig asset.");
                }
            }
            catch (Exception e)
            {
                Debug.Log("Log configuration from embedded logConfig failed! Using BasicConfigurator. Error:" + e.Message);
                BasicConfigurator.Configure();
            }
        }

        /// <summary>
        /// This will attempt to load our log configuration from the file named 'logConfig.xml' or a given name, if it exists.
        /// If it doesn't, it will create a user editable version with the embedded values on disk and revert to using the embedded configuration
        /// on the next invocation of the game.
        /// </summary>
        /// <param name="logConfigFilename"></param>
        public static void SetupLoggingFromExternalFile(string logConfigFilename = DEFAULT_LOG_CONFIG)
        {
            ConfigureFromExternalFile(logConfigFilename);
            if (!isLoggingConfiguredFromExternalFile)
            {
                WriteOutExternalLogConfigFile(logConfigFilename);
            }
        }

        private static void ConfigureFromExternalFile(string logConfigFilename)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(logConfigFilename);
                if (fileInfo.Exists)
                {
                    Debug.Log(string.Format("Configuring using external log config file: {0}.", fileInfo.FullName));
                    XmlConfigurator.Configure(fileInfo);
                    isLoggingConfiguredFromExternalFile = true;
                    Logger.Info("Logging successfully configured from external file.");
                }
                else
                {
                    Debug.Log(string.Format("External log config file ({0}) does not exist. Using embedded config.", fileInfo.FullName));
                }
            }
            catch (Exception e)
            {
                Debug.Log("External log configuration failed! Error:" + e.Message);
            }
        }

        private static void WriteOutExternalLogConfigFile(string logConfigFilename)
        {
            // write out embedded resource file to external configuration file
            try
            {
                Debug.Log(string.Format("Saving external log config file ({0}) for user editing.", logConfigFilename));

                using (MemoryStream str = new MemoryStream())
                {
                    TextAsset resource = Resources.Load("logConfig") as TextAsset;
                    StreamWriter writer = new StreamWriter(str);
                    writer.Write(resource.text);
                    writer.Flush();
                    str.Position = 0;

                    // FileMode.Create truncates any existing file.
                    using (FileStream outputFilestream = new FileStream(logConfigFilename, FileMode.Create, FileAccess.Write))
                    {
                        byte[] fileContents = new byte[str.Length];
                        // The cast limits copying to config sizes under 2 GB.
                        str.Read(fileContents, 0, (int)str.Length);
                        outputFilestream.Write(fileContents, 0, fileContents.Length);
                        str.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("Saving external log configuration failed! Error:" + e.Message);
            }
        }

        protected static void ConfigureConsoleLogging()
        {
            Debug.Log("Configuring log4net for console...");
            // Release builds turn every log4net level off before the basic configuration, so
            // nothing gets through.
            if (Debug.isDebugBuild)
            {
                SetupLoggingFromEmbeddedConfig(consoleOnly: true);
            }
            else
            {
                LogManager.GetRepository().Threshold = log4net.Core.Level.Off;
                BasicConfigurator.Configure();
            }
        }
    }
}
