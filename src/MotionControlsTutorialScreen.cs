using AssetBundles;
using Assets.Scripts.Platform;
using Assets.Scripts.Props;
using Assets.Scripts.Utility;
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Motion-controller version of the controls tutorial: grab the bomb, cut the flashing wire, then
/// reset the room to finish.
/// </summary>
public class MotionControlsTutorialScreen : MenuScreen
{
  public enum State
  {
    Waiting = 0,
    GrabBomb = 1, // Acquire the bomb
    CutWire = 2, // Cut the flashing wire
    ResetRoomAndFinish = 3 // Reset the room to finish
  }

  public Color AmbientLight;
  public MotionControlsTutorialText TutorialText;
  public Selectable Bomb;
  public MainMenu DossierMenuPrefab;
  public HoldableSpawnPoint MenuSpawnPoint;
  public ShadowInfo ShadowInfo;
  public MenuAnimateInBase ControlsDiagram;
  [Tooltip("Applied to the Unlock Room when this screen comes into effect")]
  public GameObject MotionControlStaticCollidersPrefab;

  public float FirstPingDelay = 0.25f;

  protected bool hasStarted;
  protected bool paused;
  protected bool startTutorialOnResume;
  protected Selectable pausedRootSelectable;
  protected Selectable pausedParentSelectable;
  protected bool transitioningAway;
  protected MainMenu MainMenu;
  protected State currentState;

/// <summary>
/// Writes are ignored while paused or when the value is unchanged, so the per-state setup below
/// runs once per real transition.
/// </summary>
public State CurrentState
{
  get
  {
    return currentState;
  }

  set
  {
    // If the tutorial is not paused and is not switching to its current state...
    if (!paused && currentState != value)
    {
      // Change to the new state
      currentState = value;

      // If the new state is the Waiting state...
      if (currentState == State.Waiting)
      {
        // Log that the state has changed
        logger.Info("Motion Controls Tutorial changed to state Waiting");
      }
      // Or if the new state is the GrabBomb state...
      else if (currentState == State.GrabBomb)
      {
        // Log that the state has changed
        logger.Info("Motion Controls Tutorial changed to state GrabBomb");
      }
      // Or if the the new state is the CutWire state...
      else if (currentState == State.CutWire)
      {
        // Log that the state has changed
        logger.Info("Motion Controls Tutorial changed to state CutWire");

        // Manually begin the visual ping animations as it doesn't get updated in the LateUpdate yet
        VisualPing();

        // Add a wire snip listener
        TutorialWireSetComponent tutorialWireComponent = Bomb.GetComponentInChildren<TutorialWireSetComponent>();
        // A new handler is added each time the state enters CutWire; earlier handlers stay
        // attached.
        tutorialWireComponent.OnWireSnipped += delegate (int wireIndex)
        {
          // If the flashing wire has been cut...
          if (wireIndex == 2)
          {
            // Play the correct sound and move to the reset room and finish state
            PlayCorrectSound();
            CurrentState = State.ResetRoomAndFinish;
          }
        };
      }
      // Otherwise the new state is the ResetRoomAndFinish state...
      else
      {
        // Log that the state has changed
        logger.Info("Motion Controls Tutorial changed to state ResetRoomAndFinish");

        // Manually begin the visual ping animations as it doesn't get updated in the LateUpdate yet
        VisualPing();

        // Add a listener so that the room will call ResetRoom as soon as it is reset
        SceneManager.Instance.CurrentRoom.OnRoomReset += ResetRoom;
      }
    }
  }
}

