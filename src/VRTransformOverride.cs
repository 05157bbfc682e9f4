/*
 * Copies local position, rotation and scale from one of two reference transforms, chosen by VR
 * mode, on wake and whenever Reset is called. If the reference for the current mode is missing,
 * the transform is left unchanged.
 */
using Assets.Scripts.Platform;
using UnityEngine;

public class VRTransformOverride : MonoBehaviour
{
    public Transform VRTransform;
    public Transform NonVRTransform;

    public VRTransformOverride() { }


    protected void Awake()
    {
        this.Reset();
    }

    protected void MatchTransform(Transform t)
    {
        base.transform.localPosition = t.localPosition;
        base.transform.localRotation = t.localRotation;
        base.transform.localScale = t.localScale;
    }

    public void Reset()
    {
        if (AbstractPlatformUtil.Instance.IsVRMode())
        {
            if (this.VRTransform != null)
            {
                this.MatchTransform(this.VRTransform);
            }
        }
        else if (this.NonVRTransform != null)
        {
            this.MatchTransform(this.NonVRTransform);
        }
    }
}
