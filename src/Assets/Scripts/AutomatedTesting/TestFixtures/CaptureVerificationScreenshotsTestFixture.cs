/*
 * Walks a fresh start from the title screen through the game overview to the verification screen
 * and captures that screen once. Before the capture it resets the screen's visuals. It then
 * finishes verification and the gamepad tutorial until the Setup state. Awake forces English and a
 * windowed 1920x1080 resolution.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting.TestFixtures
{
    public class CaptureVerificationScreenshotsTestFixture : TestFixture
    {
        private int imageWidth = 1920;
        private int imageHeight = 1080;

        public CaptureVerificationScreenshotsTestFixture() : base() { }

        protected override void Awake()
        {
            base.Awake();
            Localization.ChangeLanguageByLanguageCode("en");

            Screen.SetResolution(imageWidth, imageHeight, false);
        }

        [Test]
        public IEnumerator CaptureVerificationScreen()
        {
            // The WaitUntil predicate calls FindObjectOfType on every check, so a LoadingManager
            // must be present.
            yield return new WaitUntil(() => Object.FindObjectOfType<LoadingManager>().IsListeningForContinue);
            yield return defuseBot.ProgressPastTitleScreen();
            yield return defuseBot.HandleModWarningScreen(true);
            yield return defuseBot.WaitForState(SceneManager.State.Unlock);
            yield return defuseBot.HandleGameOverview();
            yield return defuseBot.WaitForScreen<VerificationScreen>();
            var scr = Object.FindObjectOfType<VerificationScreen>();
            // Each digit backing is set to Idle at its minimum opacity, and every Highlightable is
            // switched off, so no highlight shows in the capture.
            foreach(var x in scr.DigitBackings)
            {
                x.SetAnimation(VerificationDigitBacking.AnimationState.Idle);
                x.Opacity = x.MinOpacity;
            }

            foreach (var x in Object.FindObjectsOfType<Highlightable>())
                x.Off();

            // Rect takes x, y, width and height, so this region spans 0.2 to 0.8 across and 0.03
            // to 0.97 up.
            var viewRect = new Rect(0.2f, 0.03f, 0.6f, 0.94f);
            string customFilename = "Screenshots/bombmanualdotcom/img/lang/LANG/verification-screen.png";
            yield return defuseBot.TakeScreenshot(viewRect, imageWidth, imageHeight, customFilename);
            yield return defuseBot.HandleVerificationScreen();
            yield return defuseBot.HandleGamepadTutorial();
            yield return defuseBot.WaitForState(SceneManager.State.Setup);
        }
    }
}
