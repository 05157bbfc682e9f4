/*
 * Shows a set of control-hint graphics that fade in and out to match the tutorial screen's current
 * step. Start finds the graphics component on the prefab instance and hides every graphic. Each
 * Update then reads the step from Screen, or treats it as Waiting while Disabled is set, and moves
 * each graphic one frame's worth toward fully shown or fully hidden. SetTransparency switches a
 * graphic's object off whenever its value reaches zero. Pause freezes every fade at its current
 * value until Resume.
 */
using UnityEngine;

public class ControlsDiagram : MonoBehaviour {

//==============================================================================================================
//==============================================================================================================

  public ControlsTutorialScreen Screen;
  public PrefabOverride GraphicsPrefabOverride;

  /// <summary>
  /// Seconds for a graphic to go from 0 to 1. At 60 fps each frame adds about (1/0.75)*0.0167 ≈
  /// 0.022, so a fade takes roughly 45 frames; FadeOutDuration works the same way downward.
  /// </summary>
  public float FadeInDuration = 0.75f;
  public float FadeOutDuration = 0.2f;

//==============================================================================================================
//==============================================================================================================

  [HideInInspector]
  public bool Disabled = false;

  /// <summary>
  /// Filled in Start, so Start must run before the first Update reads it.
  /// </summary>
  protected ControlsDiagramGraphics graphics;
  protected bool paused = false;
  protected ControlsTutorialScreen.State currentState;

//==============================================================================================================
//==============================================================================================================

  protected void Start () {
    // The graphics live on a separately instantiated prefab, so they are found through the
    // override's instance rather than on this object.
    graphics = GraphicsPrefabOverride.PrefabInstance.GetComponent<ControlsDiagramGraphics>();
    // Starting every graphic at 0 also deactivates its object, so nothing appears before the first
    // fade-in.
    SetTransparency(graphics.BaseGraphic, 0f);
    SetTransparency(graphics.Select, 0f);
    SetTransparency(graphics.ChangeSelection, 0f);
    SetTransparency(graphics.Deselect, 0f);
    SetTransparency(graphics.Rotate, 0f);
    SetTransparency(graphics.Inspect, 0f);
  }

//==============================================================================================================
//==============================================================================================================

  public void Pause () {
    // While paused, Update changes no transparency, so a half-finished fade keeps its value until
    // Resume.
    paused = true;
  }

  public void Resume () {
    paused = false;
  }

//==============================================================================================================
//==============================================================================================================

  protected void Update () {
    if (paused == false) {
      // The tutorial screen sets Disabled to hand the hints between its front and rotated
      // diagrams; forcing Waiting here makes every graphic fade out.
      if (Disabled) {
        currentState = ControlsTutorialScreen.State.Waiting;
      } else {
        currentState = Screen.CurrentState;
      }

      // BaseGraphic shows in every step except Waiting, so the diagram as a whole appears as soon
      // as the tutorial starts.
      if (currentState != ControlsTutorialScreen.State.Waiting) {
        FadeIn(graphics.BaseGraphic);
      } else {
        FadeOut(graphics.BaseGraphic);
      }

      // Select stays visible across all the steps listed here; ChangeSelection below uses the same
      // list without SelectBomb.
      if (
        currentState == ControlsTutorialScreen.State.SelectBomb ||
        currentState == ControlsTutorialScreen.State.CutWire ||
        currentState == ControlsTutorialScreen.State.PlacingNewBomb ||
        currentState == ControlsTutorialScreen.State.SelectNewBombB ||
        currentState == ControlsTutorialScreen.State.PressButton
      ) {
        FadeIn(graphics.Select);
      } else {
        FadeOut(graphics.Select);
      }

      if (
        currentState == ControlsTutorialScreen.State.CutWire ||
        currentState == ControlsTutorialScreen.State.PlacingNewBomb ||
        currentState == ControlsTutorialScreen.State.SelectNewBombB ||
        currentState == ControlsTutorialScreen.State.PressButton
      ) {
        FadeIn(graphics.ChangeSelection);
      } else {
        FadeOut(graphics.ChangeSelection);
      }

      // Deselect shows only in these three steps; every other step fades it out.
      if (
        currentState == ControlsTutorialScreen.State.SelectNewBombA ||
        currentState == ControlsTutorialScreen.State.PressButtonDeselectWires ||
        currentState == ControlsTutorialScreen.State.DeselectAndFinish
      ) {
        FadeIn(graphics.Deselect);
      } else {
        FadeOut(graphics.Deselect);
      }

      if (currentState == ControlsTutorialScreen.State.Rotate) {
        FadeIn(graphics.Rotate);
      } else {
        FadeOut(graphics.Rotate);
      }

      if (currentState == ControlsTutorialScreen.State.Inspect) {
        FadeIn(graphics.Inspect);
      } else {
        FadeOut(graphics.Inspect);
      }
    }
  }

//==============================================================================================================
//==============================================================================================================

  protected void FadeIn (ChildTransparency thing) {
    // Null graphics are skipped, so a hint slot can be left empty. Once the value reaches 1
    // nothing more is added; the last step is not clamped and can land slightly above 1. A
    // duration of 0 makes the step infinite, so the graphic jumps straight on.
    if (thing != null) {
      if (thing.Transparency < 1f) {
        SetTransparency(thing, thing.Transparency + ((1f/FadeInDuration)*Time.deltaTime));
      }
    }
  }

  /// <summary>
  /// Mirrors FadeIn, stopping once the value is at or below 0; SetTransparency then deactivates the
  /// object.
  /// </summary>
  protected void FadeOut (ChildTransparency thing) {
    if (thing != null) {
      if (thing.Transparency > 0f) {
        SetTransparency(thing, thing.Transparency - ((1f/FadeOutDuration)*Time.deltaTime));
      }
    }
  }

  protected void SetTransparency (ChildTransparency thing, float transparency) {
    if (thing != null) {
      // Zero or below switches the object off and any positive value switches it on, so the first
      // FadeIn step reactivates a hidden graphic.
      if (transparency <= 0f) {
        thing.gameObject.SetActive(false);
      } else {
        thing.gameObject.SetActive(true);
      }

      thing.Transparency = transparency;
    }
  }

//==============================================================================================================
}
