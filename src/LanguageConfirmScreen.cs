/*
 * Asks the player to confirm the language picked on the language screen; the chosen code arrives
 * through the static NextLanguageCode. Cancel, from either the on-screen button or the controller
 * back button, swaps back to the language screen. Continue releases input selection, fades back to
 * the engagement screen, and applies the language change only inside the fade callback.
 */
using Assets.Scripts.Platform;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

public class LanguageConfirmScreen : MenuScreen {

	/// <summary>
	/// Static so the value survives the screen swap. LanguageScreen.ChooseLanguage sets it before
	/// swapping here, and Continue reads it only when the fade callback runs.
	/// </summary>
	public static string NextLanguageCode;

	public Selectable CancelButton;
	public Selectable ContinueButton;

	protected override void Awake() {
		base.Awake();

		SetupButtons(GetComponent<Selectable>());
	}

	public override void SetupSelection() {
		base.SetupSelection();

		//Necessary to include the x button in the input sweep
		KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
		KTInputManager.Instance.SelectRootDefault();
	}

	public override void ReleaseSelection() {
		base.ReleaseSelection();

		KTInputManager.Instance.RootSelectable = null;
	}

	protected void SetupButtons(Selectable buttonParent) {
		CancelButton.OnInteract += () => {
			MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[0].transform);

			Cancel();

			return false;
		};

		ContinueButton.OnInteract += () => {
			MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[0].transform);

			Continue();

			return false;
		};
	}

	protected override void Update() {
		base.Update();

		if(selectionActive) {
			// The back button follows the platform's swap setting: Action2 normally, Action1 when
			// the buttons are swapped.
			var cancelButton = AbstractPlatformUtil.Instance.SwapControllerButtons() ? KTInputManager.CurrentDevice.Action1 : KTInputManager.CurrentDevice.Action2;

			//Cancel/Back
			if(cancelButton.WasPressed) {
				Cancel();
			}
		}

	}

	protected void Cancel() {
		ParentMenuManager.TransitionToScreen(MenuManager.ScreenType.LanguageScreen, MenuManager.TransitionType.Swap);
	}

	protected void Continue() {
		// Clears the input root before the fade, so this screen stops taking input while the fade
		// runs.
		ReleaseSelection();

		SceneManager.Instance.FadeOutAndReturnToEngagementScreen(() => {

			Localization.ChangeLanguageByLanguageCode(NextLanguageCode);
		});
	}
}
