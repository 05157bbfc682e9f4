/*
 * Touchpad-driven gaze controls: Awake wires taps, the back button and swipes to interaction and
 * navigation, a tap release either ends the interaction or switches input to this scheme, and the
 * laser length can be overridden and restored.
 */
using UnityEngine;
using Assets.Scripts.Input;

public class ThreeDOFControls : GazeControls {

  public GameObject Anchor; // Disable this when 2dof controls are enabled
  public TouchpadControls TouchpadControls;
  public GameObject ControllerLaser; // By default only the laser is enabled by the GazeControls, we don't want that
  public bool AllowRenderLaserPointer; // Toggled in Config > Visuals

  protected float defaultMaxLaserDistance;

  /// <summary>
  /// The laser's default length is cached here, before any override, so ClearMaxLaserDistance can
  /// restore it.
  /// </summary>
  protected override void Awake() {
    selectableManager = KTInputManager.Instance.SelectableManager;

    TouchpadControls touchpadControls = TouchpadControls;
    touchpadControls.OnTapDown += Interact;
    touchpadControls.OnTapUp += InteractEnded;

    touchpadControls.OnBackShortPress += HandleBackButtonPress;
    touchpadControls.OnSwipeLeft += () => HandleSwipe(BombGame.Direction.Left);
    touchpadControls.OnSwipeRight += () => HandleSwipe(BombGame.Direction.Right);
    touchpadControls.OnSwipeDown += () => HandleSwipe(BombGame.Direction.Down);
    touchpadControls.OnSwipeUp += () => HandleSwipe(BombGame.Direction.Up);

    if (this.Crosshair as ThreeDOFCrosshair != null) {
      defaultMaxLaserDistance = (this.Crosshair as ThreeDOFCrosshair).LaserPointer.maxLaserDistance;
    }

    ControllerLaser.SetActive(false);
  }

  /// <summary>
  /// Crosshair and anchor are always shown and hidden together.
  /// </summary>
  public override void Enable() {
    Crosshair.gameObject.SetActive(true);
    Anchor.SetActive(true);
  }

  public override void Disable() {
    Crosshair.gameObject.SetActive(false);
    Anchor.SetActive(false);
  }

  /// <summary>
  /// When this controller is not active, a tap release switches the control type and device to it
  /// instead of ending an interaction.
  /// </summary>
  public override void InteractEnded() {
    if (KTInputManager.Instance.IsActiveController(this)) {
      Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
      if (currentSelectable != null) {
        currentSelectable.OnInteractEnded();
      }
    }
    else {
      KTInputManager.Instance.SetControlType(ControlType.ThreeDOF, firstSet:false);
      KTInputManager.Instance.SetCurrentDevice(InControl.InputManager.ActiveDevice);
    }
  }

  /// <summary>
  /// Only applies when the crosshair is a ThreeDOFCrosshair; otherwise nothing happens.
  /// </summary>
  public virtual void SetMaxLaserDistance(float newMaxLaserDistance) {
    if (this.Crosshair as ThreeDOFCrosshair != null) {
      (Crosshair as ThreeDOFCrosshair).LaserPointer.maxLaserDistance = newMaxLaserDistance;
    }
  }

  public virtual void ClearMaxLaserDistance() {
    if (this.Crosshair as ThreeDOFCrosshair != null) {
      (Crosshair as ThreeDOFCrosshair).LaserPointer.maxLaserDistance = defaultMaxLaserDistance;
    }
  }
}
