/*
 * Adapts the SteamVR camera rig to the AbstractVRDevice interface. Recentering and controller
 * lookup both go through GetCameraRig, which searches under the player controller when a
 * SceneManager instance exists and otherwise searches the whole scene. A headset is always
 * reported present. Mirroring can be read from XRSettings, but SetMirrorDisplay changes nothing.
 */
using System.Collections.Generic;
using UnityEngine.XR;


namespace Assets.Scripts.VR
{
    public class KTSteamVRDevice : AbstractVRDevice
    {
        public KTSteamVRDevice() { }

        public override bool IsHMDPresent()
        {
            return true;
        }

        protected KTSteamVRCameraRig GetCameraRig()
        {
            if (SceneManager.Instance != null)
            {
                return SceneManager.Instance.PlayerController.GetComponentInChildren<KTSteamVRCameraRig>();
            }
            return UnityEngine.Object.FindObjectOfType<KTSteamVRCameraRig>();
        }

        public override void RecenterGameCamera()
        {
            if (this.IsHMDPresent())
            {
                // Assumes a camera rig exists; GetCameraRig is not checked for null here.
                GetCameraRig().ResetOrigin();
            }
        }

        public override List<KTTrackedController> GetTrackedControllers()
        {
            return GetCameraRig().GetTrackedControllers();
        }

        public override float GetDeviceResetOrientationTime()
        {
            return 0.1f;
        }

        public override void SetMirrorDisplay(bool shouldMirror)
        {
        }

        public override bool IsMirrorDisplay()
        {
            return XRSettings.showDeviceView;
        }
    }
}
