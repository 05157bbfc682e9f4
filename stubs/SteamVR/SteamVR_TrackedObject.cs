// Stand-in for SteamVR_TrackedObject (SteamVR plug-in): the component that follows a tracked device, and its device index.
using UnityEngine;

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex
    {
        None = -1,
        Hmd = 0
    }
}
