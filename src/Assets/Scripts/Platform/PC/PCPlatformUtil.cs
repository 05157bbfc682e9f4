/*
 * Implements the PC platform layer over AbstractPlatformUtil. Initialize applies the VSync setting
 * and parses command-line arguments, then runs the base initialization. CreatePlayerController
 * instantiates the player prefab and attaches one camera rig chosen from the VR request flag and
 * the loaded XR device name, setting the physics step and PlatformSubtype to match; every other
 * outcome falls back to a fixed, non-VR rig. Control-type support follows IsVRMode, while haptics,
 * the menu hotkey, the tutorial and the elevator follow KTInputManager's motion-control mode.
 */
using System;
using Assets.Scripts.Input;
using Assets.Scripts.Platform.Common;
using Assets.Scripts.Settings;
using Assets.Scripts.Utility;
using Assets.Scripts.VR;
using log4net;
using UnityEngine;
using UnityEngine.Experimental.XR;
using UnityEngine.XR;
using Valve.VR;

namespace Assets.Scripts.Platform.PC
{
    public class PCPlatformUtil : AbstractPlatformUtil
    {
        protected readonly ILog logger = LogManager.GetLogger(typeof(PCPlatformUtil));

        public override void Initialize()
        {
            // Copied straight from player settings; Unity treats 0 as VSync off and a positive
            // count as vertical blanks to wait per frame.
            QualitySettings.vSyncCount = PlayerSettingsManager.Instance.PlayerSettings.VSync;
            CommonPlatformHelper.ParseCommandLineArgs();
            // The base initialization runs last, after VSync and the command-line arguments have
            // been applied.
            base.Initialize();
        }

        public override bool IsVRMode()
        {
            // All four checks must pass, evaluated left to right with short-circuiting.
            // CreatePlayerController switches XR off when VR was not requested, so a false request
            // keeps this false.
            return PlayerSettingsManager.Instance.PlayerSettings.VRModeRequested && XRDevice.isPresent && XRSettings.enabled && AbstractVRDevice.Instance.IsHMDPresent();
        }

        protected override PlayerController CreatePlayerController()
        {
            // Clones the prefab at the origin with no rotation; the `as` cast yields null if the
            // loaded object is not a GameObject.
            GameObject playerControllerObject = Instantiate(Resources.Load("All/Prefabs/KTPlayerController"), Vector3.zero, Quaternion.identity) as GameObject;
            PlayerController playerController = playerControllerObject.GetComponent<PlayerController>();

            // Only the Oculus and OpenVR branches set this; every other path leaves it false and
            // reaches the fixed-rig fallback below.
            bool createdCameraRig = false;

            logger.DebugFormat("VRModeRequested: {0}", PlayerSettingsManager.Instance.PlayerSettings.VRModeRequested);
            logger.InfoFormat("UnityEngine.VR.VRDevice.isPresent: {0}", XRDevice.isPresent);

            // Without a VR request the else branch turns XR off; with a request but no device, XR
            // settings stay untouched and only the rig falls back.
            if (PlayerSettingsManager.Instance.PlayerSettings.VRModeRequested)
            {
                if (XRDevice.isPresent)
                {
                    logger.InfoFormat("Family: {0} Model: {1}", XRSettings.loadedDeviceName, XRDevice.model);

                    // Matching is case-insensitive, so "Oculus" or "OpenVR" selects its branch and
                    // any other name lands in default.
                    switch (XRSettings.loadedDeviceName.ToLowerInvariant())
                    {
                        case "oculus":
                            logger.Info("HMD Detected. Instantiating KTOVRCameraRig.");
                            logger.Info("Attempting to initialize OVR Manager...");

                            GameObject cameraPrefab = Instantiate(Resources.Load("Oculus/Prefabs/KTOVRCameraRig"), Vector3.zero, Quaternion.identity) as GameObject;
                            KTOVRCameraRig cameraRig = cameraPrefab.GetComponent<KTOVRCameraRig>();
                            playerController.SetCameraRig(cameraRig);

                            Time.fixedDeltaTime = 0.011111111f; // 90hz
                            createdCameraRig = true;
                            PlatformSubtype = PlatformSubtypeEnum.Oculus;
                            break;
                        case "openvr":
                            logger.Info("Steam VR requested. Instantiating SteamVRCameraRig.");

                            GameObject steamVRPrefab = Instantiate(Resources.Load("SteamVR/Prefabs/SteamVRCameraRig"), Vector3.zero, Quaternion.identity) as GameObject;
                            KTSteamVRCameraRig steamVRCameraRig = steamVRPrefab.GetComponent<KTSteamVRCameraRig>();
                            playerController.SetCameraRig(steamVRCameraRig);

                            Time.fixedDeltaTime = 0.011111111f; // 90hz

                            CVRCompositor instance = OpenVR.Compositor;
                            CVROverlay overlay = OpenVR.Overlay;

                            // Starts at 0 and is filled in by CreateOverlay through ref before
                            // ShowOverlay uses it.
                            ulong handle = 0;

                            overlay.CreateOverlay(("overlay"), ("Overlay"), ref handle);
                            overlay.ShowOverlay(handle);
                            // Arguments are seconds, then red, green, blue, alpha, then the
                            // background flag: the compositor fades to zero alpha over one second.
                            instance.FadeToColor(0.0f, 0.0f, 0.0f, 0.0f, 1.0f, true);
                            PlatformSubtype = PlatformSubtypeEnum.SteamVR;
                            createdCameraRig = true;
                            break;
                        default:
                            logger.WarnFormat("Unsupported VRDevice: {0}. Falling back to non-VR mode.", XRSettings.loadedDeviceName);
                            break;
                    }
                }
                else
                    logger.Info("No HMD detected. Falling back to non-VR mode.");
            }
            else
                XRSettings.enabled = false;

            if (!createdCameraRig)
            {
                logger.Info("Instantiating FixedCameraRig.");

                GameObject fixedCameraPrefab = Instantiate(Resources.Load("All/Prefabs/FixedCameraRig"), Vector3.zero, Quaternion.identity) as GameObject;
                FixedCameraRig fixedCameraRig = fixedCameraPrefab.GetComponent<FixedCameraRig>();
                playerController.SetCameraRig(fixedCameraRig);

                Time.fixedDeltaTime = 0.016666668f; // 60hz
            }

            return playerController;
        }

