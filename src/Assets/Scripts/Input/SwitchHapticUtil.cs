/*
 * Drives rumble with the same per-frame countdown as the general gamepad version, but with
 * different values. The caller's modifier is discarded, so every event except an explosion rumbles
 * at 0.25. Durations are 0.13 s, or 1 s for explosions. The intensity is sent to both motors.
 * HandleVibrate must run each frame: it sends only changed intensities and stops the device once
 * the time is used up or the control type stops being Gamepad.
 */
using UnityEngine;
using Assets.Scripts.Settings;

namespace Assets.Scripts.Input
{
    public class SwitchHapticUtil: AbstractHapticUtil
    {
        protected float vibrateDuration = 0;
        protected float lastSentVibrateIntensity = 0;
        protected float vibrateIntensity = 0;
        protected bool isVibrationStopped = false;

        public override void Vibrate(HapticType type, float intensityModifier)
        {
            float durationFromType = GetDuration(type);
            // The remaining time is only ever extended. An explosion's 1 s is not cut short by a
            // later 0.13 s event.
            if (durationFromType > vibrateDuration)
            {
                vibrateDuration = durationFromType;
            }
            // The incoming modifier is overwritten, so even a caller passing 0 gets 0.25 rumble.
            intensityModifier = 1.0f;
            vibrateIntensity = GetIntensity(type, intensityModifier);
        }

        private float GetDuration(HapticType type)
        {
            switch (type)
            {
                case HapticType.Explosion:
                    return 1;
                case HapticType.SettingsToggle:
                    return 0.13f;
                default:
                    return 0.13f;
            }
        }

        private float GetIntensity(HapticType type, float intensityModifier)
        {
            switch (type)
            {
                case HapticType.SettingsToggle:
                    return 0.25f * intensityModifier;
                case HapticType.Explosion:
                    return 1f;
                default:
                    return 0.25f * intensityModifier;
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
                if (PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled && lastSentVibrateIntensity != vibrateIntensity)
                {
                    // The same value goes to both motor arguments, so the left and right motors
                    // rumble equally.
                    KTInputManager.CurrentDevice.Vibrate(vibrateIntensity, vibrateIntensity);
                    isVibrationStopped = false;
                    lastSentVibrateIntensity = vibrateIntensity;
                }
            }
            else
            {
                StopVibrate();
                // Clearing the last sent value lets the next event's intensity be sent even if it
                // equals the previous one.
                lastSentVibrateIntensity = 0f;
            }
        }
    }
}
