// Stand-in for OVRHapticsClip (Oculus integration): a buffer of haptics samples, which no controller here plays.
public class OVRHapticsClip
{
    public OVRHapticsClip(byte[] samples, int samplesCount)
    {
    }
}