        public override void QuitApplication()
        {
            Application.Quit();
        }

        public override void SetAntiAliasing(int amount)
        {
            QualitySettings.antiAliasing = amount;
        }

        public override string GetResourcesPath()
        {
            // PrefabOverride puts this folder in front of its prefab paths, so a PathToPrefab of
            // "X" loads from "PC/X".
            return "PC";
        }

        public override bool IsControlTypeSupported(ControlType controlType)
        {
            // A null list disables nothing. A listed type returns false before the platform check,
            // so settings can only withdraw support, never grant it.
            if (PlayerSettingsManager.Instance.PlayerSettings.DisabledControlTypes != null)
            {
                foreach (ControlType disabledType in PlayerSettingsManager.Instance.PlayerSettings.DisabledControlTypes)
                {
                    if (disabledType == controlType)
                    {
                        logger.DebugFormat("Control type \"{0}\" has been disabled in PlayerSettings. ControlType will not be supported.", controlType);
                        return false;
                    }
                }
            }

            // Mouse and Motion split on IsVRMode: in VR Motion is supported and Mouse is not,
            // outside VR the reverse. Gamepad works in both; every other type is unsupported.
            switch (controlType)
            {
                case ControlType.Mouse:
                    return !IsVRMode();
                case ControlType.Gamepad:
                    return true;
                case ControlType.Motion:
                    return IsVRMode();
                default:
                    return false;
            }
        }

        public override bool IsInspectRotationSupported()
        {
            return false;
        }

        public override bool IsKeyboardInteractiveManualSupported()
        {
            return true;
        }

        public override bool AreModsSupported()
        {
            return true;
        }

        public override bool IsSkipTitleScreenSupported()
        {
            return true;
        }

        public override bool IsOpeningModFolderLocationsSupported()
        {
            return true;
        }

        public override AbstractHapticUtil CreateHapticUtil()
        {
            // Motion-control mode gets tracked-controller haptics; every other mode gets the
            // general helper.
            if (KTInputManager.Instance.IsMotionControlMode())
                return new TrackedControllerHapticUtil();

            return new GeneralHapticUtil();
        }

        public override bool AllowMenuHotkey()
        {
            return !KTInputManager.Instance.IsMotionControlMode();
        }

        public override bool IsLoadingLanguagesFromFileSupported()
        {
            return true;
        }

        public override bool IsControlsTutorialAvailable()
        {
            return !KTInputManager.Instance.IsMotionControlMode();
        }

        public override bool IsElevatorSupported()
        {
            // The inverse of the hotkey and tutorial checks: available only in motion-control
            // mode.
            return KTInputManager.Instance.IsMotionControlMode();
        }
    }
}
