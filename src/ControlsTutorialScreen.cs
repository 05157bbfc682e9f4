/*
 * Runs the step-by-step controls tutorial as a state machine built into the CurrentState setter.
 * Entering a step subscribes handlers to bomb, wire, button and selection events, and those
 * handlers move the step forward by comparing states in the enum's declaration order. Update
 * watches the held object each frame: it fires the let-go action, rebases the rotation and inspect
 * baselines, and detects the inspect turn. OnRotation, subscribed in OnEnable, detects the rotate
 * gesture. The menu hotkey pauses everything, saves the held object and the selection, and opens
 * the dossier through a new menu manager whose exit callback restores them.
 */
using UnityEngine;
using System;

public class ControlsTutorialScreen : MenuScreen {

//==============================================================================================================
//==============================================================================================================

  public float RotateAngleThreshold = 45f;

  /// <summary>
  /// Applied to the scene's ambient light each time the screen is enabled.
  /// </summary>
  public Color AmbientLight;

  public ControlsTutorialText TutorialText;
  public ControlsTutorialText TutorialTextNonVR;
  public ControlsDiagram DiagramFront;
  public ControlsDiagram DiagramRotated;

  public Selectable Bomb1;
  public Selectable Bomb2;
  public Selectable Bomb2WireModule;
  public Transform Bomb1PlacementAnchor;
  public HoldableTarget Bomb1HoldableTarget;

  /// <summary>
  /// Delay passed to the tutorial text's ping on each step that calls VisualPing.
  /// </summary>
  public float FirstPingDelay = 0.25f;

  public TexturePacker PackedObjects;

  public ShadowInfo ShadowInfo;

//==============================================================================================================
//==============================================================================================================

  public enum State {
    /// <summary>
    /// Order matters: handlers use &lt; against later values to act only while that step is still
    /// ahead, so inserting a value changes which steps count as earlier.
    /// </summary>
    Waiting,
    SelectBomb,
    CutWire,
    PlacingNewBomb,
    SelectNewBombA,
    SelectNewBombB,
    PressButton,
    PressButtonDeselectWires,
    Rotate,
    Inspect,
    DeselectAndFinish,
    Disabled,
  }

//==============================================================================================================
//==============================================================================================================

