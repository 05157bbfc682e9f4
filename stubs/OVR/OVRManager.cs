// Stand-in for OVRManager (Oculus integration): the scene component of the Oculus runtime, on a machine with no headset.
using UnityEngine;

public class OVRManager : MonoBehaviour
{
    public enum TrackingOrigin
    {
        EyeLevel,
        FloorLevel
    }

    public static OVRManager instance { get; private set; }

    public static OVRDisplay display { get; private set; }

    public static bool isHmdPresent
    {
        get { return false; }
    }

    /// <summary>The headset's volume, 0 with no headset.</summary>
    public static float volumeLevel
    {
        get { return 0f; }
    }

    public TrackingOrigin trackingOriginType = TrackingOrigin.EyeLevel;

    private void Awake()
    {
        instance = this;
        display = new OVRDisplay();
    }
}
