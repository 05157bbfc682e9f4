/*
 * Manages navigation through a tree of Selectable objects, where the selection is always the
 * current child of currentParent rather than a stored field. Select moves sideways or down,
 * HandleInteract drills into children and HandleCancel climbs back out, and both skip over
 * pass-through nodes. When the selection carries a FloatingHoldable, Hold and LetGo move the
 * camera, and zSpin tracks which face is turned up so HandleFaceSelection can switch between Front
 * and Rear. Start builds the helper transforms that the rotation tweens and accessors use, so
 * those members only work after Start has run.
 */
using UnityEngine;
using BombGame;
using Assets.Scripts.Input;
using log4net;

public class SelectableManager : MonoBehaviour {
  public delegate void HeldObjectTiltChanged(Vector3 newValue);
  /// <summary>
  /// Invoked only from SetHeldObjectTiltEulerAngles, and only when the stored tilt actually
  /// changes.
  /// </summary>
  public HeldObjectTiltChanged OnHeldObjectTiltChangedExternally;

  /// <summary>
  /// Node whose current child is the selection; null means nothing is selected.
  /// </summary>
  protected Selectable currentParent;
  /// <summary>
  /// While set, direction input cannot move the selection, and HandleCancel stops once
  /// currentParent equals this node.
  /// </summary>
  protected Selectable lockedSelectable;

  protected FloatingHoldable currentFloatingHoldable;

  protected bool isRotatingToFocus;

  /// <summary>
  /// Recorded when an interaction focuses or picks up a holdable; reset by ClearSelection.
  /// </summary>
  protected bool startedOnBackFace;

  protected Transform baseHeldObjectTransform;
  // Used to tilt the held object based on input
  protected GameObject controlsInspectRotationGO;
  // Used to rotate the controls based on the controller
  protected GameObject controlsRotationGO;

  /// <summary>
  /// Spin in degrees, where 0 means the front face is up and 180 the rear; external code may set
  /// any value and HandleFaceSelection wraps it.
  /// </summary>
  protected float zSpin;

  protected Vector3 heldObjectTiltEulerAngles;

  /// <summary>
  /// Slerp endpoints are kept in fields so the tween callbacks, which only receive a 0 to 1 value,
  /// can interpolate between them.
  /// </summary>
  protected Quaternion baseHeldObjectSlerpStartRotation;
  protected Quaternion baseHeldObjectSlerpEndRotation;
  protected Quaternion controlsGORotationSlerpStartRotation;
  protected Quaternion contorlsGORotationSlerpEndRotation;

  protected static ILog logger = LogManager.GetLogger("Input");

  // Set to true if on the second screen
  public bool IsSecondScreen;

  /// <summary>
  /// Dead zone in degrees around 90 and 270; with 10, a spin between 80 and 100 leaves the active
  /// face unchanged.
  /// </summary>
  public float FaceSelectionAngleFuzz = 10;

  // The angle (in degrees) the controller needs to be on the correct side to trigger a face change

  public Transform ControlsInspectTransform {
    get {
      return controlsInspectRotationGO.transform;
    }
  }

  /// <summary>
  /// ControlsRotation is nested under ControlsInspectRotation, so its world rotation combines the
  /// controller rotation with the inspect tilt.
  /// </summary>
  void Start () {
    GameObject baseObjectGO = new GameObject("BaseHeldObjectTransform");
    baseObjectGO.transform.parent = transform;
    baseHeldObjectTransform = baseObjectGO.transform;
    
    controlsInspectRotationGO = new GameObject("ControlsInspectRotation");
    controlsInspectRotationGO.transform.parent = transform;

    controlsRotationGO = new GameObject("ControlsRotation");
    controlsRotationGO.transform.parent = controlsInspectRotationGO.transform;
  }

  /// <summary>
  /// ConfigureSelectableAreas is called again because Select returns early when the root is already
  /// selected, and the root must still be drilled to.
  /// </summary>
  public void SelectRootDefault() {
    if (KTInputManager.Instance.RootSelectable != null) {
      Select(KTInputManager.Instance.RootSelectable, false);
      ConfigureSelectableAreas(KTInputManager.Instance.RootSelectable);
    }
  }

