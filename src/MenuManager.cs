using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Platform;
using Assets.Scripts.Utility;
using UnityEngine;

public class MenuManager : MonoBehaviour {

	public static MenuManager Instance { get; protected set; }

	public enum ScreenType {
		None,

		VerificationScreen,
		LearnMoreScreen,
		ControlsTutorialIntro,
		ControlsTutorialScreen,
		ControlsTutorialComplete,
		DossierMenuScreen,

		LanguageScreen,
		LanguageConfirmScreen,

		ModWarningScreen,
		ModManagerLoadingScreen,
		ModManagerMainMenu,
		ModManagerErrorScreen,
		ModDetail,

		SteamWorkshopCategorySelect,
		SteamWorkshopBrowser,
		SteamWorkshopChildItemsPopup,

		ManageInstalledMods,

		ModLoadingScreen,
		ModManagerManualInstructionScreen,
	}

	public enum TransitionType { PushToDepth, 
		
		/// <summary>
		/// Pushes a new screen and makes it active while pausing and hiding the previous one
		/// </summary>
		PushAndReplace,
		Swap }

	/// <summary>
	/// Each array is indexed by stack depth, where 0 is the topmost screen.
	/// </summary>
	[Tooltip("Index 0 should always be 1, others increasingly smaller down to 0")]
	public float[] StackTransparencySteps;
	[Tooltip("Index 0 should always be Vector3.zero.")]
	public Vector3[] StackLocalPositionSteps;
	[Tooltip("Index 0 should always be 0. To get a higher depth behind lower depths, use negative offsets.")]
	public int[] StackRenderQueueOffsets;

	/// <summary>
	/// Holds loaded but inactive screens. TransitionToScreen clears the entry on use, so each
	/// screen instance is used only once.
	/// </summary>
	protected Dictionary<ScreenType, MenuScreen> preloadedScreens;

	public VerificationScreen VerificationScreenPrefab;
	public LearnMoreScreenVR LearnMoreScreenVRPrefab;
	public LearnMoreScreenNonVR LearnMoreScreenNonVRPrefab;
	public ControlsTutorialIntro ControlsTutorialIntroPrefab;
	public ControlsTutorialScreen ControlsTutorialScreenPrefab;
	public MotionControlsTutorialScreen MotionControlsTutorialScreenPrefab;
	public ControlsTutorialComplete ControlsTutorialCompletePrefab;
	public DossierTitleMenuScreen DossierTitleMenuScreenPrefab;
	public LanguageScreen LanguageScreenPrefab;
	public LanguageConfirmScreen LanguageConfirmScreenPrefab;
	public ModWarningScreen ModWarningScreenPrefab;
	public ModManagerMainMenuScreen ModManagerMainMenuScreenPrefab;
	public ModDetailScreen ModDetailScreenPrefab;
	public SteamWorkshopCategorySelectScreen SteamWorkshopCategorySelectScreenPrefab;
	public SteamWorkshopBrowserScreen SteamWorkshopBrowserScreenPrefab;
	public SteamWorkshopChildItemsPopup SteamWorkshopChildItemsPopupPrefab;
	public ManageModsScreen ManageInstalledModsScreenPrefab;
	public ModLoadingScreen ModLoadingScreenPrefab;
	public ModManagerLoadingScreen ModManagerLoadingScreenPrefab;
	public ModManagerErrorScreen ModManagerErrorScreenPrefab;
	public ModManagerManualInstructionScreen ModManagerManualInstructionScreenPrefab;

	protected Stack<MenuScreen> screenStack;

	public MenuScreen CurrentScreen {
		get {
			return screenStack.Count > 0 ? screenStack.Peek() : null;
		}
	}

	protected int stackChangeOnCompleteTargetCount;
	protected int stackChangeOnCompleteCurrentCount;
	public float StackMoveDuration = 0.5f;

	protected virtual void Awake() {
		Instance = this;

		screenStack = new Stack<MenuScreen>();
		preloadedScreens = new Dictionary<ScreenType, MenuScreen>();
	}

	protected virtual void OnDestroy() {
		Instance = null;
	}

