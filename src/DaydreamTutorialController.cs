/*
 * Tutorial controller that, on Start, registers the 3DOF controls' own tutorial controller with
 * the player controller. It always reports itself visible and ignores visibility changes.
 */
using Assets.Scripts.Menu.ControlsTutorial;
using UnityEngine;

public class DaydreamTutorialController : TutorialController
{
    private void Start()
    {
        Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController.TutorialController = KTInputManager.Instance.ThreeDOFControls.GetComponent<DaydreamTutorialController>();
    }

    public override bool GetVisible()
    {
        return true;
    }

    public override void SetVisible(bool value)
    {
        // Ignore requests to be visible
    }
}
