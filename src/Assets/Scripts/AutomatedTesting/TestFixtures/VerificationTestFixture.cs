/*
 * Repeatedly advances past the title screen until a scene manager exists, then walks the unlock
 * state's overview, verification and gamepad-tutorial screens until the setup state is reached.
 */
using System.Collections;
using Assets.Scripts.AutomatedTesting;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting.TestFixtures
{
	public class VerificationTestFixture : TestFixture
	{

		[Setup]
		public IEnumerator SkipTitleScreen()
		{
			// The title-screen step is retried until SceneManager.Instance exists, so the test
			// never starts without one.
			while (SceneManager.Instance == null)
			{
				yield return defuseBot.ProgressPastTitleScreen();
			}			
		}

		[Test]
		public IEnumerator TestVerificationUnlockThenGamepadTutorial()
		{
			yield return defuseBot.WaitForState(SceneManager.State.Unlock);
			yield return defuseBot.HandleGameOverview();
			yield return defuseBot.HandleVerificationScreen();
			yield return defuseBot.HandleGamepadTutorial();
			yield return defuseBot.WaitForState(SceneManager.State.Setup);
		}
	}
}