  /// <summary>
  /// Selects before locking, so this selection is made even while the lock is being applied.
  /// </summary>
  public void LockSelection(Selectable selectable) {
    Select(selectable, true);
    lockedSelectable = selectable;
  }

  public void UnlockSelection() {
    lockedSelectable = null;
  }

  /// <summary>
  /// Focuses the held object on the selection if it asks for it, picks the selection up if it is
  /// itself a FloatingHoldable, then lets the selectable handle the interaction; a true result
  /// drills one level into the selection's child.
  /// </summary>
  public void HandleInteract() {
    Selectable currentSelectable = GetCurrentSelectable();
    logger.DebugFormat("HandleInteract {0}", currentSelectable);

    if (currentSelectable != null) {
      if (currentSelectable.FocusOnInteraction && currentFloatingHoldable != null) {
        bool animateRotation = KTInputManager.Instance.ShouldRotateOnFocus();
        currentFloatingHoldable.Focus(currentSelectable.transform, currentSelectable.GetFocusDistance(), animateRotation, animateRotation, currentFloatingHoldable.FocusTime);
        startedOnBackFace = currentFloatingHoldable.ActiveFace == FaceEnum.Rear;
      }

      FloatingHoldable floatingHoldable = currentSelectable.GetComponent<FloatingHoldable>();
      if (floatingHoldable != null) {
        Hold(floatingHoldable);
        startedOnBackFace = floatingHoldable.ActiveFace == FaceEnum.Rear;
      }

      bool parentChanged = currentSelectable.HandleInteract();

      if (parentChanged && currentSelectable != null) {
        if (currentParent != null && currentParent.OnDefocus != null) {
          currentParent.OnDefocus();
        }

        Selectable childSelectable = GetCurrentSelectable();
        if (childSelectable != null) {
          logger.DebugFormat("HandleInteract: Selecting child of {0}, which is {1}.", currentSelectable, childSelectable);
          if (childSelectable.GetCurrentChild() != null) {
            Select(childSelectable.GetCurrentChild(), false);
          }
          // Only one pass-through level is skipped here; SetActiveFace and HandleInteract can
          // recurse further.
          if (GetCurrentSelectable().IsPassThrough) {
            Select(GetCurrentSelectable().GetCurrentChild(), false);
          }
        }
      }
    }
    else if (currentParent != null) {
      currentParent.HandleInteract();
    }
  }

  /// <summary>
  /// Ignores null and the current selection, so selecting the same node twice fires no deselect or
  /// select events.
  /// </summary>
  public void Select(Selectable newSelectable, bool playSound) {
    if (newSelectable == null || newSelectable == GetCurrentSelectable()) {
      return;
    }

    if (GetCurrentSelectable() != null) {
      GetCurrentSelectable().HandleDeselect(newSelectable);
    }

    // Must run before currentParent is reassigned, because it compares the new node against the
    // old parent.
    ConfigureSelectableAreas(newSelectable);

    if (currentParent != null && currentParent != newSelectable.Parent) {
      if (currentParent.OnDefocus != null) {
        currentParent.OnDefocus();
      }
    }
    // A node with no parent becomes currentParent itself, so the selection then becomes that
    // node's current child.
    currentParent = newSelectable.Parent;

    if (currentParent == null) {
      currentParent = newSelectable;
    }
    else {
      // Lets the parent remember which child was last chosen.
      currentParent.LastSelectedChild = newSelectable;
    }

    // Highlighting happens only when the input manager asks for it or on the second screen.
    if (KTInputManager.Instance.HighlightOnInteraction() || IsSecondScreen == true) {
      if (GetCurrentSelectable() != null) {
        logger.DebugFormat("Select {0}", newSelectable.name);
        GetCurrentSelectable().HandleSelect(playSound);
      }
    }
  }

