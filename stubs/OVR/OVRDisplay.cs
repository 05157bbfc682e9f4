// Stand-in for OVRDisplay (Oculus integration): the headset display; with no headset, recentering does nothing.
using System;

public class OVRDisplay
{
    public event Action RecenteredPose;

    public void RecenterPose()
    {
    }
}
