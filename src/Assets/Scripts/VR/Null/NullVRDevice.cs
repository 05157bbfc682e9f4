/*
 * Fallback device that CreateVRDevice returns when XR is off or the loaded device is not
 * recognized. It reports no headset, no mirroring and zero volume, and ignores recenter and mirror
 * requests.
 */
namespace Assets.Scripts.VR.Null {
    public class NullVRDevice : AbstractVRDevice {
        public override bool IsHMDPresent() {
            return false;
        }

        public override void RecenterGameCamera() {
        }

        public override float GetDeviceResetOrientationTime() {
            return 0.1f;
        }

        public override float GetVolumeLevel() {
            return 0;
        }

        public override void SetMirrorDisplay(bool shouldMirror) {
        }

        public override bool IsMirrorDisplay() {
            return false;
        }
    }
}
