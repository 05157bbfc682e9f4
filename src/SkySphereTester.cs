/*
 * Swaps between a full and a lite sky sphere with the controller bumpers: left shows the full one,
 * right the lite one, and the other is hidden.
 */
using Assets.Scripts.Logging;
using Assets.Scripts.Platform;
using Assets.Scripts.VR;
using UnityEngine;

public class SkySphereTester : MonoBehaviour
{
    public GameObject SkySphere;
    public GameObject SkySphereLite;

    private void Update()
    {
        // Left wins when both bumpers are pressed in the same frame.
        if (InControl.InputManager.ActiveDevice.LeftBumper.WasPressed)
        {
            SkySphere.SetActive(true);
            SkySphereLite.SetActive(false);
        }
        else if (InControl.InputManager.ActiveDevice.RightBumper.WasPressed)
        {
            SkySphere.SetActive(false);
            SkySphereLite.SetActive(true);
        }
    }
}
