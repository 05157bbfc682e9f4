/*
 * Spawns left and right SteamVR controller objects as siblings of this object, hands them to the
 * SteamVR_ControllerManager on the same object, and records their KTTrackedController components.
 * LateInitialize does this setup once, guarded by a flag, and Update does nothing until it has
 * run. After that, each frame, each controller's top fades in as it nears another controller's
 * top: the closer their Center children are, the higher the opacity and rim brightness.
 */
using System.Collections.Generic;
using UnityEngine;

public class KTSteamVRControllerList : MonoBehaviour
{
    public GameObject LeftSteamVRControllerPrefab;
    public GameObject RightSteamVRControllerPrefab;
    public GameObject LeftSteamVRController;
    public GameObject RightSteamVRController;
    /// <summary>
    /// LateInitialize writes indexes 0 and 1, so this list must already hold at least two entries.
    /// </summary>
    public List<KTTrackedController> trackedControllers;
    private bool controllersInitialized = false;

    public float TopMaxDrawDistance = 0.25f;
    public float TopMinDrawDistance = 0.1f;
    public float TopMaxOpacity = 0.1f;

    public KTSteamVRControllerList() { }


    public List<KTTrackedController> GetTrackedControllers()
    {
        return this.trackedControllers;
    }

    public void LateInitialize()
    {
        if (!this.controllersInitialized)
        {
            this.LeftSteamVRController = MonoBehaviour.Instantiate<GameObject>(this.LeftSteamVRControllerPrefab);
            // Parenting to this object's parent and then zeroing local position and rotation
            // places both controllers at the parent's origin.
            this.LeftSteamVRController.transform.parent = base.transform.parent;
            this.LeftSteamVRController.transform.localPosition = Vector3.zero;
            this.LeftSteamVRController.transform.localRotation = Quaternion.identity;
            this.RightSteamVRController = MonoBehaviour.Instantiate<GameObject>(this.RightSteamVRControllerPrefab);
            this.RightSteamVRController.transform.parent = base.transform.parent;
            this.RightSteamVRController.transform.localPosition = Vector3.zero;
            this.RightSteamVRController.transform.localRotation = Quaternion.identity;
            SteamVR_ControllerManager controllerManager = base.GetComponent<SteamVR_ControllerManager>();
            controllerManager.left = this.LeftSteamVRController;
            controllerManager.right = this.RightSteamVRController;
            this.trackedControllers[0] = this.LeftSteamVRController.GetComponent<KTTrackedController>();
            this.trackedControllers[1] = this.RightSteamVRController.GetComponent<KTTrackedController>();
            // Targets are updated and refreshed only after left and right are assigned, so the
            // manager picks up the new objects. The input manager's controller list is refreshed
            // afterwards so it can see them.
            controllerManager.UpdateTargets();
            controllerManager.Refresh();
            KTInputManager.Instance.MotionControls.UpdateControllerList();
            this.controllersInitialized = true;
        }
    }

    private void Update()
    {
        if (this.controllersInitialized)
        {
            this.HandleTopDistance();
        }
    }

    private void HandleTopDistance()
    {
        for (int i = 0; i < this.trackedControllers.Count; i++)
        {
            // Stays infinite when no other controller has a top, which drives t, and so the
            // opacity, to zero.
            float minDistance = float.PositiveInfinity;
            GameObject controllerTop = this.trackedControllers[i].GetComponent<KTSteamVRController>().ControllerTop;
            if (controllerTop != null)
            {
                for (int j = 0; j < this.trackedControllers.Count; j++)
                {
                    if (i != j)
                    {
                        GameObject otherControllerTop = this.trackedControllers[j].GetComponent<KTSteamVRController>().ControllerTop;
                        if (otherControllerTop == null) continue;
                        float distance = Mathf.Abs((controllerTop.transform.Find("Center").position - otherControllerTop.transform.Find("Center").position).magnitude);
                        if (distance < minDistance)
                        {
                            minDistance = distance;
                        }
                    }
                }
                // Maps distance linearly to 1 at TopMinDrawDistance or closer and to 0 at
                // TopMaxDrawDistance or farther. With the defaults, a distance of 0.175 gives t =
                // 1 - 0.075/0.15 = 0.5 and an opacity of 0.05.
                float t = 1f - (minDistance - this.TopMinDrawDistance) / (this.TopMaxDrawDistance - this.TopMinDrawDistance);
                t = Mathf.Clamp(t, 0f, 1f);
                float opacity = t * this.TopMaxOpacity;
                // Renderer.material returns a per-renderer material instance, so only this
                // controller's top changes.
                Material material = controllerTop.GetComponent<Renderer>().material;
                Color color = material.color;
                material.color = new Color(color.r, color.g, color.b, opacity);
                material.SetColor("_RimColor", Color.white * t);
            }
        }
    }
}
