using UnityEngine;

/// <summary>
/// Short-lived menu manager that the controls tutorial creates to show the dossier over itself. It
/// borrows the screen prefabs of the main MenuManager, leaves MenuManager.Instance alone, and once
/// its last screen is popped it reports OnScreenExitComplete and destroys itself.
/// </summary>
public class MenuManagerControlsTutorialDossier : MenuManager {

	/// <summary>
	/// The tutorial screen that opened this manager; the dossier is placed where its manager is.
	/// </summary>
	public ControlsTutorialScreen TutorialScreen;

	public System.Action OnScreenExitComplete;

	protected bool exiting;

	protected override void Awake() {
		screenStack = new System.Collections.Generic.Stack<MenuScreen>();
		preloadedScreens = new System.Collections.Generic.Dictionary<ScreenType, MenuScreen>();
	}

	protected override void OnDestroy() {
	}

	public override void TransitionToScreen(ScreenType screen, TransitionType transitionType, System.Action onComplete = null) {
		PlaceAtTutorialScreen();

		MenuScreen loadedScreen = LoadScreen(screen);
		preloadedScreens[screen] = null;

		DossierTitleMenuScreen dossierScreen = loadedScreen as DossierTitleMenuScreen;
		if(dossierScreen != null) {
			dossierScreen.Mode = DossierTitleMenuScreen.DossierMode.ControlsTutorialScreen;
		}

		TransitionToScreen(loadedScreen, transitionType, onComplete);
	}

	public override MenuScreen PopScreen(System.Action onComplete = null) {
		if(screenStack.Count > 1) {
			return base.PopScreen(onComplete);
		}

		if(exiting) {
			return null;
		}
		exiting = true;

		return base.PopScreen(() => {
			if(onComplete != null) {
				onComplete();
			}
			if(OnScreenExitComplete != null) {
				OnScreenExitComplete();
			}
			UnloadScreens();
			Destroy(gameObject);
		});
	}

	protected void PlaceAtTutorialScreen() {
		if(TutorialScreen == null) {
			return;
		}

		MenuManager tutorialManager = TutorialScreen.ParentMenuManager;
		Transform anchor = tutorialManager != null ? tutorialManager.transform : TutorialScreen.transform.parent;
		if(anchor != null) {
			transform.position = anchor.position;
			transform.rotation = anchor.rotation;
			transform.localScale = anchor.lossyScale;
		}

		if(tutorialManager != null) {
			StackTransparencySteps = tutorialManager.StackTransparencySteps;
			StackLocalPositionSteps = tutorialManager.StackLocalPositionSteps;
			StackRenderQueueOffsets = tutorialManager.StackRenderQueueOffsets;
			StackMoveDuration = tutorialManager.StackMoveDuration;
		}
	}
}