  public State CurrentState {
    get {
      return currentState;
    }

    set {
      // Assignments are ignored while paused or when the value is unchanged, so a step's setup
      // never re-runs for the same value; oldState lets later cases tell which step they came
      // from.
      if (!paused && currentState != value) {
        State oldState = currentState;
        currentState = value;

        switch (currentState) {
          case State.Waiting: {
            break;
          }

          case State.SelectBomb: {
            // Handlers added in these cases stay subscribed after their step has passed, so each
            // one checks the current state before advancing.
            Bomb1.OnInteract += delegate {
              if (CurrentState < State.CutWire) {
                PlayCorrectSound();
                CurrentState = State.CutWire;
              }
              return true;
            };
            break;
          }

          case State.CutWire: {
            VisualPing();
            // From here the rotated diagram takes over the hints and the front one fades out.
            DiagramRotated.Disabled = false;
            DiagramFront.Disabled = true;

            TutorialWireSetComponent wireSetComponent = Bomb1.GetComponentInChildren<TutorialWireSetComponent>();
            wireSetComponent.OnWireSnipped += delegate(int wireIndex) {
              // Only snipping the wire at index 2 advances; other snips are ignored here.
              if (wireIndex == 2) {
                PlayCorrectSound();
                CurrentState = State.PlacingNewBomb;
              }
            };
            break;
          }

          case State.PlacingNewBomb: {
            FloatingHoldable bomb1FloatingHoldable = Bomb1.GetComponent<FloatingHoldable>();
            // Moving the holdable's original pose to the anchor gives the first bomb a new resting
            // place once the second bomb appears.
            bomb1FloatingHoldable.OrigPosition = Bomb1PlacementAnchor.position;
            bomb1FloatingHoldable.OrigRotation = Bomb1PlacementAnchor.rotation;

            Bomb2.gameObject.SetActive(true);
            // The second bomb's selectable area stays off until its animate-in completes, so it
            // cannot be selected mid-animation.
            if (Bomb2.SelectableArea != null) {
              Bomb2.SelectableArea.DeactivateSelectableArea();
            }

            // These locals are shared by the closures below. Each completion callback increments
            // the count and the last one runs animationComplete: with 2 components the target is
            // 2, and the second callback reaches 2 and fires it.
            int onCompleteCurrentCount = 0;
            int onCompleteTargetCount = 0;

            Action animationComplete = delegate() {
              Selectable thisSelectable = GetComponent<Selectable>();
              // The screen's selectable is rebuilt with both bombs as children, so the player can
              // move between them.
              thisSelectable.Children = new Selectable[] { Bomb1, Bomb2 };
              thisSelectable.Init();

              if (Bomb2.SelectableArea != null) {
                Bomb2.SelectableArea.ActivateSelectableArea();
              }

              // If the current selection parent is the screen's selectable, the tutorial goes
              // straight to SelectNewBombB; otherwise SelectNewBombA waits for the held object to
              // be let go.
              if (KTInputManager.Instance.SelectableManager.GetCurrentParent() == thisSelectable) {
                CurrentState = State.SelectNewBombB;
              } else {
                CurrentState = State.SelectNewBombA;
              }
            };

            MenuAnimateInBase[] components = Bomb2.GetComponents<MenuAnimateInBase>();
            onCompleteTargetCount = components.Length;
            // With no animation components the completion runs at once, setting CurrentState again
            // from inside this case; currentState already holds PlacingNewBomb, so the nested
            // change proceeds normally.
            if (onCompleteTargetCount == 0) {
              animationComplete.Invoke();
            } else {
              foreach (MenuAnimateInBase component in components) {
                component.AnimateIn(delegate() {
                  onCompleteCurrentCount++;
                  if (onCompleteCurrentCount == onCompleteTargetCount) {
                    animationComplete.Invoke();
                  }
                });
              }
            }
            break;
          }

          case State.SelectNewBombA: {
            VisualPing();

            // Update invokes this when the held object becomes none; it restores the first bomb's
            // holdable target and moves on to B.
            OnLetGoOfAllObjects += delegate {
              Bomb1.GetComponent<FloatingHoldable>().HoldableTarget = Bomb1HoldableTarget;

              if (CurrentState < State.SelectNewBombB) {
                CurrentState = State.SelectNewBombB;
              }
            };

            Bomb2.OnInteract += delegate {
              Bomb1.GetComponent<FloatingHoldable>().HoldableTarget = Bomb1HoldableTarget;

              if (CurrentState < State.PressButton) {
                PlayCorrectSound();
                CurrentState = State.PressButton;
              }
              return true;
            };
            break;
          }

          case State.SelectNewBombB: {
            VisualPing();

            // Coming from A, the second bomb already has an interact handler that does the same,
            // so another one is not added.
            if (oldState != State.SelectNewBombA) {
              Bomb2.OnInteract += delegate {
                if (CurrentState < State.PressButton) {
                  PlayCorrectSound();
                  CurrentState = State.PressButton;
                }
                return true;
              };
            }
            break;
          }

          case State.PressButton: {
            VisualPing();

            // PressButtonDeselectWires can fall back to PressButton; this guard keeps that return
            // from subscribing the button, wire and deselect handlers a second time.
            if (oldState < State.PressButton) {
              TutorialButtonComponent buttonComponent = Bomb2.GetComponentInChildren<TutorialButtonComponent>();
              buttonComponent.OnReleaseAction += delegate() {
                // In the event that the player presses the button, holds down the wire module, and /then/ releases the button,
                // we don't want to advance.  Hence the check here.
                if (CurrentState < State.Rotate) {
                  PlayCorrectSound();
                  CurrentState = State.Rotate;
                }
              };

              Bomb2WireModule.OnInteract += delegate() {
                if (CurrentState < State.PressButtonDeselectWires) {
                  CurrentState = State.PressButtonDeselectWires;
                }
                return true;
              };

              // When selection leaves a wire for something that is not one of the wire module's
              // children, PressButtonDeselectWires falls back to PressButton.
              Selectable.OnDeselectHandler wireModuleDeselectHandler = delegate(Selectable newSelectable) {
                bool isWireChild = false;
                foreach (Selectable child in Bomb2WireModule.Children) {
                  if (newSelectable == child) {
                      isWireChild = true;
                  }
                }

                if (!isWireChild && CurrentState == State.PressButtonDeselectWires) {
                  CurrentState = State.PressButton;
                }
              };

              // Null entries in the children array are skipped when subscribing.
              foreach (Selectable child in Bomb2WireModule.Children) {
                if (child != null) {
                  child.OnDeselect += wireModuleDeselectHandler;
                }
              }
            }
            break;
          }

          case State.PressButtonDeselectWires: {
            break;
          }

          case State.Rotate: {
            VisualPing();

            // Baseline holdable and tilt: OnRotation measures the gesture against these, and
            // Update rebases them if a different holdable is picked up.
            lastRotationFloatingHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
            initialTilt = KTInputManager.Instance.SelectableManager.GetHeldObjectTiltEulerAngles();
            monitoringRotation = true;
            hasRotatedHorizontal = false;
            break;
          }

          case State.Inspect: {
            VisualPing();

            // Update compares the inspect transform's rotation against this starting value.
            lastInspectFloatingHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
            initialInspect = KTInputManager.Instance.SelectableManager.ControlsInspectTransform.rotation;
            monitoringInspect = true;
            break;
          }

          case State.DeselectAndFinish:
          // default also covers Disabled, so setting that value runs the same finish setup.
          default: {
            VisualPing();

            OnLetGoOfAllObjects += delegate {
              // transitioningAway makes the finish sequence start only once, however many times
              // the player lets go; letting go while paused is ignored.
              if (!paused && !transitioningAway) {
                transitioningAway = true;
                ReleaseSelection();

                // Half a second after input is released, the tutorial controller is hidden, the
                // callouts are detached from this screen, the camera target is cleared and the
                // menu swaps to the completion screen.
                StartCoroutine(Assets.Scripts.Utility.Util.PerformDelegateAfterDelayRoutine(0.5f, delegate {
                  Assets.Scripts.Menu.ControlsTutorial.TutorialController controlsTutorial = Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController.TutorialController;
                  if (controlsTutorial != null) {
                    controlsTutorial.SetVisible(false);
                  }

                  if (ControllerCallouts != null) {
                    ControllerCallouts.Screen = null;
                  }

                  SceneManager.Instance.UnlockState.SetCameraAnimationTarget(UnlockState.AnimationTargetType.None);

                  ParentMenuManager.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialComplete, MenuManager.TransitionType.Swap);
                }));
              }
            };
            break;
          }
        }
      }
    }
  }

