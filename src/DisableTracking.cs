using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Undoes head tracking: every camera keeps the local pose it had when first seen, so a headset's
/// motion does not move the view (used by automated tests in VR). Cameras that appear later, e.g.
/// after a scene load, are picked up when they first show.
/// </summary>
public class DisableTracking : MonoBehaviour
{
    protected class CameraPose
    {
        public Vector3 LocalPosition;
        public Quaternion LocalRotation;
    }

    protected Dictionary<Camera, CameraPose> cameraPoses = new Dictionary<Camera, CameraPose>();

    private void LateUpdate()
    {
        // Destroyed cameras are dropped first, so a reused key never restores a stale pose.
        List<Camera> gone = new List<Camera>();
        foreach (Camera knownCamera in cameraPoses.Keys)
        {
            if (knownCamera == null)
            {
                gone.Add(knownCamera);
            }
        }
        foreach (Camera goneCamera in gone)
        {
            cameraPoses.Remove(goneCamera);
        }

        foreach (Camera camera in FindObjectsOfType<Camera>())
        {
            CameraPose pose;
            if (cameraPoses.TryGetValue(camera, out pose))
            {
                camera.transform.localPosition = pose.LocalPosition;
                camera.transform.localRotation = pose.LocalRotation;
            }
            else
            {
                cameraPoses[camera] = new CameraPose
                {
                    LocalPosition = camera.transform.localPosition,
                    LocalRotation = camera.transform.localRotation
                };
            }
        }
    }
}
