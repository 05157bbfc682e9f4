/*
 * On a left mouse click, asks the VR device to recenter the game camera and, when StuffToMove is
 * set, detaches it from its parent once the display reports the recentered pose.
 */
using UnityEngine;
using Assets.Scripts.VR;

public class TestRecenterPose : MonoBehaviour
{
    public GameObject StuffToMove;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RecenterTest();
        }
    }

    protected void RecenterTest()
    {
        Debug.Log("Tap!");

        if ( StuffToMove != null )
        {
            OVRManager.display.RecenteredPose += display_RecenteredPose;
        }

        AbstractVRDevice.Instance.RecenterGameCamera();
    }

    void display_RecenteredPose()
    {
        // Clearing the parent keeps the object's world position, so it stays where it was when
        // recentering happened.
        StuffToMove.transform.parent = null;
    }
}
