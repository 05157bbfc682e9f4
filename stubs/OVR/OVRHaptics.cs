// Stand-in for OVRHaptics (Oculus integration): the controllers' haptics channels; with no controller, clips play on nothing.
public static class OVRHaptics
{
    public static readonly OVRHapticsChannel LeftChannel = new OVRHapticsChannel();
    public static readonly OVRHapticsChannel RightChannel = new OVRHapticsChannel();

    public class OVRHapticsChannel
    {
        public void Mix(OVRHapticsClip clip)
        {
        }
    }
}
