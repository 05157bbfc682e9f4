using Assets.Scripts.Props;
using UnityEngine;

/// <summary>
/// Pulses controller buttons matching the tutorial state: select, change selection, deselect,
/// rotate, and the four inspect buttons together.
/// </summary>
public class TrackedControllerHighlights : ControllerCallouts
{
  public PulsingEmissive SelectButton;
  public PulsingEmissive DeselectButton;
  public PulsingEmissive Rotate;
  public PulsingEmissive ChangeSel;
  public PulsingEmissive L1;
  public PulsingEmissive L2;
  public PulsingEmissive R1;
  public PulsingEmissive R2;

  /// <summary>
  /// Clears the screen and all pulses so the controller shows no callouts until a screen is
  /// assigned again.
  /// </summary>
  public override void Reset()
  {
    // Set all the private variables to default values
    screen = null;
    Disabled = false;
    paused = false;
    currentState = ControlsTutorialScreen.State.Waiting;

    // There is no screen, so hide all the callouts
    SelectButton.Pulsing = false;
    DeselectButton.Pulsing = false;
    Rotate.Pulsing = false;
    ChangeSel.Pulsing = false;
    L1.Pulsing = false;
    L2.Pulsing = false;
    R1.Pulsing = false;
    R2.Pulsing = false;
  }

  protected void Update()
  {
    // If the controls tutorial screen is not specified...
    if (Screen == null)
    {
      // Hide all the callouts
      SelectButton.Pulsing = false;
      DeselectButton.Pulsing = false;
      Rotate.Pulsing = false;
      ChangeSel.Pulsing = false;
      L1.Pulsing = false;
      L2.Pulsing = false;
      R1.Pulsing = false;
      R2.Pulsing = false;
    }
    else
    {
      // If the screen isn't paused
      if (!paused)
      {
        // If this script has been disabled, set the tracked controller to the waiting state; otherwise set it to the screen's state
        ControlsTutorialScreen.State newState = Disabled ? ControlsTutorialScreen.State.Waiting : Screen.CurrentState;

        // If the new state differs from the this script's current state...
        if (currentState != newState)
        {
          // Change to the new state
          currentState = newState;

          // Update all the highlights' timings
          SelectButton.Sync();
          DeselectButton.Sync();
          Rotate.Sync();
          ChangeSel.Sync();
          L1.Sync();
          L2.Sync();
          R1.Sync();
          R2.Sync();
        }

        // Determine which tracked controller buttons to highlight based on the screen's current state

        // Highlight the selection button in the states that need a selection
        if (currentState == ControlsTutorialScreen.State.SelectBomb || currentState == ControlsTutorialScreen.State.CutWire || currentState == ControlsTutorialScreen.State.PlacingNewBomb || currentState == ControlsTutorialScreen.State.SelectNewBombB || currentState == ControlsTutorialScreen.State.PressButton)
        {
          SelectButton.Pulsing = true;
        }
        else
        {
          SelectButton.Pulsing = false;
        }

        // Highlight the change selection button in the states that need the selection moved
        if (currentState == ControlsTutorialScreen.State.CutWire || currentState == ControlsTutorialScreen.State.PlacingNewBomb || currentState == ControlsTutorialScreen.State.SelectNewBombB || currentState == ControlsTutorialScreen.State.PressButton)
        {
          ChangeSel.Pulsing = true;
        }
        else
        {
          ChangeSel.Pulsing = false;
        }

        // Highlight the deselection button in the states that need a deselection
        if (currentState == ControlsTutorialScreen.State.SelectNewBombA || currentState == ControlsTutorialScreen.State.PressButtonDeselectWires || currentState == ControlsTutorialScreen.State.DeselectAndFinish)
        {
          DeselectButton.Pulsing = true;
        }
        else
        {
          DeselectButton.Pulsing = false;
        }

        // Highlight the orientate buttons if the rotate state is active
        if (currentState == ControlsTutorialScreen.State.Rotate)
        {
          Rotate.Pulsing = true;
        }
        else
        {
          Rotate.Pulsing = false;
        }

        // Highlight the inspect buttons if the inspect state is active
        if (currentState == ControlsTutorialScreen.State.Inspect)
        {
          L1.Pulsing = true;
          L2.Pulsing = true;
          R1.Pulsing = true;
          R2.Pulsing = true;
        }
        else
        {
          L1.Pulsing = false;
          L2.Pulsing = false;
          R1.Pulsing = false;
          R2.Pulsing = false;
        }
      }
    }
  }
}
