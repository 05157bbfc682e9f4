// The title scene (the title screen, the language of an old save, background scene loading, the loading overlay, the title music, fades).
using System.IO;
using System.Linq;
using Assets.Scripts.Settings;
using Assets.Scripts.UserManagement;
using DarkTonic.MasterAudio;
using EngineStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TitleTests : System.IDisposable
    {
        public void Dispose()
        {
        }

        [Fact]
        public void TheTitleWaitsForContinueWithoutErrors()
        {
            GameHarness.NewWorld();
            // Marking the main scene lets the test ask afterwards whether it has been loaded.
            GameHarness.MarkScenes("mainScene");
            using (GameHarness.ErrorLog log = new GameHarness.ErrorLog())
            {
                Assert.True(GameHarness.BootToTitle());
                // Running on after the title appears checks that the title keeps waiting and logs
                // no errors meanwhile.
                Engine.Run(1500);

                LoadingManager title = GameHarness.Title;
                Assert.True(title.IsListeningForContinue);
                Assert.True(LoadingManager.IsAwaitingUserAtEngagementScreen);
                Assert.True(title.ContinueText.gameObject.activeSelf);
                Assert.True(title.SkySphere.activeSelf);
                // The controls icon holder is expected to have two children.
                Assert.Equal(2, title.ControlsIcons.transform.childCount);
                Assert.False(LoadingOverlay.Instance.IsVisible);
                // While the title waits for the player, the main scene is not loaded in the
                // background.
                Assert.False(GameHarness.SceneLoaded("mainScene"));
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void ASelectPressOnTheVirtualGamepadLoadsTheMainScene()
        {
            GameHarness.NewWorld();
            GameHarness.MarkScenes("mainScene");
            Assert.True(GameHarness.BootToTitle());

            GameHarness.PressSelectOnTitle();
            Assert.True(Engine.RunUntil(() => !LoadingManager.IsAwaitingUserAtEngagementScreen, 60));
            // Right after the press the loading overlay shows, but the main scene is not yet
            // loaded.
            Assert.True(LoadingOverlay.Instance.IsVisible);
            Assert.False(GameHarness.SceneLoaded("mainScene"));

            Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("mainScene"), 120));
            // Once the main scene has loaded, the title is gone and the state change fader stays
            // black.
            Assert.Null(GameHarness.Title);
            Assert.Equal(Color.black, ScreenFaderUtil.StateChangeFader.CurrentColor);
            Assert.NotNull(MusicManager.Instance);
            // The music manager and the audio system outlive the title scene.
            Assert.NotNull(MasterAudio.Instance);
        }

        [Fact]
        public void TheLoadingLabelShowsWhileLoadingAndFadesAwayAtThePrompt()
        {
            GameHarness.NewWorld();
            GameHarness.MarkScenes("mainScene");
            GameHarness.Boot();
            // The overlay is created during startup, so the test waits for it and then runs
            // another 60 before reading the label.
            Assert.True(Engine.RunUntil(() => LoadingOverlay.Instance != null, 120));
            Engine.Run(60);
            PulseChildOpacity label = LoadingOverlay.Instance.NonVRSmallLoadingLabel.ChildOpacity;
            Assert.True(LoadingOverlay.Instance.IsVisible);
            // During the initial load the small label is expected to be mostly opaque.
            Assert.True(label.Opacity > 0.7f);

            Assert.True(Engine.RunUntil(() => GameHarness.Title.IsListeningForContinue, 600));
            // Running on after the prompt appears gives the label time to fade to exactly 0 and
            // the overlay time to hide.
            Engine.Run(120);
            Assert.False(LoadingOverlay.Instance.IsVisible);
            Assert.Equal(0f, label.Opacity);

            GameHarness.PressSelectOnTitle();
            Assert.True(Engine.RunUntil(() => LoadingOverlay.Instance.IsVisible, 60));
            Engine.Run(20);
            // After the press the overlay shows again and the label's opacity is already rising
            // within 20.
            Assert.True(label.Opacity > 0f);
        }

        [Fact]
        public void TheTitleMusicFadesInToTheSettingsVolume()
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            // The volume is changed after the boot but before the title music fades in, so the
            // fade has to reach the new value.
            PlayerSettingsManager.Instance.PlayerSettings.MusicVolume = 40;
            Assert.True(Engine.RunUntil(() => GameHarness.Title != null && GameHarness.Title.IsListeningForContinue, 900));
            Engine.Run(90);

            DarkTonic.MasterAudio.PlaylistController playlist = MusicManager.Instance.MusicController.GetComponent<DarkTonic.MasterAudio.PlaylistController>();
            Assert.Equal("Title", playlist.CurrentPlaylist.playlistName);
            // The title playlist volume is 0.25 scaled by the 40 per cent setting, 0.25 × 0.4 =
            // 0.1, compared to 4 decimal places.
            Assert.Equal(0.25f * 0.4f, playlist.PlaylistVolume, 4);
        }

        [Fact]
        public void SkipTitleScreenInTheSettingsGoesOnWithoutAPress()
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            // Setting SkipTitleScreen after the boot is still in time for the title, which then
            // goes on to the main scene without a press.
            PlayerSettingsManager.Instance.PlayerSettings.SkipTitleScreen = true;
            GameHarness.MarkScenes("mainScene");

            Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("mainScene"), 900));
        }

        [Fact]
        public void WithModsInstalledTheModManagerSceneIsLoadedInstead()
        {
            string dir = GameHarness.NewWorld();
            // MOD_PATH is static, so its value is kept here and restored in the finally block,
            // even if an assertion fails.
            string modPath = ModManager.MOD_PATH;
            ModManager.MOD_PATH = Path.Combine(dir, "mods");
            // One empty folder under the mods path is enough for the mod manager scene to be
            // loaded after the press instead of the main scene.
            Directory.CreateDirectory(Path.Combine(ModManager.MOD_PATH, "AMod"));
            try
            {
                GameHarness.MarkScenes("mainScene", "modManagerScene");
                Assert.True(GameHarness.BootToTitle());
                GameHarness.PressSelectOnTitle();

                Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("modManagerScene"), 300));
                Assert.False(GameHarness.SceneLoaded("mainScene"));
            }
            finally
            {
                ModManager.MOD_PATH = modPath;
            }
        }

        [Fact]
        public void ReturningToTheEngagementScreenShowsTheTitleAgainWithoutNewOneTimeObjects()
        {
            GameHarness.NewWorld();
            GameHarness.MarkScenes("mainScene");
            Assert.True(GameHarness.BootToTitle());
            GameHarness.PressSelectOnTitle();
            Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("mainScene"), 300));

            // The return request goes back from the main scene to the title; the checks below
            // expect one music manager, loading overlay and audio system each, with no second
            // copies.
            UserManager.Instance.RequestReturnToEngagementScreen();

            Assert.True(Engine.RunUntil(() => GameHarness.Title != null && GameHarness.Title.IsListeningForContinue, 900));
            Assert.Single(Object.FindObjectsOfType<MusicManager>());
            Assert.Single(Object.FindObjectsOfType<LoadingOverlay>());
            Assert.Single(Object.FindObjectsOfType<MasterAudio>());
            Assert.True(LoadingManager.IsAwaitingUserAtEngagementScreen);
        }

        [Fact]
        public void ABackPressOnTheTitleDoesNotContinue()
        {
            GameHarness.NewWorld();
            GameHarness.MarkScenes("mainScene");
            Assert.True(GameHarness.BootToTitle());
            // The bot object is given the name "DefuseBot".
            BackPressingBot bot = new GameObject("DefuseBot").AddComponent<BackPressingBot>();

            Assert.True(GameHarness.Do(bot, bot.Back()));
            // Running 120 after the back press gives the title time to react; it is still expected
            // to be waiting for Continue.
            Engine.Run(120);

            Assert.True(GameHarness.Title.IsListeningForContinue);
            Assert.True(LoadingManager.IsAwaitingUserAtEngagementScreen);
        }

        [Fact]
        public void AnOldSaveWithoutALanguageIsTakenAsEnglish()
        {
            string dir = GameHarness.NewWorld();
            GameHarness.Boot();
            // Progression is saved while the language code is still empty, which the next start
            // treats as an old save.
            Assets.Scripts.Progression.ProgressionManager.Instance.RecordUnlockedBombClass("1");
            Assets.Scripts.Progression.ProgressionManager.Instance.WriteProgressionSaveData();
            Assert.True(string.IsNullOrEmpty(PlayerSettingsManager.Instance.PlayerSettings.LanguageCode));

            GameHarness.NewWorld(dir);
            GameHarness.Boot();

            // On the next start the missing language is filled in as "en" and written to the
            // settings file.
            Assert.Equal("en", PlayerSettingsManager.Instance.PlayerSettings.LanguageCode);
            Assert.Contains("<LanguageCode>en</LanguageCode>", File.ReadAllText(Path.Combine(dir, "playerSettings.xml")));
        }

        [Fact]
        public void ANewFadePreemptsTheOldOneWhoseCallbackNeverRuns()
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            bool firstDone = false;
            bool secondDone = false;
            using (GameHarness.ErrorLog log = new GameHarness.ErrorLog())
            {
                // A one-second fade to black is started with a callback and left to run for only
                // 10.
                ScreenFaderUtil.StateChangeFader.FadeToBlack(1f, true, () => firstDone = true);
                Engine.Run(10);
                // A zero-length fade starts while the first is still running; the colour jumps
                // straight to transparent black and the first fade is dropped.
                ScreenFaderUtil.StateChangeFader.FadeIn(Color.black, 0f, false, () => secondDone = true);

                Assert.Equal(new Color(0f, 0f, 0f, 0f), ScreenFaderUtil.StateChangeFader.CurrentColor);
                Assert.True(Engine.RunUntil(() => secondDone, 10));
                Engine.Run(90);
                // The first fade's callback is never called, even 90 later, and an error about the
                // pending callback is logged when the second fade starts.
                Assert.False(firstDone);
                Assert.False(ScreenFaderUtil.StateChangeFader.IsFading);
                Assert.Contains(log.Errors, e => e.Contains("Starting a fade but lastOnComplete is not null"));
            }
        }

        /// <summary>The automated player with its back press (Deselect) open to the test.</summary>
        public class BackPressingBot : DefuseBot
        {
            public System.Collections.IEnumerator Back()
            {
                // Back gives the test the bot's LetGo routine so that GameHarness.Do can run it.
                return LetGo();
            }
        }
    }
}
