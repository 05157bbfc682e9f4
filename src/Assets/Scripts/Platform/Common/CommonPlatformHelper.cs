/*
 * Reads the process command line, applies -vr and -novr to player settings and collects test
 * options. When -runTests is followed by a value, it starts automated tests with those options and
 * forces VR off. In every case it then saves player settings, provided PlayerSettingsManager
 * exists and is initialized.
 */
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.Settings;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Platform.Common
{
    public class CommonPlatformHelper
    {
        public static void ParseCommandLineArgs()
        {
            string[] args = Environment.GetCommandLineArgs();
            if (args == null)
            {
                return;
            }

            bool runIntegrityTests = false;
            bool waitForVR = false;
            bool captureProfilerData = false;
            bool continueRunningAfterCompletion = false;
            float stopAfter = 0;
            bool setTimeScale = false;
            float timeScale = 1.0f;
            string testList = string.Empty;

            // Flags match exactly and case-sensitively, and unknown arguments are skipped. When
            // -vr and -novr both appear, the later one wins.
            for (int i = 0; i < args.Length; ++i)
            {
                if (args[i].Equals("-vr"))
                {
                    PlayerSettingsManager.Instance.PlayerSettings.VRModeRequested = true;
                }
                else if (args[i].Equals("-novr"))
                {
                    PlayerSettingsManager.Instance.PlayerSettings.VRModeRequested = false;
                }
                else if (args[i].Equals("-waitForVR"))
                {
                    waitForVR = true;
                }
                else if (args[i].Equals("-runTests"))
                {
                    // The next argument is a comma-separated test list and is consumed with it. A
                    // trailing -runTests with no value is ignored and no tests run.
                    if (i + 1 < args.Length)
                    {
                        testList = args[i + 1];
                        ++i;
                        runIntegrityTests = true;
                    }
                }
                else if (args[i].Equals("-captureProfilerData"))
                {
                    captureProfilerData = true;
                }
                else if (args[i].Equals("-continueRunningAfterCompletion"))
                {
                    continueRunningAfterCompletion = true;
                }
                else if (args[i].Equals("-stopAfter"))
                {
                    if (i + 1 < args.Length)
                    {
                        // A value that fails to parse is not consumed, so it is examined as a flag
                        // on the next pass, and TryParse sets stopAfter to 0.
                        if (float.TryParse(args[i + 1], out stopAfter))
                        {
                            ++i;
                        }
                    }
                }
                else if (args[i].Equals("-timeScale"))
                {
                    if (i + 1 < args.Length)
                    {
                        // On a failed parse timeScale becomes 0, but setTimeScale stays false, so
                        // the 6.0 default below is used instead.
                        if (float.TryParse(args[i + 1], out timeScale))
                        {
                            ++i;
                            setTimeScale = true;
                        }
                    }
                }
            }

            if (runIntegrityTests)
            {
                if ((PlayerSettingsManager.Instance != null) && PlayerSettingsManager.Instance.Initialized)
                {
                    // Tests run with VR mode off even when -vr was given.
                    PlayerSettingsManager.Instance.PlayerSettings.VRModeRequested = false;
                }

                if (setTimeScale)
                {
                    // For example, "-runTests A,B -timeScale 2" yields the list A and B with time
                    // scale 2; without a valid -timeScale the call below passes 6.0.
                    TestManager.RunAutomatedTests(new List<string>(testList.Split(',')), waitForVR, captureProfilerData, continueRunningAfterCompletion, stopAfter, timeScale);
                }
                else
                {
                    TestManager.RunAutomatedTests(new List<string>(testList.Split(',')), waitForVR, captureProfilerData, continueRunningAfterCompletion, stopAfter, 6.0f);
                }
            }

            // Reached whether or not tests were started, so any -vr or -novr choice is persisted.
            if ((PlayerSettingsManager.Instance != null) && PlayerSettingsManager.Instance.Initialized)
            {
                PlayerSettingsManager.Instance.SavePlayerSettings();
            }

        }


    }
}