  /// <summary>
  /// Backs out one level: the child is deselected toward its parent, and only if its own
  /// HandleCancel returns true does control move up to the grandparent.
  /// </summary>
  public void HandleCancel() {
    if (currentParent == lockedSelectable) {
      return;
    }
    
    // If current parent is the root, just cancel
    if (currentParent.Parent == null) {
      if (GetCurrentSelectable() != null) {
        GetCurrentSelectable().HandleCancel();
      }
      return;
    }
    else {
      if (GetCurrentSelectable() != null) {
        GetCurrentSelectable().HandleDeselect(currentParent);
      }
    }
      
    logger.DebugFormat("HandleCancel: {0} (parent is {1})", GetCurrentSelectable(), currentParent);

    if (GetCurrentSelectable() != null && GetCurrentSelectable().HandleCancel() == true) {
      ConfigureSelectableAreas(currentParent);

      FloatingHoldable floatingHoldable = currentParent.GetComponent<FloatingHoldable>();
      if (floatingHoldable != null) {
        // Leaving a holdable parent drops it and returns the camera.
        LetGo();
      }
      logger.DebugFormat("HandleCancel: Selecting parent of {0}, which is {1}", GetCurrentSelectable(), currentParent);
      if (currentParent.FocusOnInteraction && currentFloatingHoldable != null) {
        bool animateRotation = KTInputManager.Instance.ShouldRotateOnFocus();
        currentFloatingHoldable.Defocus(animateRotation, animateRotation);
      }
      currentParent = currentParent.Parent;

      if (currentParent != null) {
        if (GetCurrentSelectable() != null && GetCurrentSelectable().IsPassThrough) {
          // Recurses so a pass-through level is climbed past rather than left selected.
          HandleCancel();
        }

        if (KTInputManager.Instance.HighlightOnInteraction() || IsSecondScreen == true) {
          if (GetCurrentSelectable() != null) {
            logger.DebugFormat("Select {0}", GetCurrentSelectable().name);
            GetCurrentSelectable().HandleSelect(false);
          }
        }
      }
    }
  }

  /// <summary>
  /// Does nothing in motion control mode; otherwise any held object is dropped first, so only one
  /// is held at a time.
  /// </summary>
  public void Hold(FloatingHoldable holdable) {
    if (KTInputManager.Instance.IsMotionControlMode()) {
      return;
    }

    if (currentFloatingHoldable != null) {
      LetGo();
    }
    SceneManager.Instance.PlayerController.MoveCameraToHoldableTarget(holdable.HoldableTarget);
    currentFloatingHoldable = holdable;
    currentFloatingHoldable.Hold();
    // Aligns the controls with the holdable's world rotation so tilting starts from its current
    // pose.
    controlsRotationGO.transform.localRotation = currentFloatingHoldable.transform.rotation;

    heldObjectTiltEulerAngles = new Vector3(0, 0, 0);

    zSpin = 0;
    // Starting at 180 for the rear face keeps HandleFaceSelection from flipping the face as soon
    // as it runs.
    if (currentFloatingHoldable.ActiveFace == FaceEnum.Rear) {
      zSpin = 180;
    }

    KTInputManager.Instance.ResetRotation();
  }

  public void LetGo() {
    if (currentFloatingHoldable != null) {
      currentFloatingHoldable.LetGo();
      currentFloatingHoldable = null;
      SceneManager.Instance.PlayerController.MoveCameraToDefault();
    }
  }

  public Selectable GetCurrentParent() {
    return currentParent;
  }

  public Selectable GetCurrentSelectable() {
    if (currentParent == null) {
      return null;
    }
    return currentParent.GetCurrentChild();
  }

  /// <summary>
  /// The selection gets the direction first; only when it does not handle it and nothing is locked
  /// does navigation move to the neighbor in that direction.
  /// </summary>
  public void HandleDirectionChange(Direction direction, bool playSound=true) {
    if (currentParent == null) {
      currentParent = KTInputManager.Instance.RootSelectable;
    }

    if (currentParent != null) {
      bool handled = GetCurrentSelectable().HandleDirection(direction);
      if (handled == false && lockedSelectable == null) {
        Selectable selectable = GetCurrentSelectable().GetSelectable(direction);
        if (selectable != null) {
          Select(selectable, playSound);
        }
      }
    }
  }

