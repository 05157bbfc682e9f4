using Assets.Scripts;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using TMPro;
using UnityEngine;
using Assets.Scripts.Progression;
using Assets.Scripts.Rules;
using DarkTonic.MasterAudio;

/// <summary>
/// The Learn More screen explains the basic concepts of the game, i.e.
/// defusing modules, handling time pressure, and strikes. It also sets
/// the context for further Engagement Room interaction, allowing the
/// player to start reading Intel and exploring the Codex as they become
/// comfortable.
/// </summary>
public abstract class LearnMoreScreen : MenuScreen {
	public enum State {
		FirstShowing,
		VerificationScreenLearnMore,
		FromSetupRoom
	}

	public TextMeshPro NextButtonText;
	/// <summary>
	/// Each subclass's CurrentState property reads and writes this field.
	/// </summary>
	protected State currentState = State.VerificationScreenLearnMore;
	/// <summary>
	/// Subclasses update their button labels when this is set.
	/// </summary>
	public abstract State CurrentState { get; set; }

	// Called from Awake

	protected abstract void SetupButtons(Selectable buttonParent);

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

	protected override void Update() {
		base.Update();

		if(selectionActive) {
			var cancelButton = AbstractPlatformUtil.Instance.SwapControllerButtons() ? KTInputManager.CurrentDevice.Action1 : KTInputManager.CurrentDevice.Action2;

			// On the first showing the back button is ignored, so the walkthrough can only be left
			// through Finish from the last step.
			if(currentState != State.FirstShowing && cancelButton.WasPressed) {
				Finish();
			}
		}
	}

	/// <summary>
	/// Leaving the walkthrough by any route counts as having watched it.
	/// </summary>
	protected void Finish() {
		// Record that the game overview has been seen, and unlock the appropriate next learning steps.
		ProgressionManager.Instance.RecordHasWatchedGameOverview();
		//Update the game overview mission
		ProgressionManager.Instance.RecordBeatMission(MissionManager.GAME_OVERVIEW_MISSION_ID);

		switch(currentState) {
			case State.FirstShowing:
				// Demo settings can pre-unlock the bomb class, so the verification branch below is
				// skipped.
				if(DemoManager.Instance.Settings.SkipVerificationFlow) {
					logger.InfoFormat("DemoMode: {0}. Skipping verification flow by unlocking the current bomb classification.", DemoManager.Instance.Settings.Mode);
					ProgressionManager.Instance.RecordUnlockedBombClass(RuleManager.Instance.GetManualVersion());
				}

				// Order of priority: verification first, then the controls tutorial, otherwise
				// leave the menus.
				if(!ProgressionManager.Instance.HasUnlockedCurrentBombClass() && AbstractPlatformUtil.Instance.RequiresVerificationScreen()) {
					ParentMenuManager.TransitionToScreen(MenuManager.ScreenType.VerificationScreen, MenuManager.TransitionType.Swap);
				} else if(!ProgressionManager.Instance.HasCompletedControlsTutorial() && AbstractPlatformUtil.Instance.IsControlsTutorialAvailable()) {
					ParentMenuManager.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialIntro, MenuManager.TransitionType.Swap);
				} else {
					SceneManager.Instance.UnlockState.ExitTransition();
				}
				break;

			case State.VerificationScreenLearnMore:
				ParentMenuManager.PopScreen();
				break;

			case State.FromSetupRoom:
			// Any unlisted state is treated the same as FromSetupRoom.
			default:
				ReleaseSelection();
				SceneManager.Instance.UnlockState.ExitTransition();
				break;
		}
	}
}
