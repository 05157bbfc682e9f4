/*
 * Adapts the Oculus OVRCameraRig to the shared camera-rig interface. Initialize turns on occlusion
 * meshes after the base setup. LateInitialize spawns the left and right Touch controller prefabs
 * under the rig's hand anchors once, and only when motion control is supported, then records them
 * in TouchDevices. The other members report the centre-eye pose and camera, set the rig's height
 * for menu or play, attach three-degree-of-freedom controls to a hand anchor, and return a
 * per-platform position offset.
 */
using Assets.Scripts.Platform;

using System.Collections.Generic;
using UnityEngine;

public class KTOVRCameraRig : AbstractCameraRig
{
    public OVRCameraRig OVRCameraRig;
    public MirroredDisplayOverlay MirroredDisplayOverlay;

    /// <summary>
    /// Whether or not the controllers (if any) have been initialized.
    /// </summary>
    protected bool controllersInitialized = false;

    /// <summary>
    /// Assigned only by LateInitialize on a motion-capable platform, with the left device first and
    /// then the right; otherwise it stays null.
    /// </summary>
    public List<KTOculusTouchDevice> TouchDevices { get; protected set; }

    public override void Initialize()
    {
        base.Initialize();

        // Enable occlusion meshes
        OVRPlugin.occlusionMesh = true;
    }

    public override void LateInitialize()
    {
        // The flag is set even when motion control is unsupported, so controllers are spawned at
        // most once and a later call never retries.
        if (!controllersInitialized)
        {
            if (AbstractPlatformUtil.Instance.IsControlTypeSupported(Assets.Scripts.Input.ControlType.Motion))
            {
                GameObject leftTouchController = Instantiate(Resources.Load(AbstractPlatformUtil.Instance.GetResourcesPath() + "/Prefabs/LeftTouchController"), OVRCameraRig.leftHandAnchor) as GameObject;
                GameObject rightTouchController = Instantiate(Resources.Load(AbstractPlatformUtil.Instance.GetResourcesPath() + "/Prefabs/RightTouchController"), OVRCameraRig.rightHandAnchor) as GameObject;

                TouchDevices = new List<KTOculusTouchDevice>();
                TouchDevices.Add(leftTouchController.GetComponent<KTOculusTouchDevice>());
                TouchDevices.Add(rightTouchController.GetComponent<KTOculusTouchDevice>());

                KTInputManager.Instance.MotionControls.UpdateControllerList();
            }

            controllersInitialized = true;
        }
    }

    public override Vector3 GetForward()
    {
        // Rotates world forward by the centre eye's rotation, so the result follows the headset's
        // full orientation, including pitch.
        return OVRCameraRig.centerEyeAnchor.rotation * Vector3.forward;
    }

    public override Transform GetActiveCenterTransform()
    {
        return OVRCameraRig.centerEyeAnchor.transform;
    }

    public override Camera GetMainCamera()
    {
        return Camera.main;
    }

    public override MirroredDisplayOverlay GetMirroredDisplayOverlay()
    {
        return MirroredDisplayOverlay;
    }

    public override void PositionUpdated(bool isMenu)
    {
        float newY = 0;

        // In motion-control mode the tracking origin becomes floor level, and the menu pose lowers
        // the rig by a fixed 1.265. In seated mode the menu stays at 0 and play uses
        // SEATED_OFFSET; for example, seated and not in a menu gives y = SEATED_OFFSET.
        if(KTInputManager.Instance != null && KTInputManager.Instance.IsMotionControlMode())
        {
            OVRManager.instance.trackingOriginType = OVRManager.TrackingOrigin.FloorLevel;
            newY = isMenu ? -1.265f : 0;
        }
        else
        {
            newY = isMenu ? 0 : SEATED_OFFSET;
        }

        // Only the local Y changes; X and Z keep their current values.
        transform.localPosition = new Vector3(transform.localPosition.x, newY, transform.localPosition.z);
    }

    public override void AddThreeDOFControls(ThreeDOFControls threeDOFControls)
    {
        // Any active controller other than the left tracked remote, including none, attaches to
        // the right hand anchor.
        if(OVRInput.GetActiveController() == OVRInput.Controller.LTrackedRemote)
        {
            threeDOFControls.gameObject.transform.parent = OVRCameraRig.leftHandAnchor;
        }
        else
        {
            threeDOFControls.gameObject.transform.parent = OVRCameraRig.rightHandAnchor;
        }

        // Zeroing the local pose after reparenting places the controls exactly on the anchor.
        threeDOFControls.gameObject.transform.localPosition = Vector3.zero;
        threeDOFControls.gameObject.transform.localRotation = Quaternion.identity;

        if (threeDOFControls is GearVRThreeDOFControls)
        {
            GearVRThreeDOFControls gearVrThreeDOFControls = threeDOFControls as GearVRThreeDOFControls;
            gearVrThreeDOFControls.LeftHandParent = OVRCameraRig.leftHandAnchor;
            gearVrThreeDOFControls.RightHandParent = OVRCameraRig.rightHandAnchor;
        }
    }

    public override Vector3 GetOffset()
    {
        // GearVR and Oculus Go subtypes get a Z offset of -0.088, and every other subtype gets
        // zero; the chosen value is logged on every call.
        Vector3 offset = Vector3.zero;

        // There is a position offset to the OVRCameraRig on GearVR and Oculus GO. Fixing it here.
        if (AbstractPlatformUtil.Instance.PlatformSubtype == AbstractPlatformUtil.PlatformSubtypeEnum.GearVR ||
            AbstractPlatformUtil.Instance.PlatformSubtype == AbstractPlatformUtil.PlatformSubtypeEnum.OculusGo)
        {
            offset = new Vector3(0f, 0f, -.088f);
        }

        Debug.LogFormat("PlatformSubtype is {0}. Using camera rig offset: ({1}, {2}, {3})", 
                        AbstractPlatformUtil.Instance.PlatformSubtype, offset.x, offset.y, offset.z);

        return offset;
    }
}
