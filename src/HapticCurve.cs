/*
 * Asset that describes a vibration as an AnimationCurve envelope. The curve is repeated,
 * time-scaled and multiplied by a cosine oscillation, then sampled into an OVRHapticsClip.
 */
using UnityEngine;

public class HapticCurve : ScriptableObject
{
    public AnimationCurve Curve;
    public float TotalDuration {
        get {
            // Length of one pass is the time of the last key; repeats add whole passes and
            // TimeScale shortens them. A last key at 0.5 with RepeatCount 1 and TimeScale 2 gives
            // 0.5 × 2 / 2 = 0.5 seconds.
            float totalDuration = Curve.keys[Curve.keys.Length - 1].time;
            return totalDuration * (RepeatCount + 1) / TimeScale;
        }
    }
    public int RepeatCount;
    public float OscillationsPerSecond;
    public float TimeScale = 1;
    public int IntensityScale = 1;

    /*
     * Turns a HapticCurve into an OVRHapticsClip which in turns contains an array of tightly packed
     * values between 0 and 255.
     */
    public static OVRHapticsClip CreateOVRHapticsClipFromCurve(HapticCurve hapticCurve)
    {
        float totalDuration = hapticCurve.TotalDuration;

        // The actuator cycles at exactly 320 Hz.
        int samplesPerSecond = 320;

        // One byte per actuator cycle, so a 0.5 second curve yields 160 samples.
        int finalPlaybackSample = (int)(totalDuration * samplesPerSecond);
        byte[] finalClip = new byte[finalPlaybackSample];

        // Seconds between samples, which is about 1/320 whenever the duration times 320 is a whole
        // number.
        float capturePeriod = totalDuration / finalClip.Length;
        for (int c = 0; c < finalClip.Length; c++)
            finalClip[c] = (byte)(hapticCurve.Curve.Evaluate(capturePeriod * c * hapticCurve.TimeScale) * Mathf.Cos(c * Mathf.PI * 2 / samplesPerSecond * hapticCurve.OscillationsPerSecond) * hapticCurve.IntensityScale);

        return new OVRHapticsClip(finalClip, finalClip.Length);
    }
}
