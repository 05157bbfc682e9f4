/*
 * Lazily creates and keeps one shared device object, chosen from the XR device Unity has loaded.
 * It defines what each device must report: headset presence, recentering and reset timing.
 * Optional features such as volume, mirroring and tracked controllers default to inert values that
 * subclasses may override.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.VR.Null;
using UnityEngine;
using UnityEngine.XR;
using Assets.Scripts.VR.Oculus;

namespace Assets.Scripts.VR {
    public abstract class AbstractVRDevice {
        public enum VRDeviceType { Oculus, OpenVR, Morpheus, Null };

        protected static AbstractVRDevice instance;

        /// <summary>
        /// Created on first access and cached in the static field, so later reads return the same
        /// object even if XR settings change afterwards.
        /// </summary>
        public static AbstractVRDevice Instance {
            get {
                if (instance == null) {
                    instance = CreateVRDevice();
                }

                return instance;
            }
        }

        public Action OnRecenterGameCamera;

        public static VRDeviceType GetCurrentDeviceType() {
            if (XRSettings.enabled) {
                // The name is lowercased, so "Oculus" and "oculus" both match. Any other loaded
                // device falls to Null, including Morpheus, which appears in the enum but is never
                // returned here.
                switch (XRSettings.loadedDeviceName.ToLowerInvariant()) {
                    case "oculus":
                        return VRDeviceType.Oculus;
                    case "openvr":
                        return VRDeviceType.OpenVR;
                    default:
                        return VRDeviceType.Null;
                }
            } else {
                return VRDeviceType.Null;
            }
        }

        protected static AbstractVRDevice CreateVRDevice() {
            if (XRSettings.enabled) {
                switch (GetCurrentDeviceType()) {
                    case VRDeviceType.Oculus:
                        return new KTOVRDevice();
                    case VRDeviceType.OpenVR:
                        return new KTSteamVRDevice();
                    default:
                        return new NullVRDevice();
                }
            } else {
                return new NullVRDevice();
            }
        }

        public abstract bool IsHMDPresent();
        public abstract void RecenterGameCamera();
        public abstract float GetDeviceResetOrientationTime();

        public virtual float GetVolumeLevel() {
            return 0;
        }

        public virtual void SetMirrorDisplay(bool shouldMirror) {
        }
        public virtual bool IsMirrorDisplay() {
            return false;
        }

        /// <summary>
        /// Returns a new empty list on each call, so a caller that modifies it does not affect
        /// later results.
        /// </summary>
        public virtual List<KTTrackedController> GetTrackedControllers() {
            return new List<KTTrackedController>();
        }
    }
}