//==============================================================================================================
//==============================================================================================================

  protected State currentState;

  /// <summary>
  /// Found on the tutorial controller in EnterScreenComplete; it stays null when there is none, and
  /// each use checks for that.
  /// </summary>
  protected ControllerCallouts ControllerCallouts;

  protected bool hasStarted = false;

  protected bool monitoringRotation = false;
  protected bool hasRotatedHorizontal = false;
  protected FloatingHoldable lastRotationFloatingHoldable;
  protected FloatingHoldable currentFloatingHoldable;
  protected Vector3 initialTilt;

  protected bool monitoringInspect = false;
  protected FloatingHoldable lastInspectFloatingHoldable;
  protected Quaternion initialInspect;

  /// <summary>
  /// Set once the finish sequence begins, so a second let-go does not start it again.
  /// </summary>
  protected bool transitioningAway = false;

  protected bool paused;
  /// <summary>
  /// Set when the start delay ends while paused, so Resume starts the tutorial instead.
  /// </summary>
  protected bool startTutorialOnResume;
  /// <summary>
  /// Saved by ReleaseSelection once the tutorial has started, so SetupSelection can put selection
  /// back where it was.
  /// </summary>
  protected Selectable pausedRootSelectable;
  protected Selectable pausedParentSelectable;

  protected DossierTitleMenuScreen dossierScreen;
  /// <summary>
  /// Held object and its rotation, kept while the dossier is open and restored when it closes.
  /// </summary>
  protected FloatingHoldable oldHoldable;
  protected Quaternion oldRotation;

  /// <summary>
  /// Invoked by Update on the frame the held object becomes none; steps add handlers to it, and
  /// they accumulate.
  /// </summary>
  private Action OnLetGoOfAllObjects;

