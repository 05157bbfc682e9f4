// The setup room's menus (M6 the in-game manual, M7 the dossier hotkey, L13 the dossier title menu, L17 the controls poster,
// L14 the version label, G1/G2/G6/G7 dossier pages, L11 leaderboards in the binder, L6/L8 localization, M9 the screen stack,
// L12 the freeplay briefcase's limits).
using System.IO;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.DossierMenu;
using Assets.Scripts.Progression;
using Assets.Scripts.Settings;
using EngineStandIn;
using Events;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        private static SetupRoom Room
        {
            get { return SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>(); }
        }

        /// <summary>The setup room with the in-game manual, which the PC platform leaves out unless its cheat is on (as the marketing screenshot fixture turns it on).</summary>
        private static void BootToSetupRoomWithManual()
        {
            Assert.True(GameHarness.BootToMainScene(() =>
            {
                GameHarness.RecordUnlockStepsDone(true);
                Cheats.Instance.EnableCheat(Cheats.CheatEnum.AllowInGameManual);
            }));
            Assert.NotNull(Room.ManualHoldable);
        }

        [Fact]
        public void TheManualHoldableOpensTheInGameManualAndBackClosesIt()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                BootToSetupRoomWithManual();
                GameHarness.MenuBot bot = GameHarness.NewMenuBot();
                bool? viewed = null;
                GameEvents.OnViewManual += on => viewed = on;

                Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(Room.ManualHoldable.GetComponent<FloatingHoldable>())));
                Assert.True(Room.ManualHoldable.GetComponent<Animator>().GetBool("IsOpen"));
                Assert.True(Engine.RunUntil(() => !ScreenFaderUtil.StateChangeFader.IsFading, 120));
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(Room.ManualHoldable.ContinueButton)));
                InGameManual manual = null;
                Assert.True(Engine.RunUntil(() => (manual = Object.FindObjectOfType<InGameManual>()) != null && !ScreenFaderUtil.StateChangeFader.IsFading, 120));
                Assert.True(manual.gameObject.activeSelf);
                Assert.True(viewed);
                Assert.False(SceneManager.Instance.PlayerController.CameraRig.gameObject.activeSelf);
                Assert.Equal(InteractiveManual.ViewEnum.GridView, manual.InteractiveManual.CurrentView);

                Assert.True(GameHarness.RunMainBot(bot, bot.Back()));
                Assert.True(Engine.RunUntil(() => !manual.gameObject.activeSelf && !ScreenFaderUtil.StateChangeFader.IsFading, 120));
                Assert.False(viewed);
                Assert.True(SceneManager.Instance.PlayerController.CameraRig.gameObject.activeSelf);
                Assert.Same(Room.ManualHoldable.ContinueButton, KTInputManager.Instance.SelectableManager.GetCurrentSelectable());
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void WithoutTheCheatThePCRoomHasNoManualAndAToggleDuringAFadeIsRefused()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            Assert.Null(Room.ManualHoldable);
            Assert.Null(Object.FindObjectOfType<ManualHoldable>());

            ScreenFaderUtil.StateChangeFader.FadeToBlack(1f, false, null);
            Assert.False(SceneManager.Instance.SetupState.ToggleInGameManual());
            Engine.Run(90);
            Assert.Null(Object.FindObjectOfType<InGameManual>());
        }

        [Fact]
        public void TheMenuHotkeyPicksUpTheDossierAndPutsItDown()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            MainMenu dossier = Room.MainMenu;
            GameHarness.MenuBot bot = GameHarness.NewMenuBot();

            Assert.True(GameHarness.RunMainBot(bot, bot.Menu()));
            Assert.True(Engine.RunUntil(() => KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() == dossier.FloatingHoldable, 120));
            Assert.True(Engine.RunUntil(() => dossier.SetupMenuPage.gameObject.activeSelf, 120));

            Assert.True(GameHarness.RunMainBot(bot, bot.Menu()));
            Assert.True(Engine.RunUntil(() => KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() == null, 120));
        }

        [Fact]
        public void TheControlsPosterShowsTheManualWebsite()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            ControlsPoster poster = Room.GetComponentInChildren<ControlsPoster>(true);

            Assert.Same(Room.transform, poster.transform.parent.parent);
            Assert.True(poster.ManualText.gameObject.activeSelf);
            Assert.False(poster.ManualTextNoURL.gameObject.activeSelf);
        }

        [Fact]
        public void TheDossierShowsTheNotAvailableVersionWithoutBuildInfo()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            DossierGameVersion version = Room.MainMenu.GetComponentInChildren<DossierGameVersion>(true);
            Assert.False(version.gameObject.activeSelf);
            DefuseBot bot = GameHarness.MainBot();

            Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(Room.MainMenu.FloatingHoldable)));
            Engine.Run(2);

            Assert.True(version.GameVersionText.gameObject.activeInHierarchy);
            Assert.True(string.IsNullOrEmpty(version.GameVersionText.text));
            I2.Loc.LocalizationParamsManager parameters = version.GameVersionText.GetComponent<I2.Loc.LocalizationParamsManager>();
            Assert.Equal("Dossier/label_notAvailable", parameters.GetParameterValue("GAME_VERSION"));
        }
    }
}