	/// <summary>
	/// Returns the cached instance if there is one, otherwise creates, loads and deactivates it.
	/// None yields null.
	/// </summary>
	public virtual MenuScreen LoadScreen(ScreenType screen) {
		var preloadedScreen = preloadedScreens.ContainsKey(screen) ? preloadedScreens[screen] : null;
		if(preloadedScreen == null && screen != ScreenType.None) {
			switch(screen) {
				case ScreenType.VerificationScreen:
					preloadedScreen = Instantiate(Instance.VerificationScreenPrefab);
					break;
				case ScreenType.LearnMoreScreen:
					if(AbstractPlatformUtil.Instance.IsVRMode()) {
						preloadedScreen = Instantiate<LearnMoreScreen>(Instance.LearnMoreScreenVRPrefab);
					} else {
						preloadedScreen = Instantiate<LearnMoreScreen>(Instance.LearnMoreScreenNonVRPrefab);
					}
					break;
				case ScreenType.ControlsTutorialIntro:
					preloadedScreen = Instantiate(Instance.ControlsTutorialIntroPrefab);
					break;
				case ScreenType.ControlsTutorialScreen:
					if(KTInputManager.Instance.IsMotionControlMode()) {
						preloadedScreen = Instantiate<MotionControlsTutorialScreen>(Instance.MotionControlsTutorialScreenPrefab);
					} else {
						preloadedScreen = Instantiate<ControlsTutorialScreen>(Instance.ControlsTutorialScreenPrefab);
					}
					break;
				case ScreenType.ControlsTutorialComplete:
					preloadedScreen = Instantiate(Instance.ControlsTutorialCompletePrefab);
					break;
				case ScreenType.DossierMenuScreen:
					preloadedScreen = Instantiate(Instance.DossierTitleMenuScreenPrefab);
					break;
				case ScreenType.LanguageScreen:
					preloadedScreen = Instantiate(Instance.LanguageScreenPrefab);
					break;
				case ScreenType.LanguageConfirmScreen:
					preloadedScreen = Instantiate(Instance.LanguageConfirmScreenPrefab);
					break;
				case ScreenType.ModWarningScreen:
					preloadedScreen = Instantiate(Instance.ModWarningScreenPrefab);
					break;
				case ScreenType.ModManagerMainMenu:
					preloadedScreen = Instantiate(Instance.ModManagerMainMenuScreenPrefab);
					break;
				case ScreenType.ModDetail:
					preloadedScreen = Instantiate(Instance.ModDetailScreenPrefab);
					break;
				case ScreenType.SteamWorkshopBrowser:
					preloadedScreen = Instantiate(Instance.SteamWorkshopBrowserScreenPrefab);
					break;
				case ScreenType.ManageInstalledMods:
					preloadedScreen = Instantiate(Instance.ManageInstalledModsScreenPrefab);
					break;
				case ScreenType.ModLoadingScreen:
					preloadedScreen = Instantiate(Instance.ModLoadingScreenPrefab);
					break;
				case ScreenType.ModManagerLoadingScreen:
					preloadedScreen = Instantiate(Instance.ModManagerLoadingScreenPrefab);
					break;
				case ScreenType.SteamWorkshopChildItemsPopup:
					preloadedScreen = Instantiate(Instance.SteamWorkshopChildItemsPopupPrefab);
					break;
				case ScreenType.SteamWorkshopCategorySelect:
					preloadedScreen = Instantiate(Instance.SteamWorkshopCategorySelectScreenPrefab);
					break;
				case ScreenType.ModManagerErrorScreen:
					preloadedScreen = Instantiate(Instance.ModManagerErrorScreenPrefab);
					break;
				case ScreenType.ModManagerManualInstructionScreen:
					preloadedScreen = Instantiate(Instance.ModManagerManualInstructionScreenPrefab);
					break;
			}
			// Any type not covered by a case leaves this null, and this call would then throw.
			preloadedScreen.Load();
			preloadedScreen.gameObject.SetActive(false);

			preloadedScreens[screen] = preloadedScreen;
		}

		return preloadedScreen;
	}

	public void UnloadScreens() {
		foreach(var screen in preloadedScreens.Values) {
			if(screen != null) {
				Destroy(screen.gameObject);
			}
		}

		preloadedScreens.Clear();
	}

	public virtual void TransitionToScreen(ScreenType screen, TransitionType transitionType, System.Action onComplete = null) {
		var loadedScreen = LoadScreen(screen);
		// The instance now belongs to the stack; the next load of this type creates a new one.
		preloadedScreens[screen] = null;
		TransitionToScreen(loadedScreen, transitionType, onComplete);
	}

