// Test helpers for the menus and the manual: a bot whose pad also has the menu button, bumpers, triggers and the fourth face button.
using System;
using System.Collections;
using System.IO;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.Input;
using Assets.Scripts.Leaderboards;
using Assets.Scripts.Services;
using EngineStandIn;
using InControl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tests
{
    public static partial class GameHarness
    {
        /// <summary>A bot of the game's own whose pad has the buttons the virtual gamepad lacks, kept through scene loads.</summary>
        public static MenuBot NewMenuBot()
        {
            if (TestManager.Instance == null)
            {
                new GameObject("TestManager").AddComponent<TestManager>().enabled = false;
            }
            GameObject go = new GameObject("DefuseBot");
            Object.DontDestroyOnLoad(go);
            MenuBot bot = go.AddComponent<MenuBot>();
            bot.UsePad();
            return bot;
        }

        /// <summary>Runs the test with the Steam client running over a fresh store.</summary>
        public static void WithSteamRunning(Action test)
        {
            Environment.SetEnvironmentVariable("STEAM_STANDIN_RUNNING", "1");
            Environment.SetEnvironmentVariable("STEAM_STANDIN_WORKSHOP", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
            try
            {
                test();
            }
            finally
            {
                Environment.SetEnvironmentVariable("STEAM_STANDIN_RUNNING", null);
                Environment.SetEnvironmentVariable("STEAM_STANDIN_WORKSHOP", null);
            }
        }

        /// <summary>The player's score (milliseconds) sent to the mission's leaderboard through the services.</summary>
        public static void SubmitLeaderboardScore(string missionID, int score)
        {
            bool submitted = false;
            LeaderboardSubmitRequest submit = new LeaderboardSubmitRequest(missionID, missionID, score, false);
            submit.OnSubmitComplete += () => submitted = true;
            AbstractServices.Instance.LeaderboardMediator.MakeRequest(submit);
            Engine.RunUntil(() => submitted, 300);
        }

        /// <summary>The virtual gamepad with the menu button, the bumpers, the triggers and the fourth face button added.</summary>
        public class MenuPad : KTVirtualGamepadDevice
        {
            public MenuPad()
            {
                AddControlAndQueue(InputControlType.Start, "Start");
                AddControlAndQueue(InputControlType.Action4, "Y");
                AddControlAndQueue(InputControlType.LeftBumper, "Left Bumper");
                AddControlAndQueue(InputControlType.RightBumper, "Right Bumper");
                AddControlAndQueue(InputControlType.LeftTrigger, "Left Trigger");
                AddControlAndQueue(InputControlType.RightTrigger, "Right Trigger");
            }
        }

        /// <summary>The automated player on a MenuPad: its presses of the extra buttons go through the bot's own press step.</summary>
        public class MenuBot : DefuseBot
        {
            private InteractiveManualActions buttons;

            public void UsePad()
            {
                InputManager.DetachDevice(virtualDevice);
                virtualDevice = new MenuPad();
                InputManager.AttachDevice(virtualDevice);
                // Each action's first binding names the button it presses.
                buttons = new InteractiveManualActions();
                buttons.ToggleHelp.AddDefaultBinding(InputControlType.Start);
                buttons.ToggleSideBySideView.AddDefaultBinding(InputControlType.Action4);
                buttons.PreviousPage.AddDefaultBinding(InputControlType.LeftBumper);
                buttons.NextPage.AddDefaultBinding(InputControlType.RightBumper);
                buttons.ZoomOut.AddDefaultBinding(InputControlType.LeftTrigger);
                buttons.ZoomIn.AddDefaultBinding(InputControlType.RightTrigger);
            }

            public KTVirtualGamepadDevice Pad
            {
                get { return virtualDevice; }
            }

            /// <summary>Start (the menu hotkey; help in the manual).</summary>
            public IEnumerator Menu()
            {
                return DoAction(buttons.ToggleHelp);
            }

            public IEnumerator FourthButton()
            {
                return DoAction(buttons.ToggleSideBySideView);
            }

            public IEnumerator RightBumper()
            {
                return DoAction(buttons.NextPage);
            }

            /// <summary>Holds the right trigger for the given frames.</summary>
            public IEnumerator HoldRightTrigger(int frames)
            {
                yield return DoAction(buttons.ZoomIn, true);
                for (int i = 0; i < frames; i++)
                {
                    yield return null;
                }
                yield return ClearAction(buttons.ZoomIn);
            }

            public IEnumerator Back()
            {
                return LetGo();
            }
        }
    }
}
