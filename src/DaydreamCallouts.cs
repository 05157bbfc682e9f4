/*
 * Shows the controller hint graphic that matches the current step of the controls tutorial screen.
 * Each frame, Update works out the state, treating it as Disabled when the Disabled flag is set.
 * It rebuilds the hints only when that state changes, hiding all three graphics and then enabling
 * at most one.
 */
using UnityEngine;

public class DaydreamCallouts : ControllerCallouts
{
    public GameObject TouchPadSwipeText;
    public GameObject AppButtonText;
    public GameObject TouchPadClickText;

    public GameObject TouchPadSwipe;
    public GameObject AppButton;
    public GameObject TouchPadClick;

    void Update()
    {
        // With no tutorial screen all hints are hidden every frame and currentState is left
        // untouched.
        if (Screen == null)
        {
            HideAll();
        }
        else
        {
            ControlsTutorialScreen.State newState = Disabled ? ControlsTutorialScreen.State.Disabled : Screen.CurrentState;
            // Acts only on a state change, so the SetActive calls are not repeated every frame.
            if (currentState != newState)
            {
                HideAll();
                currentState = newState;

                // Selection and pressing steps show the touchpad click hint; the app button steps
                // below show the app button; Rotate shows the swipe hint; any other state,
                // Disabled included, shows none.
                if (currentState == ControlsTutorialScreen.State.SelectBomb ||
                    currentState == ControlsTutorialScreen.State.CutWire ||
                    currentState == ControlsTutorialScreen.State.PlacingNewBomb ||
                    currentState == ControlsTutorialScreen.State.SelectNewBombB ||
                    currentState == ControlsTutorialScreen.State.PressButton)
                {
                    TouchPadClick.SetActive(true);
                }
                if (currentState == ControlsTutorialScreen.State.SelectNewBombA ||
                    currentState == ControlsTutorialScreen.State.PressButtonDeselectWires ||
                    currentState == ControlsTutorialScreen.State.DeselectAndFinish)
                {
                    AppButton.SetActive(true);
                }
                if (currentState == ControlsTutorialScreen.State.Rotate)
                {
                    TouchPadSwipe.SetActive(true);
                }
            }
        }
    }

    private void HideAll()
    {
        TouchPadSwipe.SetActive(false);
        TouchPadClick.SetActive(false);
        AppButton.SetActive(false);
    }
}
