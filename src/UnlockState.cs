using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.Progression;
using UnityEngine;

/// <summary>
/// The stage between the title and the setup room where the game overview, the verification code,
/// the controls tutorial and the language choice are shown. It builds its room in Awake, keeps it
/// hidden until EnterState, and shows its screens through the MenuManager found in that room.
/// </summary>
public class UnlockState : MonoBehaviour
{
	/// <summary>
	/// Which screens EnterState leads to.
	/// </summary>
	public enum DisplayType
	{
		/// <summary>
		/// Every screen still owed, in order: game overview, verification, controls tutorial.
		/// </summary>
		AllApplicableScreens,
		GameOverview,
		Controls,
		LanguageSelect
	}

	/// <summary>
	/// Camera poses of the unlock room; the value is the camera animator's "Holdable" index.
	/// </summary>
	public enum AnimationTargetType
	{
		None = -1,
		Tutorial = 1
	}

	/// <summary>
	/// Laser reach in this stage's room; the controls tutorial clears it while it runs and restores
	/// it afterwards.
	/// </summary>
	public static float MaxLaserDistanceOverride = 3f;

	public GameObject RoomPrefab;
	public float FadeInTime = 1f;
	public float FadeOutTime = 1f;

	protected GameObject roomGO;
	protected MenuManager menuManager;
	protected DisplayType currentDisplayType;
	protected bool isActive;
	protected bool isExiting;

	protected static log4net.ILog logger = log4net.LogManager.GetLogger("State");

	public GameObject Room
	{
		get
		{
			return roomGO;
		}
	}

	public MenuManager MenuManager
	{
		get
		{
			return menuManager;
		}
	}

	public DisplayType CurrentDisplayType
	{
		get
		{
			return currentDisplayType;
		}
	}

	protected void Awake()
	{
		roomGO = Instantiate(RoomPrefab, Vector3.zero, Quaternion.identity);
		roomGO.transform.parent = transform;
		roomGO.transform.localScale = Vector3.one;
		menuManager = roomGO.GetComponentInChildren<MenuManager>(true);

		// Stays hidden until EnterState activates it.
		roomGO.SetActive(false);
	}

	/// <summary>
	/// Shows the room with the player in it; the screens follow in EnterTransitionComplete, once the
	/// fade in has finished.
	/// </summary>
	public void EnterState(DisplayType type)
	{
		logger.InfoFormat("Enter UnlockState ({0})", type);
		currentDisplayType = type;
		isActive = true;
		isExiting = false;

		Room room = roomGO.GetComponent<Room>();
		if (room.PlayerSpawnPosition != null)
		{
			SceneManager.Instance.PlayerController.SetPosition(room.PlayerSpawnPosition.position, true);
		}
		roomGO.SetActive(true);
		room.SetInitialState();

		KTInputManager.Instance.SetMaxLaserDistance(MaxLaserDistanceOverride);
		SetCameraAnimationTarget(AnimationTargetType.None);
	}

	public void EnterTransitionComplete()
	{
		switch (currentDisplayType)
		{
			case DisplayType.AllApplicableScreens:
				if (!ProgressionManager.Instance.HasWatchedGameOverview())
				{
					ShowLearnMore(LearnMoreScreen.State.FirstShowing);
				}
				else if (!ProgressionManager.Instance.HasUnlockedCurrentBombClass() && AbstractPlatformUtil.Instance.RequiresVerificationScreen())
				{
					menuManager.TransitionToScreen(MenuManager.ScreenType.VerificationScreen, MenuManager.TransitionType.Swap);
				}
				else if (!ProgressionManager.Instance.HasCompletedControlsTutorial() && AbstractPlatformUtil.Instance.IsControlsTutorialAvailable())
				{
					menuManager.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialIntro, MenuManager.TransitionType.Swap);
				}
				else
				{
					ExitTransition();
				}
				break;
			case DisplayType.GameOverview:
				ShowLearnMore(LearnMoreScreen.State.FromSetupRoom);
				break;
			case DisplayType.Controls:
				menuManager.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialIntro, MenuManager.TransitionType.Swap);
				break;
			case DisplayType.LanguageSelect:
				menuManager.TransitionToScreen(MenuManager.ScreenType.LanguageScreen, MenuManager.TransitionType.Swap);
				break;
		}
	}

	protected void ShowLearnMore(LearnMoreScreen.State state)
	{
		LearnMoreScreen learnMore = menuManager.LoadScreen(MenuManager.ScreenType.LearnMoreScreen) as LearnMoreScreen;
		learnMore.CurrentState = state;
		menuManager.TransitionToScreen(MenuManager.ScreenType.LearnMoreScreen, MenuManager.TransitionType.Swap);
	}

	/// <summary>
	/// Fades out and goes on to the setup room (or to the mod manager where the scene has no setup
	/// room). Only the first call counts until the stage is entered again.
	/// </summary>
	public void ExitTransition()
	{
		if (isExiting)
		{
			return;
		}
		isExiting = true;
		logger.Info("Exiting UnlockState");

		KTInputManager.Instance.RootSelectable = null;
		if (SceneManager.Instance.SetupState == null && SceneManager.Instance.ModManagerState != null)
		{
			SceneManager.Instance.FadeOut(FadeOutTime, delegate
			{
				ExitState();
				SceneManager.Instance.EnterModManagerState();
			});
		}
		else
		{
			// The main scene starts again and picks the setup room; the state is Transitioning
			// from now on, so nothing takes the fading stage for the unlock stage.
			SceneManager.Instance.ReturnToSetupState();
		}
	}

	/// <summary>
	/// Removes every screen and hides the room. Does nothing when the stage was not entered.
	/// </summary>
	public void ExitState()
	{
		if (!isActive)
		{
			return;
		}
		logger.Info("Exit UnlockState");
		isActive = false;

		if (menuManager != null)
		{
			menuManager.Cleanup();
		}
		KTInputManager.Instance.LetGo();
		KTInputManager.Instance.RootSelectable = null;
		KTInputManager.Instance.ClearMaxLaserDistance();
		roomGO.SetActive(false);
	}

	public void SetCameraAnimationTarget(AnimationTargetType target)
	{
		SetCameraAnimationTarget((int)target);
	}

	/// <summary>
	/// Moves the room's camera to the pose with this index (-1 for the default view of the screens).
	/// </summary>
	public void SetCameraAnimationTarget(int animationIndex)
	{
		Room room = roomGO.GetComponent<Room>();
		if (room != null && room.CameraAnimator != null && room.CameraAnimator.activeInHierarchy)
		{
			Animator animator = room.CameraAnimator.GetComponent<Animator>();
			if (animator != null)
			{
				animator.SetInteger("Holdable", animationIndex);
			}
		}
	}
}
