/*
 * Drives gamepad rumble frame by frame. Vibrate only records a target duration and intensity.
 * HandleVibrate must run once per frame: it counts the duration down by the frame time and sends
 * the intensity to the current device while time remains. A new intensity is sent only when it
 * differs from the last one sent, so repeated events do not resend the same value. When the time
 * runs out, or the control type is not Gamepad, StopVibrate sends zero once and the last-sent
 * value is reset so the next event is sent again.
 */
using UnityEngine;
using Assets.Scripts.Settings;

namespace Assets.Scripts.Input
{
    public class GeneralHapticUtil: AbstractHapticUtil
    {
        protected float vibrateDuration = 0;
        protected float lastSentVibrateIntensity = 0;
        protected float vibrateIntensity = 0;
        protected bool isVibrationStopped = false;

        public override void Vibrate(HapticType type, float intensityModifier)
        {
            float durationFromType = GetDuration(type);
            // Vibrate can only lengthen the remaining time. A 0.15 s event during a 0.7 s
            // explosion leaves 0.7 s, but the intensity is still replaced by the latest event.
            if (durationFromType > vibrateDuration)
            {
                vibrateDuration = durationFromType;
            }

            // Clamping keeps the result within 0 to 1. A modifier of 1.4 gives full strength and
            // -0.2 gives none.
            intensityModifier = Mathf.Clamp(intensityModifier, 0, 1);
            vibrateIntensity = GetIntensity(type, intensityModifier);
        }

        private float GetDuration(HapticType type)
        {
            switch (type)
            {
                case HapticType.Explosion:
                    return 0.7f;
                case HapticType.SettingsToggle:
                    return 0.15f;
                default:
                    return 0.15f;
            }
        }

        private float GetIntensity(HapticType type, float intensityModifier)
        {
            switch (type)
            {
                case HapticType.SettingsToggle:
                    return 1f * intensityModifier;
                // Explosion ignores the modifier, so it rumbles at 1 even when the modifier is 0.
                case HapticType.Explosion:
                    return 1f;
                default:
                    return 1f * intensityModifier;
            }
        }

        public override void StopVibrate()
        {
            if (!isVibrationStopped)
            {
                vibrateDuration = 0f;
                KTInputManager.CurrentDevice.Vibrate(0);
                isVibrationStopped = true;
            }
        }

        public override void HandleVibrate()
        {
            vibrateDuration -= Time.deltaTime;

            if (KTInputManager.Instance.CurrentControlType == ControlType.Gamepad && vibrateDuration > 0)
            {
                // While rumble is disabled in settings, nothing is sent. The stop branch is still
                // not taken until the duration runs out.
                if (PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled && lastSentVibrateIntensity != vibrateIntensity)
                {
                    KTInputManager.CurrentDevice.Vibrate(vibrateIntensity);
                    isVibrationStopped = false;
                    lastSentVibrateIntensity = vibrateIntensity;
                }
            }
            else
            {
                StopVibrate();
                // Resetting to 0 makes the next non-zero intensity differ from the last sent
                // value, so it reaches the device.
                lastSentVibrateIntensity = 0f;
            }
        }
    }
}