  [ContextMenu("Load")]
  public override void Load()
  {
    // Guarded by loaded so batching and the dossier menu are created only once.
    if (!loaded)
    {
      // Get this screen's game object
      GameObject bomb = this.gameObject;

      // Prepare all bomb components for batch
      BombComponent[] bombComponents = bomb.GetComponentsInChildren<BombComponent>(true);
      foreach (BombComponent bombComponent in bombComponents)
      {
        // Components must be prepared before the static combine and told afterwards, so the
        // combine sits between the two loops.
        bombComponent.PrepareForBatch();
      }

      // Combine the bomb
      StaticCombiner.CombineStatic(Bomb.gameObject);

      // Notify all bomb components that batching is complete
      foreach (BombComponent bombComponent in bombComponents)
      {
        bombComponent.BatchComplete();
      }

      // Create the main menu
      MainMenu = Instantiate(DossierMenuPrefab, MenuSpawnPoint.transform.position, MenuSpawnPoint.transform.rotation);
      MainMenu.transform.parent = transform;
      MainMenu.transform.localScale = Vector3.one;
      MainMenu.FloatingHoldable.Initialize();
      MainMenu.PageToShowOnPickup = global::Assets.Scripts.DossierMenu.MenuPageEnum.SetupMenu;
      MainMenu.Selectable.Parent = GetComponent<Selectable>();
      // Slot 1 of the parent's children is overwritten with the dossier, so the parent selectable
      // must already have at least two children.
      MainMenu.Selectable.Parent.Children[1] = MainMenu.Selectable;

      // Add scale animations to the main dossier menu
      MenuAnimateInLocalScaleDefaultEase dossierInAnim = ((Component)MainMenu).gameObject.AddComponent<MenuAnimateInLocalScaleDefaultEase>();
      dossierInAnim.WaitForComplete = true;
      dossierInAnim.TweenType = LeanTweenType.easeOutBack;
      dossierInAnim.InDelay = 1f;
      dossierInAnim.InDuration = 0.4f;

      MenuAnimateOutLocalScaleDefaultEase dossierOutAnim = ((Component)MainMenu).gameObject.AddComponent<MenuAnimateOutLocalScaleDefaultEase>();
      dossierOutAnim.TweenType = LeanTweenType.easeInBack;
      dossierOutAnim.OutDelay = 0.5f;
      dossierOutAnim.OutDuration = 0.4f;
      
      // Hidden until StartTutorial shows and animates it in.
      ControlsDiagram.gameObject.SetActive(false);

      // Record that the screen has been loaded
      loaded = true;
    }
  }

  protected void OnEnable()
  {
    // Start in the waiting state
    CurrentState = State.Waiting;

    // Configure the scene for the tutorial
    RenderSettings.ambientLight = AmbientLight;
    SceneManager.Instance.CurrentRoom.ShadowInfo = ShadowInfo;
  }

  protected void OnDisable()
  {

  }

  public override void EnterScreenComplete()
  {
    base.EnterScreenComplete();

    // Apply the motion control colliders to the room and set it to its initial state
    SceneManager.Instance.CurrentRoom.MotionControlStaticCollidersPrefab = MotionControlStaticCollidersPrefab;
    SceneManager.Instance.CurrentRoom.SetInitialState();

    // Give the unlock room this screen's main menu
    ((UnlockRoom)SceneManager.Instance.CurrentRoom).SetMainMenu(MainMenu);

    // Set the controls tutorial status to visible
    var TutorialController = AbstractPlatformUtil.Instance.PlayerController.TutorialController;
    if (TutorialController != null)
    {
      TutorialController.SetVisible(true);
    }

    // The tutorial starts 0.75 s after entering; if paused at that moment it is deferred until
    // Resume.
    StartCoroutine(Util.PerformDelegateAfterDelayRoutine(0.75f, delegate
    {
      if (!paused)
      {
        StartTutorial();
      }
      else
      {
        startTutorialOnResume = true;
      }
    }));
  }

  public override void SetupSelection()
  {
    base.SetupSelection();

    KTInputManager.Instance.SetControlsMode(AbstractControls.ControlsMode.Normal);

    // If the tutorial has started...
    if (hasStarted)
    {
      // Try to set the root selectable to point to this screen's children
      Selectable root = GetComponent<Selectable>();

      // If this screen has already been paused since it has started, set the root selectable and current selected selectable to the screen's previous value
      if (pausedRootSelectable == null || pausedParentSelectable == null)
      {
        KTInputManager.Instance.RootSelectable = root;
        KTInputManager.Instance.Select(root.Children[root.DefaultSelectableIndex]);
      }
      else
      {
        KTInputManager.Instance.RootSelectable = pausedRootSelectable;
        KTInputManager.Instance.Select(pausedParentSelectable.GetCurrentChild());
      }
    }
  }

