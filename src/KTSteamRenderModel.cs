using UnityEngine;

/// <summary>
/// The rendered model of one SteamVR controller. KTSteamVRController keeps index on the device
/// the controller is bound to; the model's renderers show only while that index names a device.
/// </summary>
public class KTSteamRenderModel : MonoBehaviour
{
    public SteamVR_TrackedObject.EIndex index = (SteamVR_TrackedObject.EIndex)(-1);

    private bool? shown;

    private void Update()
    {
        // A negative index means no device is bound (the controller is off or not yet found).
        bool show = (int)index >= 0;
        if (shown != show)
        {
            shown = show;
            foreach (Renderer modelRenderer in GetComponentsInChildren<Renderer>(true))
            {
                modelRenderer.enabled = show;
            }
        }
    }
}
