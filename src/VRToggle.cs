/*
 * Destroys or hides its GameObject on wake, depending on whether the platform is in VR mode.
 * Within each mode, destroy takes priority over disable, and the flags for the other mode are
 * ignored.
 */
using Assets.Scripts.Platform;

public class VRToggle : UnityEngine.MonoBehaviour
{
    public bool DisableInVR;
    public bool DisableInNonVR;

    public bool DestroyInVR;
    public bool DestroyInNonVR;

    public VRToggle() { }


    protected void Awake()
    {
        if (AbstractPlatformUtil.Instance.IsVRMode())
        {
            if (this.DestroyInVR)
            {
                Destroy(this.gameObject);
            }
            else if (this.DisableInVR)
            {
                this.gameObject.SetActive(false);
            }
        }
        else if (this.DestroyInNonVR)
        {
            Destroy(this.gameObject);
        }
        else if (this.DisableInNonVR)
        {
            this.gameObject.SetActive(false);
        }
    }
}