  public override void ReleaseSelection()
  {
    // If this screen has started, record the current selectable as the paused root selectable,
    // and record the current selected selectable
    if (hasStarted)
    {
      pausedRootSelectable = KTInputManager.Instance.RootSelectable;
      pausedParentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentParent();
    }

    base.ReleaseSelection();

    // Set the root selectable to null
    KTInputManager.Instance.RootSelectable = null;
  }

  public override void Pause()
  {
    base.Pause();

    // Pause this screen
    paused = true;

    // Pause the tutorial text
    TutorialText.Pause();
  }

  public override void Resume()
  {
    base.Resume();

    // Unpause this screen
    paused = false;

    // Unpause the tutorial text
    TutorialText.Resume();

    // If the screen's tutorial has to be started, start it
    if (startTutorialOnResume)
    {
      startTutorialOnResume = false;
      StartTutorial();
    }
  }

  private void StartTutorial()
  {
    // Move to the next tutorial state
    CurrentState = State.GrabBomb;

    // Show the controls diagram
    ControlsDiagram.gameObject.SetActive(true);
    ControlsDiagram.AnimateIn(null);

    // If the screen's selection is active...
    if (selectionActive)
    {
      // Try to set the root selectable to point to this screen's children and select the default selectable
      Selectable root = GetComponent<Selectable>();
      KTInputManager.Instance.RootSelectable = root;
      KTInputManager.Instance.SelectRootDefault();
    }

    // Record that this screen has started
    hasStarted = true;
  }

  protected override void Update()
  {
    base.Update();

    // If the screen's selection is active...
    if (selectionActive)
    {
      // If the player is in the grab bomb state...
      if (currentState == State.GrabBomb)
      {
        // If the player has grabbed the bomb...
        foreach (KTTrackedController trackedController in KTInputManager.Instance.MotionControls.Controllers)
        {
          if (trackedController.CurrentlyGrabbedObject() == Bomb.gameObject)
          {
            // Play the correct sound and move to the next state
            PlayCorrectSound();
            CurrentState = State.CutWire;

            break;
          }
        }
      }
    }
  }

  protected void PlayCorrectSound()
  {
    MasterAudio.PlaySound("CorrectDigitalChime");
  }

  // Ping the tutorial text
  protected void VisualPing()
  {
    // Skipped while the text object is inactive, and Ping itself ignores calls while one is
    // playing.
    if (TutorialText.gameObject.activeSelf)
    {
      TutorialText.VisualPing.Ping(FirstPingDelay);
    }
  }

  // Player has successfully completed the reset room state, so we finish the tutorial
  public void ResetRoom()
  {
    // If the screen isn't paused and is in its ResetRoomAndFinish state...
    if (selectionActive && currentState == State.ResetRoomAndFinish && !paused && !transitioningAway)
    {
      // Remove the reset room listener
      SceneManager.Instance.CurrentRoom.OnRoomReset -= ResetRoom;
      SceneManager.Instance.CurrentRoom.MotionControlStaticCollidersPrefab = null;
      ((UnlockRoom)SceneManager.Instance.CurrentRoom).SetMainMenu(null);

      // Play the correct sound
      PlayCorrectSound();

      transitioningAway = true;

      // Release this screen's selectables as soon as possible
      ReleaseSelection();

      StartCoroutine(Util.PerformDelegateAfterDelayRoutine(1.0f, () => {
        // Go to the Controls Tutorial Complete screen
        ParentMenuManager.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialComplete,
            MenuManager.TransitionType.Swap);
      }));
    }
  }
}
