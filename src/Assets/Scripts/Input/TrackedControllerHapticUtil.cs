/*
 * Forwards every haptic event to the motion controls at a fixed strength of 1, ignoring the
 * intensity passed in. Stopping and per-frame handling do nothing here.
 */
using UnityEngine;

namespace Assets.Scripts.Input
{
    public class TrackedControllerHapticUtil: AbstractHapticUtil
    {
        public override void Vibrate(HapticType type, float intensity)
        {
            KTInputManager.Instance.MotionControls.AddHapticEvent(type, 1);
        }

        public override void StopVibrate()
        {
        }

        public override void HandleVibrate()
        {
        }

    }
}