	protected virtual void TransitionToScreen(MenuScreen screen, TransitionType transitionType, System.Action onComplete = null) {
		//Make sure the screen is off. It will be enabled at start of transition animation if needed
		if(screen != null) { 
			// Keeps the screen hidden until the entry step activates it.
			screen.gameObject.SetActive(false);
		}

		//Release any selected elements on the top of the stack
		if(screenStack.Count > 0) {
			screenStack.Peek().ReleaseSelection();
		}

		//Call this when the entire transition has completed
		System.Action changeCompleteDel = () => {
			//Setup the new screen's selection
			if(screenStack.Count > 0) {
				screenStack.Peek().SetupSelection();
			}

			//Hook up the external code to call when this transition completes
			if(onComplete != null) {
				onComplete();
			}
		};

		System.Action enterDel = () => {
			if(screen != null) {
				// Pushing waits one update so the outgoing screen's leave can start first.
				StartCoroutine(Util.PerformDelegateAfterNextUpdate(()=> {
					//Enable the new screen
					screenStack.Push(screen);

					screen.transform.parent = transform;
					screen.transform.localPosition = Vector3.zero;
					screen.transform.localScale = Vector3.one;
					screen.gameObject.SetActive(true);

					screen.EnterScreen(changeCompleteDel);

					//Setup all the render queue offets
					if(screen.ApplyRenderQueueOffsetToChildRenderers) {
						// Runs after EnterScreen so children created on entry also get an offset.
						PrepareRenderQueueOffsets(screen.transform);
					}
				}));
			} else {
				changeCompleteDel();
			}
		};

		//Only call enterDel this when the last one has completed
		System.Action stackChangeComplete = () => {
			stackChangeOnCompleteCurrentCount++;
			if(stackChangeOnCompleteCurrentCount == stackChangeOnCompleteTargetCount) {
				enterDel();
			}
		};

		if(screenStack.Count > 0) {
			switch(transitionType) {
				case TransitionType.PushToDepth:
					stackChangeOnCompleteCurrentCount = 0;
					// Set before any MoveToDepth so that callbacks arriving early still compare
					// against the right target.
					stackChangeOnCompleteTargetCount = screenStack.Count;

					screenStack.Peek().Pause();

					int stackIndex = 0;
					foreach(var s in screenStack) {
						// The old top moves to depth 1, leaving depth 0 for the new screen.
						stackIndex++;
						s.MoveToDepth(stackIndex, stackChangeComplete);
					}

					break;
				case TransitionType.PushAndReplace:
					screenStack.Peek().Pause();
					screenStack.Peek().gameObject.SetActive(false);

					enterDel();

				break;
				case TransitionType.Swap:

					//Perform the "exit" animation on the hidden screen before transitioning it
					var hiddenScreen = screenStack.Pop();
					// The new screen enters as the old one starts leaving, so the two animations
					// overlap.
					hiddenScreen.LeaveScreen(() => {  //This occurs at the start of the leave, not the end
						enterDel();
					}, true);

					break;
			}
		} else {
			enterDel();
		}
	}

	/// <summary>
	/// Removes the top-most screen from the stack
	/// </summary>
	/// <param name="onComplete"></param>
	/// <returns>The MenuScreen that was removed from the stack</returns>
	public virtual MenuScreen PopScreen(System.Action onComplete = null) {
		MenuScreen top = null;
        // With one or no screens, this falls back to a Swap to null, which empties the stack and
        // still runs onComplete.
        if (screenStack.Count < 2) {
            if (screenStack.Count == 1) {
                top = screenStack.Peek();
            }
            TransitionToScreen(null, TransitionType.Swap, onComplete);
            return top;
        }

		// Every remaining screen moves one level, so each one reports a single callback.
		stackChangeOnCompleteTargetCount = screenStack.Count - 1;
		stackChangeOnCompleteCurrentCount = 0;

		//Pop the screen off the top and remove it
		System.Action changeCompleteDel = () => {
			stackChangeOnCompleteCurrentCount++;
			if(stackChangeOnCompleteCurrentCount == stackChangeOnCompleteTargetCount) {
				if(screenStack.Count > 0) {
					screenStack.Peek().SetupSelection();
				}

				//Hook up the external code to call when this transition completes
				if(onComplete != null) {
					onComplete();
				}
			}
		};

		//Get the screen to remove and release its selections
		top = screenStack.Pop();
		top.ReleaseSelection();

		//Perform the "exit" animation
		top.LeaveScreen(() => { //This occurs at the start of the leave, not the end
			//Transition the new screen to the top
			if(screenStack.Peek().DepthLevel == 0) {
				screenStack.Peek().gameObject.SetActive(true);
				screenStack.Peek().SetupSelection();
				screenStack.Peek().Resume();

				if(onComplete != null) {
					onComplete();
				}
			} else {
				int stackIndex = 0;
				foreach(var screen in screenStack) {
					var screenCopy = screen; //Required from some weird scoping rule, references in closures work differently than you would expect from normal expectations
					// The new top resumes once its move finishes.
					var resume = stackIndex == 0;
					screen.MoveToDepth(stackIndex, () => {
						if(resume) {
							screenCopy.Resume();
						}
						changeCompleteDel();
					});
					stackIndex++;
				}
			}
		}, true);

		return top;
	}

	public virtual void Cleanup() {
		while(screenStack.Count > 0) {
			var stackScreen = screenStack.Pop();
			stackScreen.ReleaseSelection();
			// Passing false to LeaveScreen, with no callback.
			stackScreen.LeaveScreen(null, false);
		}

		UnloadScreens();

		// Runs after the cached screens are destroyed, so their assets can be released.
		Resources.UnloadUnusedAssets();
	}

	protected static void PrepareRenderQueueOffsets(Transform t) {
		//The renderqueue offset exclusion signifies that all children also have been taken care of and shouldn't be considered further
		if(t.GetComponent<ExcludeFromRenderQueueOffset>() == null && t.GetComponent<Highlightable>() == null) {

			//Attach the render queue offset component to the root, if it hasn't already been done (some may require custom properties)
			if(t.GetComponent<Renderer>() != null) {

				var offsetComponent = t.GetComponent<RenderQueueOffeset>();
				if(offsetComponent == null) {
					t.gameObject.AddComponent<RenderQueueOffeset>();
				}
			}
			
			//Search the children
			for(var childIndex = 0; childIndex < t.childCount; childIndex++) {
				PrepareRenderQueueOffsets(t.GetChild(childIndex));
			}
		}
	}
}