  public FaceEnum GetActiveFace() {
    if (currentFloatingHoldable != null) {
      return currentFloatingHoldable.ActiveFace;
    }
    return FaceEnum.Front;
  }

  /// <summary>
  /// Wraps zSpin by one turn, then maps it to a face: -30 becomes 330, above 280, so Front; 200
  /// lies between 100 and 260, so Rear; 95 is inside the fuzz and changes nothing.
  /// </summary>
  public void HandleFaceSelection() {
    if (currentFloatingHoldable != null && currentFloatingHoldable.Faces.Length > 1) {
      float z = zSpin;
      if (z > 360) {
        z = z - 360;
      }
      if (z < 0) {
        z = z + 360;
      }
      if (z > 270 + FaceSelectionAngleFuzz || z < 90 - FaceSelectionAngleFuzz) {
        if (currentFloatingHoldable.ActiveFace != FaceEnum.Front) {
          SetActiveFace(FaceEnum.Front);
        }
      }
      else if (z < 270 - FaceSelectionAngleFuzz && z > 90 + FaceSelectionAngleFuzz) {
        if (currentFloatingHoldable.ActiveFace != FaceEnum.Rear) {
          SetActiveFace(FaceEnum.Rear);
        }
      }
    }
  }

  /// <summary>
  /// For multi-face holdables the face's selectable is selected, and entered if pass-through; the
  /// face is then set and defocused without animation.
  /// </summary>
  protected void SetActiveFace(FaceEnum face) {
    logger.DebugFormat("SetActiveFace({0})", face);
    if (currentFloatingHoldable != null) {
      if (currentFloatingHoldable.Faces.Length > 1) {
        Selectable selectable = currentFloatingHoldable.GetFaceSelectable(face);
        Select(selectable, false);
        if (selectable.IsPassThrough) {
          HandleInteract();
        }
      }

      currentFloatingHoldable.ActiveFace = face;
      currentFloatingHoldable.Defocus(false, false);
    }
  }

  /// <summary>
  /// Cancels any running tween on the controls so two rotations never fight, then eases from the
  /// current world rotation to the target over tweenTime seconds.
  /// </summary>
  public void RotateControlsToFocus(Quaternion targetRotation, float tweenTime) {
    isRotatingToFocus = true;
    LeanTween.cancel(controlsRotationGO);
    controlsGORotationSlerpStartRotation = controlsRotationGO.transform.rotation;
    contorlsGORotationSlerpEndRotation = targetRotation;
    LeanTween.value(controlsRotationGO.gameObject, UpdateControlsRotation, 0, 1, tweenTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnRotateControlsToFocusComplete);
  }

  protected void UpdateControlsRotation(float val) {
    // val runs from 0 to 1; at 0.5 the rotation is halfway along the arc.
    controlsRotationGO.transform.rotation = Quaternion.Slerp(controlsGORotationSlerpStartRotation, contorlsGORotationSlerpEndRotation, val);
  }

  /// <summary>
  /// Clears tilt and resets zSpin to match the active face, as Hold does, once the focus rotation
  /// ends.
  /// </summary>
  protected void OnRotateControlsToFocusComplete() {
    heldObjectTiltEulerAngles = Vector3.zero;

    isRotatingToFocus = false;

    zSpin = 0;
    if (currentFloatingHoldable != null && currentFloatingHoldable.ActiveFace == FaceEnum.Rear) {
      zSpin = 180;
    }
  }

  public bool IsRotatingToFocus() {
    return isRotatingToFocus;
  }

  public Quaternion GetControlRotation() {
    return controlsRotationGO.transform.localRotation;
  }

  public Quaternion GetControlWorldRotation() {
    return controlsRotationGO.transform.rotation;
  }

  public Vector3 GetHeldObjectTiltEulerAngles() {
    return heldObjectTiltEulerAngles;
  }

