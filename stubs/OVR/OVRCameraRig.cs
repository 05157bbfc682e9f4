// Stand-in for OVRCameraRig (Oculus integration): the rig's tracking space and anchors, which stay put with no headset.
using UnityEngine;

public class OVRCameraRig : MonoBehaviour
{
    public Transform centerEyeAnchor { get; private set; }

    public Transform leftHandAnchor { get; private set; }

    public Transform rightHandAnchor { get; private set; }

    /// <summary>Finds or makes TrackingSpace and its CenterEyeAnchor, LeftHandAnchor and RightHandAnchor children.</summary>
    private void Awake()
    {
        Transform trackingSpace = ConfigureAnchor(transform, "TrackingSpace");
        centerEyeAnchor = ConfigureAnchor(trackingSpace, "CenterEyeAnchor");
        leftHandAnchor = ConfigureAnchor(trackingSpace, "LeftHandAnchor");
        rightHandAnchor = ConfigureAnchor(trackingSpace, "RightHandAnchor");
    }

    private static Transform ConfigureAnchor(Transform root, string name)
    {
        Transform anchor = root.Find(name);
        if (anchor == null)
        {
            anchor = new GameObject(name).transform;
            anchor.parent = root;
            anchor.localPosition = Vector3.zero;
            anchor.localRotation = Quaternion.identity;
            anchor.localScale = Vector3.one;
        }
        return anchor;
    }
}
