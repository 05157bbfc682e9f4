/*
 * Drives the version-code keypad. Awake puts the digit, Clear, Submit and Learn More buttons into
 * fixed slots of a 16-slot grid and hooks each press to a click sound and its action. Digits build
 * enteredCode up to the length of the manual version, and UpdateDisplay redraws the slots after
 * every change. Submit compares the code with RuleManager's manual version: on a match it records
 * the unlock and moves on, and otherwise it clears the entry.
 */
using Assets.Scripts.Input;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using Assets.Scripts.Progression;
using Assets.Scripts.Rules;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

/// <summary>
/// Keypad on which the player enters the version code printed in their copy of the manual. The
/// right code unlocks the current bomb classification; a wrong one is cleared with a strike sound.
/// </summary>
/// <remarks>
/// The keypad is a 4 by 4 grid on this screen's Selectable: 1 2 3 LearnMore / 4 5 6 - / 7 8 9 - /
/// Clear 0 - Submit, so for example index 1 is the digit 2 and index 15 submits.
/// </remarks>
public class VerificationScreen : MenuScreen {

	/// <summary>
	/// Indexed by digit: DigitButtons[0] enters 0.
	/// </summary>
	public Selectable[] DigitButtons;
	public Selectable ClearButton;
	public Selectable SubmitButton;
	public Selectable LearnMoreButton;

	/// <summary>
	/// One display slot per code digit, left to right.
	/// </summary>
	public TextMeshPro[] DigitTexts;
	public VerificationDigitBacking[] DigitBackings;

	/// <summary>
	/// DigitGridIndices[d] is the grid slot of digit d, so digit 0 goes to 13 and digit 7 to 8;
	/// slots 7, 11 and 14 never get a button.
	/// </summary>
	protected static readonly int[] DigitGridIndices = { 13, 0, 1, 2, 4, 5, 6, 8, 9, 10 };
	protected const int ClearGridIndex = 12;
	protected const int SubmitGridIndex = 15;
	protected const int LearnMoreGridIndex = 3;

	protected string enteredCode = string.Empty;

	public string EnteredCode {
		get { return enteredCode; }
	}

	protected int CodeLength {
		get {
			string version = RuleManager.Instance.GetManualVersion();
			// Read fresh on each use; with no manual version the length is 0 and every digit press
			// is ignored.
			return string.IsNullOrEmpty(version) ? 0 : version.Length;
		}
	}

	protected override void Awake() {
		base.Awake();

		Selectable thisSelectable = GetComponent<Selectable>();
		thisSelectable.Children = new Selectable[16];
		thisSelectable.ChildRowLength = 4;

		for(int digit = 0; digit < DigitButtons.Length && digit < DigitGridIndices.Length; digit++) {
			Selectable button = DigitButtons[digit];
			// A missing button leaves its slot empty rather than stopping the grid setup.
			if(button == null) {
				continue;
			}
			// A per-iteration copy is needed because every lambda captures the same for-loop
			// variable, and without the copy each button would enter the value the loop ends on.
			int enteredDigit = digit;
			button.OnInteract += () => {
				MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", button.transform);
				EnterDigit(enteredDigit);
				return false;
			};
			AddChild(thisSelectable, DigitGridIndices[digit], button);
		}

		if(ClearButton != null) {
			ClearButton.OnInteract += () => {
				MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", ClearButton.transform);
				ClearCode();
				return false;
			};
			AddChild(thisSelectable, ClearGridIndex, ClearButton);
		}

		if(SubmitButton != null) {
			SubmitButton.OnInteract += () => {
				MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", SubmitButton.transform);
				Submit();
				return false;
			};
			AddChild(thisSelectable, SubmitGridIndex, SubmitButton);
		}

		if(LearnMoreButton != null) {
			LearnMoreButton.OnInteract += () => {
				MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", LearnMoreButton.transform);
				ShowLearnMore();
				return false;
			};
			AddChild(thisSelectable, LearnMoreGridIndex, LearnMoreButton);
		}

		// DigitGridIndices[1] is slot 0, so selection starts on the top-left key, digit 1.
		thisSelectable.DefaultSelectableIndex = DigitGridIndices[1];
		thisSelectable.Init();

		// Drawn once here so the slots start empty, with the first one pulsing.
		UpdateDisplay();
	}

	protected static void AddChild(Selectable parent, int index, Selectable child) {
		parent.Children[index] = child;
		child.Parent = parent;
	}