  /// <summary>
  /// Setting the same value twice raises the notification only once.
  /// </summary>
  public void SetHeldObjectTiltEulerAngles(Vector3 value) {
    if (heldObjectTiltEulerAngles != value) {
      heldObjectTiltEulerAngles = value;
      if (OnHeldObjectTiltChangedExternally != null) {
        OnHeldObjectTiltChangedExternally(heldObjectTiltEulerAngles);
      }
    }
  }

  public float GetZSpin() {
    return zSpin;
  }

  public void SetZSpin(float val) {
    zSpin = val;
  }

  public void SetControlsRotation(Quaternion val) {
    controlsRotationGO.transform.localRotation = val;
  }

  public FloatingHoldable GetCurrentFloatingHoldable() {
    return currentFloatingHoldable;
  }

  /// <summary>
  /// Snaps to the start rotation before tweening, so the rotation never jumps from an older pose;
  /// no completion callback is set.
  /// </summary>
  public void RotateBaseObject(Quaternion startingRotation, Quaternion targetRotation, float tweenTime) {
    baseHeldObjectTransform.rotation = startingRotation;
    LeanTween.cancel(baseHeldObjectTransform.gameObject);
    baseHeldObjectSlerpStartRotation = startingRotation;
    baseHeldObjectSlerpEndRotation = targetRotation;
    LeanTween.value(baseHeldObjectTransform.gameObject, UpdateRotationSlerp, 0, 1, tweenTime).setEase(LeanTweenType.easeInOutSine);
  }

  protected void UpdateRotationSlerp(float val) {
    baseHeldObjectTransform.transform.rotation = Quaternion.Slerp(baseHeldObjectSlerpStartRotation, baseHeldObjectSlerpEndRotation, val);
  }

  public Transform GetBaseHeldObjectTransform() {
    return baseHeldObjectTransform;
  }

  public void SetBaseHeldObjectTransformRotation(Quaternion rotation) {
    baseHeldObjectTransform.rotation = rotation;
  }

  /// <summary>
  /// When the new node's grandparent differs from the current parent's parent, the selection is
  /// changing branch, and the current parent is told it is being drilled away from, except in
  /// motion control mode.
  /// </summary>
  public void ConfigureSelectableAreas(Selectable newSelectable) {
    if (newSelectable != null && currentParent != null && newSelectable.Parent != null) {
      if (newSelectable.Parent.Parent != currentParent.Parent) {
        if (KTInputManager.Instance.IsMotionControlMode() == false) {
          currentParent.OnDrillAway(newSelectable.Parent);
        }
      }
    }

    if (newSelectable != null) {
      // The new node's parent is drilled to, or the node itself when it is a root.
      if (newSelectable.Parent != null) {
        newSelectable.Parent.OnDrillTo();
      }
      else {
        newSelectable.OnDrillTo();
      }
    }
  }

  /// <summary>
  /// Only clears the selection; a held object and any lock are left as they are.
  /// </summary>
  public void ClearSelection() {
    if (currentParent != null) {
      // When pressing back, need to disable highlight for the selectable we're backing out of
      Selectable currentChild = currentParent.GetCurrentChild();
      if (currentChild != null) {
        currentChild.SetHighlight(false);
      }
    }

    currentParent = null;
    startedOnBackFace = false;
  }

  /// <summary>
  /// Sets the holdable without Hold's camera move, hold call or rotation reset.
  /// </summary>
  public void TutorialSetHoldable(FloatingHoldable holdable) {
    currentFloatingHoldable = holdable;
  }

  public bool StartedOnBackFace() {
    return startedOnBackFace;
  }

  public void EnableMotionControls() {
    logger.Debug("Enable motion controls");
    if (KTInputManager.Instance.RootSelectable != null) {
      KTInputManager.Instance.RootSelectable.ActivateMotionControls();
    }
  }

  public void DisableMotionControls() {
    logger.Debug("Disable motion controls");
    if (KTInputManager.Instance.RootSelectable != null) {
      KTInputManager.Instance.RootSelectable.DeactivateMotionControls();
    }
  }
}
