// The language screens: the list of languages, the confirmation, back out; the saved language at the next start.
using System.IO;
using System.Linq;
using EngineStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test and disposes it afterwards, so
    /// Dispose runs once after each test, whether it passed or failed.
    /// </summary>
    public class LanguageScreenTests : System.IDisposable
    {
        public void Dispose()
        {
            // Undoes any language a test picked or loaded, so the next test starts from the
            // harness's default language list rather than the one left behind.
            GameHarness.ResetLanguages();
        }

        /// <summary>
        /// Shared setup for the screen tests: it boots to the title, gets through it, waits for the
        /// menu manager, and then swaps straight to the language screen. It returns a fresh bot for
        /// driving the input, with the language list already showing and its first button selected.
        /// </summary>
        private static DefuseBot ReachTheLanguageScreen()
        {
            GameHarness.NewWorld();
            // Must run before BootToTitle, because the boot is the step that reads the main scene.
            GameHarness.MarkMainSceneWithLanguageScreens();
            Assert.True(GameHarness.BootToTitle());
            GameHarness.PressSelectOnTitle();
            // MenuManager.Instance only appears once the title has been left, so the swap below
            // cannot happen earlier; 300 is the frame budget given to RunUntil.
            Assert.True(Engine.RunUntil(() => MenuManager.Instance != null, 300));

            // The state is set before the transition, so the screen opens in its title-menu mode.
            // The cancel test relies on that mode, in which cancel pops the screen.
            LanguageScreen.CurrentState = LanguageScreen.State.FromTitleMenu;
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.LanguageScreen, MenuManager.TransitionType.Swap);
            Assert.NotNull(GameHarness.WaitForScreen<LanguageScreen>());
            return GameHarness.NewBot();
        }

        [Fact]
        public void TheLanguageScreenListsEveryLanguageAndAPickOpensTheConfirmation()
        {
            DefuseBot bot = ReachTheLanguageScreen();
            LanguageScreen screen = (LanguageScreen)MenuManager.Instance.CurrentScreen;
            string[] labels = screen.GetComponentsInChildren<LanguageSelectButton>().Select(b => b.Label.text).ToArray();
            // The buttons follow the language order, English then French, so one step right from
            // the first button lands on French and the pick stores the code "fr".
            Assert.Equal(new[] { "English", "French" }, labels);

            Assert.True(GameHarness.Do(bot, bot.ChangeSelectionRight()));
            Assert.True(GameHarness.Do(bot, bot.Select()));

            Assert.NotNull(GameHarness.WaitForScreen<LanguageConfirmScreen>());
            Assert.Equal("fr", LanguageConfirmScreen.NextLanguageCode);
        }

        [Fact]
        public void TheSavedLanguageIsTheLanguageOfTheNextStart()
        {
            // NewWorld returns the fresh save directory, and the settings file is written there
            // before the boot so that the boot reads it.
            string dir = GameHarness.NewWorld();
            File.WriteAllText(Path.Combine(dir, "playerSettings.xml"), "<PlayerSettings><LanguageCode>fr</LanguageCode></PlayerSettings>");
            Assert.True(GameHarness.BootToTitle());
            // Reading the display-name term in the loaded language shows that the saved code "fr"
            // was applied at start.
            Assert.Equal("French", Localization.GetLocalizedString("General/languageDisplayName"));
        }

        [Fact]
        public void CancelOnTheConfirmationListsTheLanguagesAgain()
        {
            DefuseBot bot = ReachTheLanguageScreen();
            // No move comes before the pick, so the first button, English, is chosen and the
            // confirmation holds "en".
            Assert.True(GameHarness.Do(bot, bot.Select()));
            Assert.NotNull(GameHarness.WaitForScreen<LanguageConfirmScreen>());
            Assert.Equal("en", LanguageConfirmScreen.NextLanguageCode);

            // On the confirmation, the choice to the left of the default is the one that must
            // bring back the list.
            Assert.True(GameHarness.Do(bot, bot.ChangeSelectionLeft()));
            Assert.True(GameHarness.Do(bot, bot.Select()));

            Assert.NotNull(GameHarness.WaitForScreen<LanguageScreen>());
        }

        [Fact]
        public void CancelFromTheTitleMenuPopsTheLanguageScreen()
        {
            DefuseBot bot = ReachTheLanguageScreen();
            LanguageScreen screen = (LanguageScreen)MenuManager.Instance.CurrentScreen;

            // The cancel button is made the current selectable directly, rather than by stepping
            // to it, so bot.Select presses exactly that button.
            KTInputManager.Instance.Select(screen.CancelButton);
            Assert.True(GameHarness.Do(bot, bot.Select()));

            // The held reference compares equal to null once the screen object is destroyed. The
            // wait therefore needs both the pop, which leaves no current screen, and the
            // destruction of the screen.
            Assert.True(Engine.RunUntil(() => MenuManager.Instance.CurrentScreen == null && screen == null, 120));
        }
    }
}