//==============================================================================================================
//==============================================================================================================

  [ContextMenu("Load")]
  public override void Load () {
    // The batching below runs only once, on the first Load.
    if (!loaded) {
      GameObject instance = gameObject;

      // Need to turn on second module so that we can incorporate it into the first module
      Bomb2.gameObject.SetActive(true);
      // Each bomb component is prepared before the static combine and completed after it, so the
      // two loops must bracket CombineStatic.
      BombComponent[] bombComponents = instance.GetComponentsInChildren<BombComponent>(true);
      foreach (BombComponent bombComponent in bombComponents) {
        bombComponent.PrepareForBatch();
      }

      StaticCombiner.CombineStatic(Bomb1.gameObject);
      StaticCombiner.CombineStatic(Bomb2.gameObject);
      // The second bomb stays hidden until the PlacingNewBomb step activates it.
      Bomb2.gameObject.SetActive(false);

      foreach (BombComponent bombComponent in bombComponents) {
        bombComponent.BatchComplete();
      }

      loaded = true;
    }
  }

//==============================================================================================================
//==============================================================================================================

  protected void OnEnable () {
    // Resets the step on every enable. The setter skips an unchanged value, so this does nothing
    // if the step is already Waiting, and it is ignored while paused.
    CurrentState = State.Waiting;

    RenderSettings.ambientLight = AmbientLight;
    SceneManager.Instance.CurrentRoom.ShadowInfo = ShadowInfo;
    KTInputManager.Instance.ClearMaxLaserDistance();

    // Removed again in OnDisable, so OnRotation only receives tilt changes while the screen is
    // enabled.
    KTInputManager.Instance.SelectableManager.OnHeldObjectTiltChangedExternally += OnRotation;
  }

  protected void OnDisable () {
    KTInputManager.Instance.SetMaxLaserDistance(UnlockState.MaxLaserDistanceOverride);
    KTInputManager.Instance.SelectableManager.OnHeldObjectTiltChangedExternally -= OnRotation;
  }

  public override void EnterScreenComplete () {
    base.EnterScreenComplete();

    SceneManager.Instance.UnlockState.SetCameraAnimationTarget(UnlockState.AnimationTargetType.Tutorial);

    Assets.Scripts.Menu.ControlsTutorial.TutorialController controlsTutorial = Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController.TutorialController;
    if (controlsTutorial != null) {
      controlsTutorial.SetVisible(true);

      ControllerCallouts = controlsTutorial.GetComponent<ControllerCallouts>();
      if (ControllerCallouts != null) {
        ControllerCallouts.Screen = this;
      }
    }

    // Starts the tutorial 0.75 s after the screen finishes entering; if the screen is paused at
    // that moment, the start is deferred to Resume.
    StartCoroutine(Assets.Scripts.Utility.Util.PerformDelegateAfterDelayRoutine(0.75f, delegate {
      if (!paused) {
        StartTutorial();
      } else {
        startTutorialOnResume = true;
      }
    }));
  }

  public override void SetupSelection () {
    base.SetupSelection();

    // Before StartTutorial has run, only the base setup happens.
    if (hasStarted) {
      Selectable thisSelectable = GetComponent<Selectable>();

      // With nothing saved, the default child of the screen's selectable is chosen; after a
      // release, the saved root and the saved parent's current child are restored.
      if (pausedRootSelectable == null || pausedParentSelectable == null) {
        KTInputManager.Instance.RootSelectable = thisSelectable;
        KTInputManager.Instance.Select(thisSelectable.Children[thisSelectable.DefaultSelectableIndex]);
      } else {
        KTInputManager.Instance.RootSelectable = pausedRootSelectable;
        KTInputManager.Instance.Select(pausedParentSelectable.GetCurrentChild());
      }
    }
  }

  public override void ReleaseSelection () {
    // The root and parent are saved before the root is cleared below, so SetupSelection can
    // restore them.
    if (hasStarted) {
      pausedRootSelectable = KTInputManager.Instance.RootSelectable;
      pausedParentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentParent();
    }

    base.ReleaseSelection();

    KTInputManager.Instance.RootSelectable = null;
  }

  public override void Pause () {
    base.Pause();
    paused = true;

    TutorialText.Pause();
    TutorialTextNonVR.Pause();
    DiagramFront.Pause();
    DiagramRotated.Pause();

    if (ControllerCallouts != null) {
      ControllerCallouts.Pause();
    }
  }

  public override void Resume () {
    base.Resume();
    paused = false;

    TutorialText.Resume();
    TutorialTextNonVR.Resume();
    DiagramFront.Resume();
    DiagramRotated.Resume();

    if (ControllerCallouts != null) {
      ControllerCallouts.Resume();
    }

    if (startTutorialOnResume) {
      startTutorialOnResume = false;
      StartTutorial();
    }
  }

  private void StartTutorial () {
    // The front diagram is held for 1 s so its hints do not begin fading in the moment the first
    // step starts; the rotated diagram stays off until CutWire.
    DiagramFront.Pause();
    DiagramRotated.Disabled = true;
    CurrentState = State.SelectBomb;

    StartCoroutine(Assets.Scripts.Utility.Util.PerformDelegateAfterDelayRoutine(1f, delegate {
      DiagramFront.Resume();
    }));

    // Takes the input root only if this screen currently has selection.
    if (selectionActive) {
      Selectable thisSelectable = GetComponent<Selectable>();
      KTInputManager.Instance.RootSelectable = thisSelectable;
      KTInputManager.Instance.SelectRootDefault();
    }

    // Set last, so that selection is saved and restored only after the tutorial has begun.
    hasStarted = true;
  }