	public override void SetupSelection() {
		base.SetupSelection();

		// Makes this screen's grid the input root while it is shown; ReleaseSelection clears it
		// again.
		KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
		KTInputManager.Instance.SelectRootDefault();
	}

	public override void ReleaseSelection() {
		base.ReleaseSelection();

		KTInputManager.Instance.RootSelectable = null;
	}

	public override void Pause() {
		base.Pause();

		if(DigitBackings != null) {
			foreach(VerificationDigitBacking backing in DigitBackings) {
				backing.Pause();
			}
		}
	}

	public override void Resume() {
		base.Resume();

		if(DigitBackings != null) {
			foreach(VerificationDigitBacking backing in DigitBackings) {
				backing.Resume();
			}
		}
	}

	/// <summary>
	/// Digits past the code's length are ignored.
	/// </summary>
	public void EnterDigit(int digit) {
		if(enteredCode.Length >= CodeLength) {
			return;
		}

		enteredCode += digit.ToString();
		UpdateDisplay();
	}

	public void ClearCode() {
		enteredCode = string.Empty;
		UpdateDisplay();
	}

	/// <summary>
	/// Returns whether the entered code matched the manual version.
	/// </summary>
	public bool Submit() {
		string manualVersion = RuleManager.Instance.GetManualVersion();
		// An empty entry is always rejected, so a missing manual version can't be matched by
		// submitting nothing.
		if(!string.IsNullOrEmpty(enteredCode) && enteredCode == manualVersion) {
			logger.InfoFormat("Verification code {0} accepted.", enteredCode);
			MasterAudio.PlaySound("CorrectDigitalChime");
			ProgressionManager.Instance.RecordUnlockedBombClass(manualVersion);
			Continue();
			return true;
		}

		logger.InfoFormat("Verification code \"{0}\" rejected.", enteredCode);
		MasterAudio.PlaySound3DAtTransformAndForget("strike", transform);
		ClearCode();
		return false;
	}

	protected void Continue() {
		// Goes to the controls tutorial only when it is both unfinished and available on this
		// platform; otherwise selection is released and the unlock state's exit transition starts.
		if(!ProgressionManager.Instance.HasCompletedControlsTutorial() && AbstractPlatformUtil.Instance.IsControlsTutorialAvailable()) {
			ParentMenuManager.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialIntro, MenuManager.TransitionType.Swap);
		} else {
			ReleaseSelection();
			SceneManager.Instance.UnlockState.ExitTransition();
		}
	}

	protected void ShowLearnMore() {
		// The Learn More state is set before the transition. If the loaded screen isn't a
		// LearnMoreScreen, the transition still happens without that state.
		LearnMoreScreen learnMore = ParentMenuManager.LoadScreen(MenuManager.ScreenType.LearnMoreScreen) as LearnMoreScreen;
		if(learnMore != null) {
			learnMore.CurrentState = LearnMoreScreen.State.VerificationScreenLearnMore;
		}
		ParentMenuManager.TransitionToScreen(MenuManager.ScreenType.LearnMoreScreen, MenuManager.TransitionType.PushToDepth);
	}

	/// <summary>
	/// Shows the entered digits; the slot waiting for the next digit pulses.
	/// </summary>
	protected void UpdateDisplay() {
		if(DigitTexts != null) {
			for(int i = 0; i < DigitTexts.Length; i++) {
				if(DigitTexts[i] != null) {
					DigitTexts[i].text = i < enteredCode.Length ? enteredCode[i].ToString() : string.Empty;
				}
			}
		}

		if(DigitBackings != null) {
			for(int i = 0; i < DigitBackings.Length; i++) {
				VerificationDigitBacking backing = DigitBackings[i];
				if(backing == null) {
					continue;
				}
				// With a four-digit code and "12" entered, slots 0 and 1 show 1 and 2 at full
				// opacity, slot 2 fades in, and slot 3 is blank at minimum opacity. Once all four
				// digits are in, no slot pulses.
				if(i == enteredCode.Length) {
					backing.SetAnimation(VerificationDigitBacking.AnimationState.FadeIn);
				} else {
					backing.SetAnimation(VerificationDigitBacking.AnimationState.Idle);
					backing.Opacity = i < enteredCode.Length ? backing.MaxOpacity : backing.MinOpacity;
				}
			}
		}
	}
}
