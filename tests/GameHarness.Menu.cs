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

        /// <summary>The bot picks up the setup room's dossier and opens the options page's entry; whether each move was made.</summary>
        public static bool OpenOptionsEntry(DefuseBot bot, MainMenu dossier, string entry)
        {
            return RunMainBot(bot, bot.PickupHoldable(dossier.FloatingHoldable))
                && RunMainBot(bot, bot.ChangeToAndSelect(Entry(dossier.SetupMenuPage, "Options")))
                && RunMainBot(bot, bot.ChangeToAndSelect(Entry(dossier.OptionsMenuPage, entry)));
        }

        /// <summary>
        /// A returning player's setup room with the in-game manual, which the PC platform leaves out unless its cheat is
        /// on (as the marketing screenshot fixture turns it on before the room is reached).
        /// </summary>
        public static bool BootToSetupRoomWithManual()
        {
            return BootToMainScene(() =>
            {
                RecordUnlockStepsDone(true);
                Cheats.Instance.EnableCheat(Cheats.CheatEnum.AllowInGameManual);
            });
        }

        /// <summary>The setup room's in-game manual, opened from its holdable by the bot; null when it does not open.</summary>
        public static InGameManual OpenInGameManual(DefuseBot bot)
        {
            ManualHoldable holdable = Object.FindObjectOfType<ManualHoldable>();
            if (!RunMainBot(bot, bot.PickupHoldable(holdable.GetComponent<FloatingHoldable>()))
                || !Engine.RunUntil(() => !ScreenFaderUtil.StateChangeFader.IsFading, 120)
                || !RunMainBot(bot, bot.ChangeToAndSelect(holdable.ContinueButton)))
            {
                return null;
            }
            InGameManual manual = null;
            Engine.RunUntil(() => (manual = Object.FindObjectOfType<InGameManual>()) != null && !ScreenFaderUtil.StateChangeFader.IsFading, 120);
            return manual;
        }

        /// <summary>A second pad, attached as a player plugs one in (no bot makes it its own).</summary>
        public static KTVirtualGamepadDevice PlugInSecondPad()
        {
            KTVirtualGamepadDevice pad = new KTVirtualGamepadDevice();
            InputManager.AttachDevice(pad);
            return pad;
        }

        /// <summary>Taps a button of the pad (or holds it until Release): an action whose first binding names the button.</summary>
        public static void Tap(KTVirtualGamepadDevice pad, InputControlType button, bool hold = false)
        {
            pad.DoAction(PadButton(button), hold);
        }

        public static void Release(KTVirtualGamepadDevice pad, InputControlType button)
        {
            pad.ClearAction(PadButton(button));
        }

        private static PlayerAction PadButton(InputControlType button)
        {
            PlayerAction action = new InteractiveManualActions().Select;
            action.AddDefaultBinding(button);
            return action;
        }

        /// <summary>
        /// A new world booted by the given start (true once it is done) with the working folder holding a language pack
        /// (its Localization.csv and blank PNG textures), as the title's localization manager reads the `language` folder
        /// beside the game.
        /// </summary>
        public static bool BootWithLanguagePack(Func<bool> boot, string code, string csv, params string[] textures)
        {
            string dir = NewWorld();
            string folder = Path.Combine(dir, "language", code);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Localization.csv"), csv);
            foreach (string texture in textures)
            {
                File.WriteAllBytes(Path.Combine(folder, texture + ".png"), new Texture2D(4, 4).EncodeToPNG());
            }
            string working = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(dir);
            try
            {
                return boot();
            }
            finally
            {
                Directory.SetCurrentDirectory(working);
            }
        }

        /// <summary>The stand-alone manual scene started on its own in the current world, as the player's --scene starts it.</summary>
        public static InteractiveManual BootManualTestScene()
        {
            Engine.Boot(Player.Scenes.ManualTestScene, Player.Scenes.GameAssembly, typeof(Engine).Assembly);
            Engine.Run(5);
            return Object.FindObjectOfType<InteractiveManual>();
        }

        /// <summary>The plug-in keeps its sources and language for the process: back to the base source in English.</summary>
        public static void ResetLanguages()
        {
            I2.Loc.LocalizationManager.Sources.RemoveRange(1, I2.Loc.LocalizationManager.Sources.Count - 1);
            I2.Loc.LocalizationManager.SetLanguageAndCode("English", "en", false, true);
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
