using Assets.Scripts.Platform;
using log4net;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR;

namespace Assets.Scripts.VR.Oculus
{
    /// <summary>
    /// Implementation of AbstractVRDevice for the Oculus Rift VR device.
    /// </summary>
    public class KTOVRDevice : AbstractVRDevice
    {
        protected static ILog logger = LogManager.GetLogger(typeof(KTOVRDevice));

        /// <summary>
        /// Constructor.
        /// </summary>
        public KTOVRDevice()
        {

        }

        /// <summary>
        /// Determine whether or not a compatible HMD is present.
        /// </summary>
        /// <returns>Whether or not a compatible HMD is present.</returns>
        public override bool IsHMDPresent()
        {
            // A headset counts as present only when XR is enabled and the Oculus runtime also
            // reports one.
            return XRSettings.enabled && OVRManager.isHmdPresent;
        }

        /// <summary>
        /// Recenter the pose of the player in virtual space.
        /// </summary>
        public override void RecenterGameCamera()
        {
            // Recentering is skipped outside VR mode, even with a headset attached.
            if (IsHMDPresent() && AbstractPlatformUtil.Instance.IsVRMode())
            {
                OVRManager.display.RecenterPose();
            }
        }

        /// <summary>
        /// Time needed by this device to reset orientation.
        /// </summary>
        /// <returns>Time in seconds.</returns>
        public override float GetDeviceResetOrientationTime()
        {
            return 0.1f; 
        }

        /// <summary>
        /// Retrieve the volume level of the device.
        /// </summary>
        /// <returns>Volume Level</returns>
        public override float GetVolumeLevel()
        {
            return OVRManager.volumeLevel;
        }

        public override void SetMirrorDisplay(bool shouldMirror)
        {
            // Logs the previous value before overwriting it.
            logger.InfoFormat("SetMirrorDisplay({0}) [showDeviceView currently {1}]", shouldMirror, XRSettings.showDeviceView);
            XRSettings.showDeviceView = shouldMirror;
        }

        public override bool IsMirrorDisplay()
        {
            return XRSettings.showDeviceView;
        }

        public override List<KTTrackedController> GetTrackedControllers()
        {
            List<KTTrackedController> controllers = new List<KTTrackedController>();

            KTOVRCameraRig cameraRig = GetCameraRig();
            // With no rig found, the result is an empty list rather than null.
            if (cameraRig != null)
            {
                List<KTOculusTouchDevice> touchDevices = cameraRig.TouchDevices;
                // Expects LateInitialize to have filled TouchDevices on the rig.
                foreach (KTOculusTouchDevice device in touchDevices)
                {
                    controllers.Add(device.GetComponent<KTTrackedController>());
                }
            }

            return controllers;
        }

        protected KTOVRCameraRig GetCameraRig()
        {
            // Prefers the rig under the scene's player controller. The scene-wide search is used
            // only when there is no SceneManager.
            if (SceneManager.Instance != null)
            {
                return SceneManager.Instance.PlayerController.GetComponentInChildren<KTOVRCameraRig>();
            }
            else
            {
                return GameObject.FindObjectOfType<KTOVRCameraRig>();
            }
        }
    }
}