//==============================================================================================================
//==============================================================================================================

  protected override void Update () {
    // Comparing last frame's holdable with this frame's catches the exact frame on which the
    // player lets go.
    FloatingHoldable lastFloatingHoldable = currentFloatingHoldable;
    currentFloatingHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();

    if (lastFloatingHoldable != null && currentFloatingHoldable == null && OnLetGoOfAllObjects != null) {
      OnLetGoOfAllObjects();
    }

    if (monitoringRotation) {
      // Picking up a different holdable, other than one with a MainMenu, moves the rotation
      // baseline to it, so the gesture is measured from that object's starting tilt.
      if (lastRotationFloatingHoldable != currentFloatingHoldable && currentFloatingHoldable != null && currentFloatingHoldable.GetComponent<MainMenu>() == null) {
        lastRotationFloatingHoldable = currentFloatingHoldable;
        initialTilt = KTInputManager.Instance.SelectableManager.GetHeldObjectTiltEulerAngles();
      }
    }

    if (monitoringInspect) {
      if (lastInspectFloatingHoldable != currentFloatingHoldable && currentFloatingHoldable != null) {
        lastInspectFloatingHoldable = currentFloatingHoldable;
        initialInspect = KTInputManager.Instance.SelectableManager.ControlsInspectTransform.rotation;
      }

      if (lastInspectFloatingHoldable != null) {
        Quaternion currentInspect = KTInputManager.Instance.SelectableManager.ControlsInspectTransform.rotation;
        // Both rotations are applied to Vector3.one and the results compared; a change of more
        // than 45 degrees finishes the tutorial. This limit is fixed and does not use
        // RotateAngleThreshold.
        float differenceAngle = Vector3.Angle(initialInspect * Vector3.one, currentInspect * Vector3.one);

        if (Mathf.Abs(differenceAngle) > 45f) {
          monitoringInspect = false;
          PlayCorrectSound();
          CurrentState = State.DeselectAndFinish;
        }
      }
    }

    base.Update();

    // The hotkey works only while this screen has selection and the platform allows it.
    if (selectionActive && Assets.Scripts.Platform.AbstractPlatformUtil.Instance.AllowMenuHotkey() && KTInputManager.Instance.MenuHotkeyDown()) {
      ReleaseSelection();
      Pause();

      // The held object is paused and taken from the player while the dossier is open; the
      // rotation is saved to restore later.
      oldHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
      if (oldHoldable != null) {
        oldHoldable.Pause();
        KTInputManager.Instance.SelectableManager.TutorialSetHoldable(null);
        oldRotation = KTInputManager.Instance.SelectableManager.GetBaseHeldObjectTransform().rotation;
      }

      // A new menu manager object hosts the dossier and refers back to this screen.
      MenuManagerControlsTutorialDossier controlsTutorialDossierManager = new GameObject("MenuManagerControlsTutorialDossier", typeof(MenuManagerControlsTutorialDossier)).GetComponent<MenuManagerControlsTutorialDossier>();

      controlsTutorialDossierManager.TutorialScreen = this;
      // On exit the held object and its rotation come back, or with nothing held the camera
      // returns to the tutorial target. Resume runs before SetupSelection, so a deferred start
      // happens first.
      controlsTutorialDossierManager.OnScreenExitComplete = delegate {
        KTInputManager.Instance.SelectableManager.TutorialSetHoldable(oldHoldable);

        if (oldHoldable != null) {
          KTInputManager.Instance.SelectableManager.SetBaseHeldObjectTransformRotation(oldRotation);
          oldHoldable.Resume();
        }

        if (oldHoldable == null) {
          SceneManager.Instance.UnlockState.SetCameraAnimationTarget(UnlockState.AnimationTargetType.Tutorial);
        }

        Resume();
        SetupSelection();
      };

      controlsTutorialDossierManager.TransitionToScreen(MenuManager.ScreenType.DossierMenuScreen, MenuManager.TransitionType.PushAndReplace);
    }
  }

