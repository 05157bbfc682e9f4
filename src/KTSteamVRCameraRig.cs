/*
 * Exposes a SteamVR camera hierarchy through the shared camera-rig interface. Setup is left to
 * SteamVR, LateInitialize forwards to the controller list, and forward is always world forward.
 */
using Assets.Scripts.Input;
using System.Collections.Generic;
using UnityEngine;

public class KTSteamVRCameraRig : AbstractCameraRig
{
    public GameObject CameraObject;
    public MirroredDisplayOverlay MirroredDisplayOverlay;

    public GameObject CameraBasePivot;
    public GameObject CameraBasePosition;
    public GameObject CameraBaseOrigin;
    public GameObject CameraPosition;

    public KTSteamVRControllerList ControllerList;

    public override void Initialize()
    {
        // Initialize done by steam
    }

    public override void LateInitialize()
    {
        ControllerList.LateInitialize();
    }

    public override Vector3 GetForward()
    {
        return Vector3.forward;
    }

    public override Transform GetActiveCenterTransform()
    {
        return CameraObject.transform;
    }

    public override Camera GetMainCamera()
    {
        return CameraObject.GetComponent<Camera>();
    }

    public override MirroredDisplayOverlay GetMirroredDisplayOverlay()
    {
        return MirroredDisplayOverlay;
    }
    
    public void ResetOrigin()
    {
        // The origin is first flattened to height 0. The pivot is then moved to the headset's
        // floor point and given only the headset's yaw.
        CameraBaseOrigin.transform.position = new Vector3(CameraBaseOrigin.transform.position.x, 0, CameraBaseOrigin.transform.position.z);

        Transform camPosParent = CameraBasePosition.transform.parent;
        CameraBasePivot.transform.position = new Vector3(CameraPosition.transform.position.x, 0, CameraPosition.transform.position.z);
        CameraBasePivot.transform.rotation = Quaternion.Euler(new Vector3(0, CameraPosition.transform.rotation.eulerAngles.y, 0));

        // Reparenting keeps CameraBasePosition's world pose, so resetting the pivot carries it
        // through the same move and un-rotation. Restoring the saved parent afterwards keeps that
        // new pose.
        CameraBasePosition.transform.parent = CameraBasePivot.transform;
        CameraBasePivot.transform.localPosition = Vector3.zero;
        CameraBasePivot.transform.rotation = Quaternion.identity;
        CameraBasePosition.transform.parent = camPosParent;
    }

    public override void PositionUpdated(bool isMenu)
    {
        float newY = isMenu ? -1.265f : 0;
        // Unlike the Oculus rig, this also resets X and Z to 0.
        transform.localPosition = new Vector3(0, newY, 0);
    }

    public List<KTTrackedController> GetTrackedControllers()
    {
        return ControllerList.GetTrackedControllers();
    }
}
