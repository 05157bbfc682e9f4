using UnityEngine;

/// <summary>
/// A short-lived menu manager that shows the dossier over the paused controls tutorial, so the
/// main manager's stack (which holds the tutorial) is left untouched. Screens still come from the
/// main manager's prefabs, and the main manager stays MenuManager.Instance. When the dossier is put
/// down, OnScreenExitComplete hands control back to the tutorial and this manager removes itself.
/// </summary>
public class MenuManagerControlsTutorialDossier : MenuManager
{
	/// <summary>
	/// The tutorial screen the dossier is opened from.
	/// </summary>
	public ControlsTutorialScreen TutorialScreen;

	/// <summary>
	/// Called once the dossier screen has left.
	/// </summary>
	public System.Action OnScreenExitComplete;

	/// <summary>
	/// Seconds this manager outlives the pop, so the dossier (its child) finishes leaving first.
	/// </summary>
	protected const float DestroyDelay = 2f;

	protected MenuManager mainMenuManager;

	protected override void Awake()
	{
		mainMenuManager = Instance;
		base.Awake();
		// The base made this the instance; the main manager keeps that role.
		Instance = mainMenuManager;
	}

	/// <summary>
	/// The instance belongs to the main manager, so it is not cleared here.
	/// </summary>
	protected override void OnDestroy()
	{
	}

	/// <summary>
	/// Screens open where the main manager shows its screens.
	/// </summary>
	public override void TransitionToScreen(ScreenType screen, TransitionType transitionType, System.Action onComplete = null)
	{
		Transform anchor = mainMenuManager != null ? mainMenuManager.transform : (TutorialScreen != null ? TutorialScreen.transform.parent : null);
		if (anchor != null)
		{
			transform.position = anchor.position;
			transform.rotation = anchor.rotation;
			transform.localScale = anchor.lossyScale;
		}
		base.TransitionToScreen(screen, transitionType, onComplete);
	}

	/// <summary>
	/// The dossier is set to its controls-tutorial placement before it enters.
	/// </summary>
	public override MenuScreen LoadScreen(ScreenType screen)
	{
		MenuScreen loadedScreen = base.LoadScreen(screen);
		DossierTitleMenuScreen dossierScreen = loadedScreen as DossierTitleMenuScreen;
		if (dossierScreen != null)
		{
			dossierScreen.Mode = DossierTitleMenuScreen.DossierMode.ControlsTutorialScreen;
		}
		return loadedScreen;
	}

	/// <summary>
	/// Popping the dossier ends this manager's job: once the pop completes, the tutorial gets
	/// control back and this manager is destroyed after the dossier's leave.
	/// </summary>
	public override MenuScreen PopScreen(System.Action onComplete = null)
	{
		return base.PopScreen(() => {
			if (onComplete != null)
			{
				onComplete();
			}
			if (screenStack.Count == 0)
			{
				UnloadScreens();
				System.Action exitComplete = OnScreenExitComplete;
				OnScreenExitComplete = null;
				if (exitComplete != null)
				{
					exitComplete();
				}
				Destroy(gameObject, DestroyDelay);
			}
		});
	}
}