//==============================================================================================================
//==============================================================================================================

  protected void OnRotation (Vector3 newValue) {
    if (monitoringRotation) {
      // Tilt changes count only for the holdable the baseline was taken from.
      if (KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() == lastRotationFloatingHoldable) {
        // Example: a start tilt of (0,0,0) gives (1,1,1), and a tilt of (0,0,60) gives about
        // (-0.37,1.37,1). The x parts differ, and the angle between the two vectors is about 48
        // degrees, above the default RotateAngleThreshold of 45, so the step advances.
        Vector3 initialUpAxis = Quaternion.Euler(initialTilt) * Vector3.one;
        Vector3 newUpAxis = Quaternion.Euler(newValue) * Vector3.one;

        // hasRotatedHorizontal latches on the first x change and stays set until the step
        // completes.
        if (!Mathf.Approximately(initialUpAxis.x - newUpAxis.x, 0f)) {
          hasRotatedHorizontal = true;
        }

        // Slight downward hand motion "tounges" the device a bit, so we want to use a lower threshold to make this easier.
        // Also, the user may not be totally horizontal to begin with, so we check as a difference (relative to the actual start) rather
        // than an absolute.
        if (Vector3.Angle(initialUpAxis, newUpAxis) > RotateAngleThreshold && hasRotatedHorizontal) {
          // Keeps the finish step from being entered again by later tilt events.
          if (CurrentState < State.DeselectAndFinish) {
            monitoringRotation = false;
            hasRotatedHorizontal = false;
            PlayCorrectSound();
            CurrentState = State.DeselectAndFinish;
          }
        }
      }
    }
  }

//==============================================================================================================
//==============================================================================================================

  protected void PlayCorrectSound () {
    // Plays the chime as a non-positional sound, unlike the 3D menu press sounds.
    DarkTonic.MasterAudio.MasterAudio.PlaySound("CorrectDigitalChime");
  }

  protected void VisualPing () {
    // Pings only when the main tutorial text is active; TutorialTextNonVR is never pinged here.
    if (TutorialText.gameObject.activeSelf) {
      TutorialText.VisualPing.Ping(FirstPingDelay);
    }
  }

//==============================================================================================================
}
