// Stand-in for SteamVR_ControllerManager (SteamVR plug-in): shows the left and right controller objects for connected controllers; none is connected, so both are hidden.
using UnityEngine;

public class SteamVR_ControllerManager : MonoBehaviour
{
    public GameObject left;
    public GameObject right;

    private GameObject[] objects = new GameObject[0];

    public void UpdateTargets()
    {
        objects = new GameObject[] { left, right };
    }

    public void Refresh()
    {
        foreach (GameObject controller in objects)
        {
            if (controller != null)
            {
                controller.SetActive(false);
            }
        }
    }
}
