/*
 * Builds a two-column grid with one button per available language, up to MaxItems, plus a cancel
 * button, and registers them as children of this screen's root Selectable. Picking a language
 * stores its code on LanguageConfirmScreen and swaps to that screen. Cancelling either pops back
 * to the title menu or leaves through the unlock state's exit transition, chosen by the static
 * CurrentState.
 */
using System.Collections.Generic;
using Assets.Scripts.Platform;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

public class LanguageScreen : MenuScreen {
	public enum State {
		FromTitleMenu,
		FromSetupRoom
	}
	
	public Selectable CancelButton;
	public LanguageSelectButton LanguageSelectButtonPrefab;
	public Transform ButtonRoot;

	public float VerticalSpacing;
	public float HorizontalSpacing;
	
	/// <summary>
	/// Static, so every instance shares it and the value persists across screen loads; Cancel
	/// branches on it.
	/// </summary>
	public static State CurrentState = State.FromTitleMenu;

	public int MaxItems;

	private List<LanguageSelectButton> languageSelectButtons;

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
		var languageChoices = Localization.GetAllLanguageChoices();

		languageSelectButtons = new List<LanguageSelectButton>(languageChoices.Count);

		// Example: with MaxItems 10 and 7 languages, 7 rounds up to 8 and 2 more slots are added,
		// giving 10. Languages fill slots 0–6, slot 7 stays null, cancel takes slot 8 and slot 9
		// stays null. Because the total is always even, cancel always lands in the left column of
		// the last row.
		int totalButtonCount = Mathf.Min(MaxItems, languageChoices.Count);
		if(totalButtonCount % 2 != 0) {
			totalButtonCount++; //buttons must be a multiple of 2 in order to keep the source buttons relevant
		}
		totalButtonCount += 2; //backbutton button & right side cancel

		buttonParent.Children = new Selectable[totalButtonCount];
		buttonParent.ChildRowLength = 2;

		const float AnimInDelay = 0.17f;

		for(int i = 0; i < languageChoices.Count; i++) {
			// Languages past MaxItems get no button; only an error is logged.
			if(i >= MaxItems) {
				logger.Error("Trying to list more than "+ MaxItems +" languages! (there's not enough room for this many");
				break;
			}

			var langaugeChoice = languageChoices[i];
			string displayName = langaugeChoice.DisplayName;
			var languageButton = Instantiate(LanguageSelectButtonPrefab, ButtonRoot, false);
			languageButton.transform.rotation = Quaternion.identity;
			languageButton.transform.localScale = Vector3.one;

			var animInBase = languageButton.GetComponent<MenuAnimateInBase>();
			// Staggers the entry animations: button i waits 0.17 + 0.05·i, so the third button (i
			// = 2) waits 0.27.
			animInBase.InDelay = AnimInDelay + i * 0.05f;

			languageButton.Label.text = displayName;

			var selectable = languageButton.GetComponent<Selectable>();
			// Taken per iteration, so each button's handler passes its own language code.
			var langCode = langaugeChoice.Code;
			selectable.OnInteract += () => {
				MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", CancelButton.transform);

				ChooseLanguage(langCode);

				return false;
			};

			selectable.Parent = buttonParent;
			buttonParent.Children[i] = selectable;

			languageSelectButtons.Add(languageButton);
		}

		var cancelButtonAnimInBase = CancelButton.transform.parent.GetComponent<MenuAnimateInBase>();
		// Cancel animates in one step after the last language button, using the same 0.05 spacing.
		cancelButtonAnimInBase.InDelay = AnimInDelay + languageSelectButtons.Count * 0.05f;

		int cancelIndex = buttonParent.Children.Length - 2;

		buttonParent.Children[cancelIndex] = CancelButton;
		// Init runs only once every slot, including the cancel button, has been filled.
		buttonParent.Init();

		LayoutButtons();

		CancelButton.OnInteract += () => {
			MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", CancelButton.transform);

			Cancel();

			return false;
		};
	}

	/// <summary>
	/// Also exposed in the editor's component context menu; only the language buttons are
	/// positioned here, not cancel.
	/// </summary>
	[ContextMenu("Layout Buttons")]
	public void LayoutButtons() {
		for(int i  = 0; i < languageSelectButtons.Count; i++) {
			var selectableButton = languageSelectButtons[i];
			int row = i / 2;
			int col = i % 2;

			// Row-major layout: even indices sit at x = -HorizontalSpacing and odd indices at
			// +HorizontalSpacing, and each row drops by VerticalSpacing. For example, i = 3 is row
			// 1, column 1, at (HorizontalSpacing, -VerticalSpacing).
			selectableButton.transform.localPosition = new Vector3((-1f * HorizontalSpacing) + (col * (HorizontalSpacing * 2f)), row * VerticalSpacing * -1f, 0);
		}
	}

	protected override void Update() {
		base.Update();

		if(selectionActive) {
			var cancelButton = AbstractPlatformUtil.Instance.SwapControllerButtons() ? KTInputManager.CurrentDevice.Action1 : KTInputManager.CurrentDevice.Action2;

			//Cancel/Back
			if(cancelButton.WasPressed) {
				Cancel();
			}
		}

	}

	protected void Cancel() {
		switch(CurrentState) {
			case State.FromTitleMenu:
				ParentMenuManager.PopScreen();
				break;
			case State.FromSetupRoom:
				// PopScreen releases selection by itself; this path releases it here before
				// handing control to the unlock state's exit transition.
				ReleaseSelection();
				SceneManager.Instance.UnlockState.ExitTransition();
				break;
		}
	}

	protected void ChooseLanguage(string languageCode) {
		LanguageConfirmScreen.NextLanguageCode = languageCode;
		// Swap pops this screen before pushing the confirm screen, which is why the confirm
		// screen's cancel swaps back to a language screen instead of popping.
		ParentMenuManager.TransitionToScreen(MenuManager.ScreenType.LanguageConfirmScreen, MenuManager.TransitionType.Swap);
	}
}
