/*
 * Top dossier page in the setup room. It builds its entries by platform, input mode, language
 * count and demo settings, so every entry except Options may be absent. The Options and demo
 * entries link to their sub-pages' Selectables.
 */
using Assets.Scripts.Platform;

using UnityEngine;

namespace Assets.Scripts.DossierMenu
{
	public class SetupMenuPage : MenuPage
	{
		protected MenuEntry optionsMenuEntry;

		protected MenuEntry languageEntry;

		protected MenuEntry demoMenuEntry;

		public override void CreateEntries()
		{
			entryList = new System.Collections.Generic.List<MenuEntry>();
			optionsMenuEntry = AddEntry("Options", "Dossier/button_options", ShowOptionsMenu);
			// Language selection appears only when more than one language code is available.
			if (Localization.GetAllLanguageCodes().Count > 1)
			{
				languageEntry = AddEntry("Language", "Dossier/button_language_sel", ShowLanguageScreen);
			}
			if (DemoManager.Instance.Settings.ShowDemoSettingsMenu)
			{
				demoMenuEntry = AddEntry("DemoOptions", "Dossier/button_demoOptions", ShowDemoMenu);
			}
			if (KTInputManager.Instance.IsMotionControlMode())
			{
				AddEntry("ResetRoom", "Dossier/button_resetRoom", CommonMenuUtil.ResetRoom);
			}
			if (AbstractPlatformUtil.Instance.IsVRMode())
			{
				AddEntry("ResetOrientation", "Dossier/button_resetOrientation", ResetOrientation);
			}

			
			if (AbstractPlatformUtil.Instance.ShowChangeUserInDossierMenu())
			{
				AddCurrentProfileEntry("ChangeProfile", CommonMenuUtil.ChangeUser);
			}
            // When restart labels are shown, Restart Demo replaces the Quit button, so at most one
            // of the two appears.
            if (DemoManager.Instance.Settings.ShowRestartDemoLabels)
			{
				AddEntry("RestartDemo", "Dossier/button_restartDemo", CommonMenuUtil.RestartDemo);
			}
			else if (AbstractPlatformUtil.Instance.ShowQuitButton())
			{
				AddEntry("QuitGame", "Dossier/button_quitGame", CommonMenuUtil.ReturnToLauncher);
			}
			optionsMenuEntry.Children = new Selectable[]
			{
				Parent.OptionsMenuPage.GetComponent<Selectable>()
			};
			// Uses the same condition as the creation above, so demoMenuEntry is set whenever it
			// is used here.
			if (DemoManager.Instance.Settings.ShowDemoSettingsMenu)
			{
				demoMenuEntry.Children = new Selectable[] { Parent.DemoMenuPage.GetComponent<Selectable>() };
			}
		}

		/// <summary>
		/// Fades and recenters the camera, then returns false like the other in-place actions.
		/// </summary>
		public bool ResetOrientation()
		{
			logger.InfoFormat("ResetOrientation");
			AbstractPlatformUtil.Instance.PlayerController.FadeAndRecenterCamera();
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", base.transform);
			return false;
		}

		public bool GoToModManagerState()
		{
			logger.InfoFormat("GoToModManagerState");
			SceneManager.Instance.EnterModManagerStateFromSetup();
			return false;
		}
	}
}
